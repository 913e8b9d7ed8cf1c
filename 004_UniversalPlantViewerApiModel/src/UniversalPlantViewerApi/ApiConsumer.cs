/*
 * Sends a command to a listener on the local machine over TCP: the command is serialized to JSON,
 * encoded as UTF-8, and written after a protocol prefix and a four-byte big-endian length. Each
 * call opens a new connection, writes once and closes it, and no reply is read.
 */
using System;
using System.Net;
using System.Net.Sockets;
using UniversalPlantViewerApi.Model;

namespace UniversalPlantViewerApi
{

    public static class ApiConsumer
    {

        private const string _localhostIp = "127.0.0.1";

        /// <summary>
        /// Port defaults to 40123; a failure in Connect surfaces to the caller as an exception.
        /// </summary>
        public static void SendCommand(ApiCommand command, int port = 40123)
        {
            Send(command.Serialize(), port);
        }

        private static void Send(string message, int port)
        {
            using (var tcpClient = new TcpClient())
            {
                tcpClient.Connect(IPAddress.Parse(_localhostIp), port);
                var data = System.Text.Encoding.UTF8.GetBytes(message);
                var stream = tcpClient.GetStream();
                //writing magic
                var magic = Constants.ProtocolIdentifier;
                //writing message
                var length_message = BitConverter.GetBytes(IPAddress.HostToNetworkOrder(data.Length));
                // The order is prefix, then length, then body; a 300-byte body, for example, is
                // announced with the length bytes 00 00 01 2C.
                stream.Write(magic, 0, magic.Length);
                stream.Write(length_message, 0, length_message.Length);
                stream.Write(data, 0, data.Length);
            }
        }
    }
}
