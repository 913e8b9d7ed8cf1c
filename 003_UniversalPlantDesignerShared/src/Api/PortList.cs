/*
 * Keeps a JSON list of TCP port numbers in a file under the temp directory, or under
 * ALVELIA_PORTLIST_DIR when that variable is set. Every change goes through WritePortList. It
 * opens the file exclusively, reads the list, lets a callback edit it, writes the result back only
 * if the callback returns true, and retries on IO conflicts. Readers open the file with shared
 * read access and retry until it is free. VerifyPortList connects to each listed port on the
 * loopback address and prunes ports that refuse connections.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace UniversalPlantDesignerShared.Api
{
    public static class PortList
    {
        private const int _retryWaitTime = 100;

        /// <summary>
        /// An unset or empty variable falls back to the system temp path.
        /// </summary>
        private static string GetTempPath()
        {
            var envPath = Environment.GetEnvironmentVariable("ALVELIA_PORTLIST_DIR");
            return string.IsNullOrEmpty(envPath) ? Path.GetTempPath() : envPath;
        }

        /// <summary>
        /// Resolved once when the class is first used; later changes to the variable do not move
        /// the file.
        /// </summary>
        private static readonly string _portsDirectory = Path.Combine(GetTempPath(), "UniversalPlantDesigner");
        private static readonly string _portsFile = Path.Combine(_portsDirectory, "PortRegistry");

        /// <summary>
        /// Read-modify-write under FileShare.None, so writers in other processes cannot interleave;
        /// the callback returns false to leave the file untouched.
        /// </summary>
        private static void WritePortList(Func<List<int>, bool> applyPortListChangesFunc, Action<Exception> errorCallback)
        {
            List<int> ports = new List<int>();

            if (!File.Exists(_portsFile))
            {
                Directory.CreateDirectory(_portsDirectory);
            }

            int tries = 0;

            do
            {
                try
                {
                    using (var stream = new FileStream(_portsFile, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None))
                    {
                        using (var reader = new StreamReader(stream, Encoding.UTF8))
                        {
                            var json = reader.ReadToEnd();

                            if (!string.IsNullOrEmpty(json))
                            {
                                try
                                {
                                    // On a parse error the error is reported and the list keeps
                                    // its prior value, empty on the first attempt.
                                    ports = JsonConvert.DeserializeObject<List<int>>(json);
                                }
                                catch (Exception e)
                                {
                                    errorCallback?.Invoke(e);
                                }
                            }

                            if (!applyPortListChangesFunc(ports))
                            {
                                break;
                            }

                            // Rewinds so the new JSON is written from the start of the file.
                            stream.Position = 0;

                            using (var writer = new StreamWriter(stream, Encoding.UTF8))
                            {
                                var newJson = JsonConvert.SerializeObject(ports, Formatting.Indented);
                                writer.Write(newJson);
                                stream.SetLength(stream.Position);
                            }
                        }
                    }
                }
                catch (IOException e)
                {
                    // Each IOException, such as a sharing conflict, is reported and retried after
                    // 100 ms; the eleventh failure adds a final error and gives up.
                    errorCallback?.Invoke(e);

                    tries++;
                    if (tries > 10)
                    {
                        errorCallback?.Invoke(new Exception("Writing PortList failed: Exceeded retry count"));
                        break;
                    }

                    Thread.Sleep(_retryWaitTime);

                    continue;
                }
                // Reached only after a successful write.
                break;
            } while (true);
        }

        public static void AddPort(int port, Action<Exception> errorCallback = null)
        {
            WritePortList(currentPorts =>
            {
                // A port already listed is not added again, and returning false skips the rewrite.
                if (currentPorts.Contains(port))
                    return false;

                currentPorts.Add(port);
                return true;
            }, errorCallback);
        }

        public static void RemovePort(int port, Action<Exception> errorCallback = null)
        {
            // List.Remove returns false when the port is absent, so the file is rewritten only
            // when an entry was removed.
            WritePortList(ports => ports.Remove(port), errorCallback);
        }

        /// <summary>
        /// Returns an empty list when the file is missing; otherwise retries without delay or limit
        /// while opening fails, for example while a writer holds it exclusively.
        /// </summary>
        public static List<int> GetPorts()
        {
            if (!File.Exists(_portsFile))
            {
                return new List<int>();
            }

            string json;
            List<int> result;

            while (true)
            {
                try
                {
                    using (var stream = new FileStream(_portsFile, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        using (var reader = new StreamReader(stream, Encoding.UTF8))
                        {
                            json = reader.ReadToEnd();

                            try
                            {
                                // Unparsable content and an empty file are treated as an empty list.
                                result = JsonConvert.DeserializeObject<List<int>>(json) ?? new List<int>();
                                break;
                            }
                            catch (Exception)
                            {
                                result = new List<int>();
                                break;
                            }
                        }
                    }
                }
                catch (IOException)
                {
                }
            }

            return result;
        }

        /// <summary>
        /// Checks whether anything accepts connections on the loopback port by connecting and
        /// closing at once; any failure counts as unused.
        /// </summary>
        internal static bool TryOpenConnection(int tcpPort)
        {
            var tcpClient = new TcpClient();
            var localAddr = IPAddress.Parse("127.0.0.1");

            try
            {
                tcpClient.Connect(localAddr, tcpPort);
                tcpClient.Close();
                return true;
            }
            catch (Exception)
            {
                tcpClient.Close();
                return false;
            }
        }

        /// <summary>
        /// Verifies the current port list
        /// </summary>
        /// <returns>List of port numbers that are still valid</returns>
        public static IEnumerable<int> VerifyPortList(Action<Exception> errorCallback = null)
        {
            // An empty list is returned as it is.
            var currentPorts = GetPorts();
            if (currentPorts == null || currentPorts.Count == 0)
            {
                return currentPorts;
            }

            // assume that all ports are for the same (upper) process.
            // So if one port from the list is still valid, assume that all are valid.
            foreach (var currentPort in currentPorts)
            {
                if (!TryOpenConnection(currentPort))
                {
                    // port currently not used, modify File to remove this entry
                    WritePortList(ports =>
                    {
                        // iterate again over the port, check if still in used in the meantime
                        var removedCount = ports.RemoveAll(port => !TryOpenConnection(port));

                        // The caller gets the list as re-checked under the file lock, not the one
                        // read earlier.
                        currentPorts = ports.ToList();

                        // If every port answers on the second check, nothing is written.
                        return removedCount > 0;
                    }, errorCallback);
                    // One pass suffices, since the pass re-checks every entry.
                    break;
                }
            }

            // currentPorts is replaced only when the write callback ran.
            return currentPorts;
        }
    }
}
