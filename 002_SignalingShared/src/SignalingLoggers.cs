/*
 * Writes log lines to the console or to a file, each stamped with local HH:mm:ss and prefixed by
 * level: two spaces for debug, "!" for warning, "!!" for error. The file logger keeps one earlier
 * run's log, serializes its own writes and gets its path only through Create.
 */
using System;
using System.IO;
using System.Threading;

namespace Signaling.Shared
{
    internal static class LogFormatter
    {
        public static string Format(string message)
        {
            // Time only, in local time, so lines from different days carry no date to tell them
            // apart.
            return $"{DateTime.Now:HH:mm:ss} {message}";
        }
    }
    
    public class SignalingConsoleLogger : ISignalingLogger
    {
        public void Debug(string message)
        {
            Console.WriteLine($"  {LogFormatter.Format(message)}");
        }
        
        public void Warning(string message)
        {
            Console.WriteLine($" ! {LogFormatter.Format(message)}");
        }

        public void Error(string message)
        {
            Console.WriteLine($"!! {LogFormatter.Format(message)}");
        }
    }

    public class SignalingFileLogger : ISignalingLogger, IDisposable
    {
        private ReaderWriterLockSlim _lock = new ReaderWriterLockSlim();
        private string _path;

        public static SignalingFileLogger Create(string path)
        {
            var logger = new SignalingFileLogger();
            logger._path = path;

            if (File.Exists(logger._path))
            {
                // Example: logs/signaling.log is moved to logs/previous.signaling.log, replacing
                // any older copy, so one earlier run is kept. Errors from Delete or Move are not
                // caught and reach the caller.
                string previousLogPath = Path.Combine(Path.GetDirectoryName(logger._path), "previous." + Path.GetFileName(logger._path));

                if (File.Exists(previousLogPath))
                {
                    File.Delete(previousLogPath);
                }

                File.Move(logger._path, previousLogPath);
            }

            var success = false;
            try
            {
                File.WriteAllText(logger._path, LogFormatter.Format("Starting file logger") + "\n");
                success = true;
            }
            catch (Exception err)
            {
                SignalingLog.Error($"Cannot write to file {logger._path} {err}");
                success = false;
            }

            // Null tells the caller the file could not be written; the reason went to the loggers
            // registered with SignalingLog.
            if (!success)
            {
                return null;
            }

            return logger;
        }

        public void Debug(string message)
        {
            WriteLine($"  {LogFormatter.Format(message)}");
        }

        public void Warning(string message)
        {
            WriteLine($" ! {LogFormatter.Format(message)}");
        }

        public void Error(string message)
        {
            WriteLine($"!! {LogFormatter.Format(message)}");
        }

        private void WriteLine(string formattedMessage)
        {
            // Waits at most 2000 ms for the lock; on timeout the line is dropped without notice.
            // The lock covers this instance only, not other processes or other loggers on the same
            // file.
            if (_lock.TryEnterWriteLock(2000))
            {
                try
                {
                    File.AppendAllText(_path, $"{formattedMessage}\n");
                }
                finally
                {
                    _lock.ExitWriteLock();
                }
            }
        }

        public void Dispose()
        {
            // After disposal the lock throws ObjectDisposedException, so writing has to stop
            // first.
            _lock?.Dispose();
        }
    }
}
