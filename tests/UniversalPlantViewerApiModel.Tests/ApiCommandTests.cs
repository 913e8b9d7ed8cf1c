/*
 * Checks how ApiCommand is written to JSON and sent to a viewer over TCP. A local ViewerApiHost
 * listener receives what ApiConsumer.SendCommand writes, and a port freed just before use shows
 * the failure when nothing is listening.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using UniversalPlantViewerApi;
using UniversalPlantViewerApi.Model;
using UniversalPlantViewerApi.Model.Parameter;
using Viewer;
using Xunit;

namespace UniversalPlantViewerApiModel.Tests
{
    public class ApiCommandTests
    {
        private static ApiCommand Colorize()
        {
            return new ApiCommand
            {
                RequestId = 7,
                Command = "Colorize",
                Condition = "Size = 250",
                CommandParameters = new[] { "#FF80AA" },
                AdditionalParameters = new ParameterBase { IntelliPidDrawingFilter = new List<string>() },
            };
        }

        [Fact]
        public void SerializeWritesTheDataMembersAndOnlyTheSetParameterSlots()
        {
            // Properties come out in name order, nulls are kept and Target defaults to 1.
            // AdditionalParameters shows only the one list that was set.
            Assert.Equal(
                "{\"AdditionalParameters\":{\"IntelliPidDrawingFilter\":[]},\"Command\":\"Colorize\",\"CommandParameters\":[\"#FF80AA\"]," +
                "\"Condition\":\"Size = 250\",\"ConditionCombineMode\":null,\"Model\":null,\"RequestId\":7,\"Target\":1}",
                Colorize().Serialize());
        }

        [Fact]
        public void SendCommandDeliversOneFrameToTheViewer()
        {
            using (var viewer = new ViewerApiHost())
            {
                ApiConsumer.SendCommand(Colorize(), viewer.Port);

                // One command must arrive as exactly one frame, equal to Serialize's output, over
                // a single connection.
                Assert.True(viewer.WaitForCommands(1));
                Assert.Equal(Colorize().Serialize(), Assert.Single(viewer.Received));
                Assert.Equal(1, viewer.Connections);
            }
        }

        [Fact]
        public void SendCommandWithoutAViewerThrows()
        {
            // Port 0 asks for a free port, and stopping the listener leaves nothing there, so the
            // send fails with a socket error.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            Assert.ThrowsAny<SocketException>(() => ApiConsumer.SendCommand(Colorize(), port));
        }
    }
}
