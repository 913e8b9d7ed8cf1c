/*
 * Tests the shared logging: SignalingLog passes each Debug, Warning and Error call to every
 * registered logger. The console logger writes one line per message with a level marker and time.
 * The file logger adds a start line, moves an existing log to "previous." beside it, and returns
 * null after reporting when it cannot write. Because the registry is static, each test removes
 * what it added so no logger outlives its test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Signaling.Shared;
using Xunit;

namespace SignalingShared.Tests
{
    // SignalingLog and Console are process-wide: every test that touches them is in this class.
    public class SignalingLogTests : IDisposable
    {
        /// <summary>
        /// Prefixes each message with one letter for its level, so a test can tell which method
        /// SignalingLog called.
        /// </summary>
        private class RecordingLogger : ISignalingLogger
        {
            public readonly List<string> Lines = new List<string>();
            public void Debug(string message) { Lines.Add("D " + message); }
            public void Warning(string message) { Lines.Add("W " + message); }
            public void Error(string message) { Lines.Add("E " + message); }
        }

        /// <summary>
        /// Unique per test instance, so the log files of different runs never mix.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "signalinglog-" + Guid.NewGuid().ToString("N"));

        public SignalingLogTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        [Fact]
        public void FansOutToConsoleAndFileLoggers()
        {
            var console = new SignalingConsoleLogger();
            var path = Path.Combine(_dir, "s.log");
            var output = new StringWriter();
            // The real console writer is kept so the finally block can put it back even if an
            // assertion or logger throws.
            var stdout = Console.Out;
            Console.SetOut(output);
            try
            {
                using (var file = SignalingFileLogger.Create(path))
                {
                    SignalingLog.AddInstance(console);
                    SignalingLog.AddInstance(file);
                    // A null instance is accepted and later removed without producing output or an
                    // exception.
                    SignalingLog.AddInstance(null);
                    SignalingLog.Debug("one");
                    SignalingLog.Warning("two");
                    SignalingLog.Error("three");
                    // From here on only the file logger is registered, so "four" reaches the file
                    // but not the console.
                    SignalingLog.RemoveInstance(console);
                    SignalingLog.RemoveInstance(null);
                    SignalingLog.Debug("four");
                    // Unregistered before the using block disposes it, so no later SignalingLog
                    // call can reach the closed file.
                    SignalingLog.RemoveInstance(file);
                }
            }
            finally
            {
                Console.SetOut(stdout);
            }

            // Splitting on NewLine with empty entries removed leaves one entry per logged message.
            var shown = output.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(3, shown.Length);
            // Each line is a two-character level marker ("  ", " !" or "!!"), a space, the
            // hh:mm:ss time, a space and the message.
            Assert.Matches(@"^  \d\d:\d\d:\d\d one$", shown[0]);
            Assert.Matches(@"^ ! \d\d:\d\d:\d\d two$", shown[1]);
            Assert.Matches(@"^!! \d\d:\d\d:\d\d three$", shown[2]);

            var written = File.ReadAllLines(path);
            // The file logger's own start line, the three shared messages, and "four" make five
            // lines.
            Assert.Equal(5, written.Length);
            Assert.Matches(@"^\d\d:\d\d:\d\d Starting file logger$", written[0]);
            // The range 1..4 takes indices 1 to 3, which must match the console lines exactly.
            Assert.Equal(shown, written[1..4]);
            Assert.EndsWith(" four", written[4]);
        }

        [Fact]
        public void FileLoggerKeepsThePreviousLogBesideIt()
        {
            var path = Path.Combine(_dir, "s.log");
            var previous = Path.Combine(_dir, "previous.s.log");
            // Each Create moves the existing s.log to previous.s.log. After the third run, s.log
            // holds run 3 and previous.s.log holds run 2, and run 1 is gone.
            for (var run = 1; run <= 3; run++)
            {
                using (var logger = SignalingFileLogger.Create(path))
                {
                    logger.Debug("run " + run);
                }
            }

            Assert.EndsWith("run 3", File.ReadAllText(path).TrimEnd());
            Assert.EndsWith("run 2", File.ReadAllText(previous).TrimEnd());
            Assert.Equal(2, Directory.GetFiles(_dir).Length);
        }

        [Fact]
        public void FileLoggerThatCannotWriteReportsAndReturnsNull()
        {
            var recorder = new RecordingLogger();
            SignalingLog.AddInstance(recorder);
            try
            {
                // The missing subfolder is never created, so the file cannot be opened and Create
                // reports one error through SignalingLog instead of throwing.
                Assert.Null(SignalingFileLogger.Create(Path.Combine(_dir, "missing", "s.log")));
            }
            finally
            {
                // Removed in finally so the recorder cannot collect messages from other tests.
                SignalingLog.RemoveInstance(recorder);
            }

            Assert.StartsWith("E Cannot write to file ", Assert.Single(recorder.Lines));
        }
    }
}
