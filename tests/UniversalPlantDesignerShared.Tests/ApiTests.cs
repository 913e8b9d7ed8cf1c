/*
 * Tests ApiConsumer against an in-process ViewerApiHost on loopback, and the PortList registry
 * file. Consumer tests open a connection, send ApiCommand objects through GetResult with a
 * time-out and a callback, and check that replies reach the callback while replies and events both
 * raise ResponseReceived. They also check time-outs, failed opens and reconnection after the
 * viewer drops. Results cross from background threads through BlockingCollection or
 * ConcurrentQueue, and every wait is capped at 5 seconds so a hang fails the test instead of
 * stalling it. PortList tests use a temp folder set through ALVELIA_PORTLIST_DIR and remove the
 * registry file before each test.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using UniversalPlantDesignerShared.Api;
using UniversalPlantViewerApi.Model;
using Viewer;
using Xunit;

namespace UniversalPlantDesignerShared.Tests
{
    public class ApiTests
    {
        // PortList reads the variable once, when first used; every test of this class sets the same folder.
        private static readonly string _portListFolder = Path.Combine(Path.GetTempPath(), "portlist-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The registry file PortList writes under that folder, checked and overwritten directly by
        /// the tests.
        /// </summary>
        private static readonly string _portListFile = Path.Combine(_portListFolder, "UniversalPlantDesigner", "PortRegistry");

        public ApiTests()
        {
            // Set before any PortList use; deleting the file lets every test start from an empty
            // registry.
            Environment.SetEnvironmentVariable("ALVELIA_PORTLIST_DIR", _portListFolder);
            if (File.Exists(_portListFile))
            {
                File.Delete(_portListFile);
            }
        }

        /// <summary>
        /// Binding to port 0 lets the system pick an unused port; the listener is stopped at once,
        /// giving a port where nothing listens.
        /// </summary>
        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static ResultObject Wait(BlockingCollection<ResultObject> results)
        {
            // TryTake with 5000 ms fails the assertion instead of blocking forever when nothing
            // arrives.
            Assert.True(results.TryTake(out var result, 5000));
            return result;
        }

        [Fact]
        public void ResultComesBackThroughTheCallbackAndEventsThroughResponseReceived()
        {
            using (var viewer = new ViewerApiHost())
            {
                // The host answers any GetModels command with this object.
                viewer.SetResult("GetModels", new { Models = new[] { "a" } });
                var consumer = new ApiConsumer();
                var events = new BlockingCollection<ResultObject>();
                var results = new BlockingCollection<ResultObject>();
                consumer.ResponseReceived += (s, e) => events.Add(e.Result);
                Assert.True(consumer.TryOpenConnection(viewer.Port));

                // The reply carrying RequestId 7 goes to results.Add on the consumer's thread.
                consumer.GetResult(new ApiCommand { RequestId = 7, Command = "GetModels" }, 5000, results.Add);
                var result = Wait(results);
                viewer.SendEvent(-5, new { Selected = 3 });

                Assert.Equal((0, 7L), (result.ErrorCode, result.RequestId));
                Assert.Equal(new[] { "a" }, JObject.FromObject(result.ResultData)["Models"].ToObject<string[]>());
                // The reply to request 7 also raises ResponseReceived, before the event with id -5
                // sent afterwards.
                Assert.Equal(7, Wait(events).RequestId);
                Assert.Equal(3, Convert.ToInt32(Wait(events).ResultData["Selected"]));
                Assert.True(consumer.LastKnownConnectionState);
                // The host keeps the raw JSON text of each message it receives, so the sent
                // command can be checked.
                Assert.Equal("GetModels", (string)JObject.Parse(viewer.Received[0])["Command"]);
                consumer.CloseConnection();
            }
        }

        [Fact]
        public async Task UnansweredRequestTimesOutWith408Once()
        {
            // A silent host never answers, so the 100 ms request below can only end by time-out.
            using (var viewer = new ViewerApiHost { Silent = true })
            {
                var consumer = new ApiConsumer();
                // RunContinuationsAsynchronously keeps the awaiting test from resuming on the
                // consumer thread that sets the result.
                var lateReply = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                var results = new ConcurrentQueue<ResultObject>();
                consumer.ResponseReceived += (s, e) => lateReply.TrySetResult(true);
                consumer.OpenConnection(viewer.Port);

                // On the 408 the callback makes the host send a reply with id 8, then blocks until
                // ResponseReceived fires. The late reply therefore arrives while the time-out is
                // still being delivered.
                consumer.GetResult(new ApiCommand { RequestId = 8, Command = "Slow" }, 100, r =>
                {
                    results.Enqueue(r);
                    if (r.ErrorCode == 408)
                    {
                        // A reply arriving while the time-out is being reported is not passed on.
                        viewer.SendEvent(8, null);
                        lateReply.Task.Wait(5000);
                    }
                });

                Assert.Same(lateReply.Task, await Task.WhenAny(lateReply.Task, Task.Delay(5000)));
                Assert.True(results.TryDequeue(out var result));
                Assert.Equal((408, "Request timed out in UPV Launcher"), (result.ErrorCode, result.ErrorMessage));
                // The queue held only the 408 result, so the late reply was not given to the
                // callback a second time.
                Assert.Empty(results);
                consumer.CloseConnection();
            }
        }

        [Fact]
        public void ConnectionClosedByTheViewerIsOpenedAgain()
        {
            using (var viewer = new ViewerApiHost())
            {
                var consumer = new ApiConsumer();
                var results = new BlockingCollection<ResultObject>();
                consumer.OpenConnection(viewer.Port);
                // Connections counts connections the host accepted; waiting for 1 makes sure the
                // consumer is connected before the host drops it.
                Assert.True(SpinWait.SpinUntil(() => viewer.Connections == 1, 5000));

                viewer.CloseConnections();

                // A second accepted connection shows the consumer reconnected by itself, and the
                // request that follows must succeed over it.
                Assert.True(SpinWait.SpinUntil(() => viewer.Connections == 2, 5000));
                consumer.GetResult(new ApiCommand { RequestId = 9 }, 5000, results.Add);
                Assert.Equal(9, Wait(results).RequestId);
                consumer.CloseConnection();
            }
        }

        [Fact]
        public void ViewerBrieflyGoneIsConnectedAgainOnItsPort()
        {
            var consumer = new ApiConsumer();
            int port;
            using (var viewer = new ViewerApiHost())
            {
                port = viewer.Port;
                consumer.OpenConnection(port);
                Assert.True(SpinWait.SpinUntil(() => viewer.Connections == 1, 5000));
            }
            // The first attempt to open the connection again finds nothing listening.
            Assert.True(SpinWait.SpinUntil(() => !consumer.LastKnownConnectionState, 5000));
            Thread.Sleep(300);

            // A bare listener on the old port: accepting a client proves the consumer keeps
            // retrying the same port.
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            try
            {
                var accept = listener.AcceptTcpClientAsync();
                Assert.True(accept.Wait(5000));
                consumer.CloseConnection();
                accept.Result.Dispose();
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public void NoViewerOnThePortFailsToOpen()
        {
            var consumer = new ApiConsumer();

            // Nothing listens on a FreePort port, so the open fails and the state stays false.
            Assert.False(consumer.TryOpenConnection(FreePort()));
            Assert.False(consumer.LastKnownConnectionState);
        }

        [Fact]
        public void PortListAddsRemovesAndKeepsPortsOnce()
        {
            PortList.AddPort(5);
            PortList.AddPort(6);
            // Adding 5 again leaves the list as 5, 6 in first-added order.
            PortList.AddPort(5);

            Assert.True(File.Exists(_portListFile));
            Assert.Equal(new[] { 5, 6 }, PortList.GetPorts());

            PortList.RemovePort(5);

            Assert.Equal(new[] { 6 }, PortList.GetPorts());
        }

        [Fact]
        public void PortListVerificationDropsPortsNobodyListensOn()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                var live = ((IPEndPoint)listener.LocalEndpoint).Port;
                PortList.AddPort(live);
                // This port has no listener, so verification drops it and also rewrites the stored
                // list.
                PortList.AddPort(FreePort());

                Assert.Equal(new[] { live }, PortList.VerifyPortList());
                Assert.Equal(new[] { live }, PortList.GetPorts());
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public void RemovingFromAMissingPortListLeavesAnEmptyList()
        {
            // Removing from a registry file that does not exist does not throw and leaves no
            // ports.
            PortList.RemovePort(5);

            Assert.Empty(PortList.GetPorts());
            Assert.Empty(PortList.VerifyPortList());
        }

        [Fact]
        public void UnreadablePortListIsReportedAndReplaced()
        {
            Assert.Empty(PortList.GetPorts());
            PortList.AddPort(1);
            // Overwritten with text that is not JSON, so the next read cannot parse it.
            File.WriteAllText(_portListFile, "not json");
            var errors = new List<Exception>();

            // Without an error callback the unreadable file reads as an empty list, not an
            // exception.
            Assert.Empty(PortList.GetPorts());
            // With a callback, the parse failure is reported once and the file is replaced by a
            // list holding only 7.
            PortList.AddPort(7, errors.Add);

            Assert.Single(errors);
            Assert.Equal(new[] { 7 }, PortList.GetPorts());
        }
    }
}
