// Stands in for the plant viewer's API host (the viewer program that takes API commands over TCP).
// A TcpListener on 127.0.0.1: per connection it reads the protocol identifier once, then frames of a
// 4-byte big-endian length and UTF-8 JSON; it keeps each command's JSON and answers it with a frame
// {"ErrorCode":0,"ErrorMessage":null,"RequestId":<the command's>,"ResultData":{...}}.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using UniversalPlantViewerApi;

namespace Viewer
{
    public class ViewerApiHost : IDisposable
    {
        private readonly TcpListener _listener;
        private readonly List<string> _received = new List<string>();
        private readonly List<NetworkStream> _streams = new List<NetworkStream>();
        private readonly Dictionary<string, object> _results = new Dictionary<string, object>();
        private int _connections;

        /// <summary>Listens on 127.0.0.1 on a free port (see Port).</summary>
        public ViewerApiHost()
        {
            _listener = new TcpListener(IPAddress.Loopback, 0);
            _listener.Start();
            Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
            Task.Run(AcceptAsync);
        }

        public int Port { get; }

        /// <summary>Connections that opened with the protocol identifier.</summary>
        public int Connections => Volatile.Read(ref _connections);

        /// <summary>While true, commands are kept but not answered.</summary>
        public volatile bool Silent;

        /// <summary>The JSON of each command received, in arrival order.</summary>
        public IReadOnlyList<string> Received
        {
            get { lock (_received) { return _received.ToList(); } }
        }

        /// <summary>The ResultData answered to commands named <paramref name="command"/> (an empty object otherwise).</summary>
        public void SetResult(string command, object resultData)
        {
            lock (_results) { _results[command] = resultData; }
        }

        /// <summary>Waits until at least <paramref name="count"/> commands were received.</summary>
        public bool WaitForCommands(int count, int timeoutMillis = 5000)
        {
            var deadline = DateTime.UtcNow.AddMilliseconds(timeoutMillis);
            lock (_received)
            {
                while (_received.Count < count)
                {
                    var left = deadline - DateTime.UtcNow;
                    if (left <= TimeSpan.Zero || !Monitor.Wait(_received, left))
                    {
                        return _received.Count >= count;
                    }
                }
                return true;
            }
        }

        /// <summary>Sends an unrequested frame (an event) on every open connection.</summary>
        public void SendEvent(long requestId, object resultData)
        {
            List<NetworkStream> streams;
            lock (_streams) { streams = _streams.ToList(); }
            foreach (var stream in streams)
            {
                Write(stream, Reply(requestId, resultData));
            }
        }

        /// <summary>Closes the open connections; the listener keeps accepting.</summary>
        public void CloseConnections()
        {
            List<NetworkStream> streams;
            lock (_streams) { streams = _streams.ToList(); }
            streams.ForEach(s => s.Close());
        }

        public void Dispose()
        {
            _listener.Stop();
            CloseConnections();
        }

        private async Task AcceptAsync()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await _listener.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    return; // stopped
                }
                _ = Task.Run(() => ServeAsync(client));
            }
        }

        private async Task ServeAsync(TcpClient client)
        {
            using (client)
            {
                var stream = client.GetStream();
                try
                {
                    var identifier = new byte[Constants.ProtocolIdentifier.Length];
                    await stream.ReadExactlyAsync(identifier);
                    if (!identifier.SequenceEqual(Constants.ProtocolIdentifier))
                    {
                        return;
                    }
                    lock (_streams) { _streams.Add(stream); }
                    Interlocked.Increment(ref _connections);

                    var length = new byte[4];
                    while (true)
                    {
                        await stream.ReadExactlyAsync(length);
                        var payload = new byte[IPAddress.NetworkToHostOrder(BitConverter.ToInt32(length, 0))];
                        await stream.ReadExactlyAsync(payload);
                        var json = Encoding.UTF8.GetString(payload);
                        var command = JObject.Parse(json);
                        lock (_received)
                        {
                            _received.Add(json);
                            Monitor.PulseAll(_received);
                        }

                        if (!Silent)
                        {
                            object resultData;
                            lock (_results) { _results.TryGetValue((string)command["Command"] ?? "", out resultData); }
                            Write(stream, Reply((long?)command["RequestId"] ?? -1, resultData));
                        }
                    }
                }
                catch (Exception)
                {
                    // closed by either side
                }
                finally
                {
                    lock (_streams) { _streams.Remove(stream); }
                }
            }
        }

        private static JObject Reply(long requestId, object resultData)
        {
            return new JObject
            {
                ["ErrorCode"] = 0,
                ["ErrorMessage"] = null,
                ["RequestId"] = requestId,
                ["ResultData"] = resultData == null ? new JObject() : JToken.FromObject(resultData),
            };
        }

        private static void Write(NetworkStream stream, JObject reply)
        {
            var data = Encoding.UTF8.GetBytes(reply.ToString(Newtonsoft.Json.Formatting.None));
            var length = BitConverter.GetBytes(IPAddress.HostToNetworkOrder(data.Length));
            try
            {
                lock (stream)
                {
                    stream.Write(length, 0, length.Length);
                    stream.Write(data, 0, data.Length);
                }
            }
            catch (Exception)
            {
                // the client is gone (004's ApiConsumer closes right after sending)
            }
        }
    }
}
