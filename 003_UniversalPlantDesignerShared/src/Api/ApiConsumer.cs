/*
 * Client for a length-framed TCP protocol with a server on the loopback address. Opening a
 * connection sends a protocol identifier and starts a chain of asynchronous reads. SendCommand
 * writes each command as UTF-8 JSON behind a four-byte big-endian length, and the read callback
 * cuts the same framing out of the incoming bytes. Each reply becomes a ResultObject: any callback
 * that GetResult registered under its request id runs first, then ResponseReceived is raised. A
 * connection lost while reading is closed and reopened on the stored Port.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UniversalPlantViewerApi.Model;

namespace UniversalPlantDesignerShared.Api
{
    public class ApiConsumer
    {
        public ApiConsumer()
        {
        }

        private const string _localhostIp = "127.0.0.1";

        private TcpClient _tcpClient;
        /// <summary>
        /// Bytes received but not yet consumed as whole frames; a partial frame can stay here
        /// across reads, and the buffer is cleared on each new connection.
        /// </summary>
        private readonly List<Byte> _tcpMessageBuffer = new List<Byte>();
        /// <summary>
        /// Filled by each BeginRead; its bytes are copied into _tcpMessageBuffer before the next
        /// read reuses it.
        /// </summary>
        private readonly Byte[] _tcpReadBuffer = new Byte[16384];
        /// <summary>
        /// Pending reply callbacks by request id, shared by the read callback and the timeout
        /// timers and so always touched under its lock; an entry is removed when it fires or times
        /// out.
        /// </summary>
        private readonly Dictionary<Int64, Action<ResultObject>> _results = new Dictionary<long, Action<ResultObject>>();

        public event EventHandler<ResponseReceivedEventArgs> ResponseReceived;

        /// <summary>
        /// Reports the socket's last observed state, or false when no client is held; it does not
        /// probe the peer.
        /// </summary>
        public bool LastKnownConnectionState => _tcpClient?.Connected ?? false;

        /// <summary>
        /// Also used by ResetConnection to reconnect to the same port.
        /// </summary>
        public int Port { get; private set; }

        public void SendCommand(ApiCommand command)
        {
            if (command == null)
            {
                return;
            }

            // Blocks the caller, polling every 100 ms, until a connection exists, for example one
            // reopened by ResetConnection on another thread; there is no timeout.
            while (_tcpClient == null || !_tcpClient.Connected)
            {
                Thread.Sleep(100);
            }

            var commandBytes = Encoding.UTF8.GetBytes(command.Serialize());

            var networkStream = _tcpClient.GetStream();

            // Frame header: the payload length in network byte order, so a 300-byte payload is
            // preceded by 00 00 01 2C.
            var commandLength = BitConverter.GetBytes(IPAddress.HostToNetworkOrder(commandBytes.Length));

            // The reader expects the header immediately followed by the payload, so these two
            // writes must stay in this order.
            networkStream.Write(commandLength, 0, commandLength.Length);
            networkStream.Write(commandBytes, 0, commandBytes.Length);
        }

        protected virtual void OnResponseReceived(ResponseReceivedEventArgs e)
        {
            ResponseReceived?.Invoke(this, e);
        }

        /// <summary>
        /// BeginRead completion: appends the new bytes, decodes every complete frame, then starts
        /// the next read on the same stream.
        /// </summary>
        private void OnTcpReadData(IAsyncResult result)
        {
            try
            {
                var networkStream = (NetworkStream)result.AsyncState;

                var bytesRead = networkStream.EndRead(result);

                // Zero bytes means the peer closed the stream, so the connection is reset instead
                // of read again.
                if (bytesRead == 0)
                {
                    ResetConnection();
                }
                else
                {
                    _tcpMessageBuffer.AddRange(_tcpReadBuffer.Take(bytesRead));

                    bool messagesApplied;
                    // Repeats while a frame was consumed, because one read can carry several
                    // frames.
                    do
                    {
                        messagesApplied = false;
                        if (_tcpMessageBuffer.Count >= 4)
                        {
                            // Frame size is header plus payload: a header of 00 00 00 0A needs 10
                            // + 4 = 14 buffered bytes before decoding.
                            var messageLength = IPAddress.NetworkToHostOrder(BitConverter.ToInt32(_tcpMessageBuffer.Take(4).ToArray(), 0)) + 4;

                            if (_tcpMessageBuffer.Count >= messageLength)
                            {
                                var messageBytes = _tcpMessageBuffer.Skip(4).Take(messageLength - 4).ToArray();
                                var response = Encoding.UTF8.GetString(messageBytes, 0, messageBytes.Length);

                                // The whole frame is removed before dispatch, so the buffer always
                                // starts at a header.
                                _tcpMessageBuffer.RemoveRange(0, messageLength);
                                messagesApplied = true;

                                var resultObject = DeserializeResultObject(response);
                                var requestId = resultObject.RequestId;
                                lock (_results)
                                {
                                    // Replies with no pending entry, including ones that already
                                    // timed out, reach only the event.
                                    if (_results.ContainsKey(requestId))
                                    {
                                        _results[requestId](resultObject);
                                        _results.Remove(requestId);
                                    }
                                }

                                OnResponseReceived(new ResponseReceivedEventArgs()
                                {
                                    Result = resultObject
                                });
                            }
                        }
                    }
                    while (messagesApplied);

                    // Re-armed only after parsing, since the next read overwrites _tcpReadBuffer.
                    networkStream.BeginRead(_tcpReadBuffer, 0, _tcpReadBuffer.Length, OnTcpReadData, networkStream);
                }
            }
            catch (ObjectDisposedException)
            {
            }
            catch (Exception)
            {
                // A disposed stream ends the read chain quietly; any other failure, such as
                // unparsable JSON, closes and reopens the connection.
                ResetConnection();
            }
        }

        private void ResetConnection()
        {
            CloseConnection();
            // The server may be briefly unavailable after closing the connection, so opening it
            // again is retried for up to ten seconds.
            for (int attempt = 0; attempt < 100 && !TryOpenConnection(Port); attempt++)
            {
                Thread.Sleep(100);
            }
        }

        public void OpenConnection(int port)
        {
            // Port is stored first so a later reset targets it; a failed attempt is not reported
            // here.
            Port = port;
            OpenConnection();
        }

        private void OpenConnection()
        {
            TryOpenConnection(Port);
        }

        /// <summary>
        /// Connects, sends the protocol identifier, starts the read loop and only then stores the
        /// client, so SendCommand, which waits on _tcpClient, sees the new client only after the
        /// identifier is written.
        /// </summary>
        public bool TryOpenConnection(int tcpPort)
        {
            Port = tcpPort;

            var tcpClient = new TcpClient();
            var localAddr = IPAddress.Parse(_localhostIp);

            try
            {
                tcpClient.Connect(localAddr, tcpPort);

                var networkStream = tcpClient.GetStream();

                _tcpMessageBuffer.Clear();
                networkStream.Write(UniversalPlantViewerApi.Constants.ProtocolIdentifier, 0, UniversalPlantViewerApi.Constants.ProtocolIdentifier.Length);

                networkStream.BeginRead(_tcpReadBuffer, 0, _tcpReadBuffer.Length, OnTcpReadData, networkStream);
                _tcpClient = tcpClient;
                return true;
            }
            catch (Exception)
            {
                // On failure the new client is closed and _tcpClient keeps its previous value.
                tcpClient.Close();
                return false;
            }
        }

        /// <summary>
        /// Closes the TCP client, once a running one has no unread data, and sets the socket client reference to null.
        /// </summary>
        public void CloseConnection()
        {
            try
            {
                while (_tcpClient != null && _tcpClient.Connected)
                {
                    // Wait before data is handled
                    if (_tcpClient.GetStream().DataAvailable)
                    {
                        Thread.Sleep(50);
                        continue;
                    }

                    _tcpClient.Close();
                    _tcpClient = null;
                }

                // A client that already reports not connected is released as well.
                _tcpClient?.Close();
                _tcpClient = null;
            }
            catch
            {
            }
        }

        private static ResultObject DeserializeResultObject(string response)
        {
            // Replies use Json.NET, whereas InternalApiCommand serializes requests with
            // DataContractJsonSerializer.
            return JsonConvert.DeserializeObject<ResultObject>(response);
        }

        public void GetResult(ApiCommand command, int timeoutMillis, Action<ResultObject> resultCallback)
        {
            // If no reply comes within timeoutMillis, the pending entry is dropped under the lock
            // and the callback receives a 408 result; a reply arriving later is then ignored. If
            // the reply took the entry first, the timeout does nothing.
            var timeout = new Timer(cb =>
            {
                bool wasPending;
                lock (_results)
                {
                    wasPending = _results.Remove(command.RequestId);
                }

                if (wasPending)
                {
                    // The timeout result carries RequestId 0 and null ResultData, since neither is
                    // set.
                    resultCallback(new ResultObject
                    {
                        ErrorCode = 408,
                        ErrorMessage = "Request timed out in UPV Launcher"
                    });
                }
            }, null, timeoutMillis, 0);

            // Registration precedes SendCommand so a fast reply finds its callback; Dictionary.Add
            // throws if the same RequestId is still pending.
            lock (_results)
            {
                _results.Add(command.RequestId, (o) =>
                {
                    // Stopping the timer here means a reply that arrives first also cancels the
                    // timeout.
                    timeout.Dispose();
                    resultCallback(o);
                });
            }

            SendCommand(command);
        }
    }

    /// <summary>
    /// Carries every decoded reply to ResponseReceived subscribers, whether or not a GetResult
    /// callback also got it.
    /// </summary>
    public class ResponseReceivedEventArgs: EventArgs
    {
        public ResultObject Result { get; set; }
    }
}
