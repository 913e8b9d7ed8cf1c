/*
 * Runs one small demonstration per library, each on input built right here: primitive command
 * lines are parsed and meshed, an equation string is evaluated, and a temporary folder tree is
 * scanned for models and then deleted. After that, a local viewer host on a free port takes one
 * command sent one-way and answers a GetModels request made through a second consumer. The viewer
 * part runs 004 before 003, and the host's using block closes it only after both exchanges.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Linq;
using NewMath.Calculus;
using NewMath.Geometry;
using Signaling.Shared;
using Viewer;
using Designer = UniversalPlantDesignerShared.Api;
using UniversalPlantViewerApi.Model;

namespace Example
{
    // One short example per library, each on input it makes itself.
    public static class Program
    {
        /// <summary>
        /// Invariant culture keeps the decimal point independent of the machine's locale, and 0.###
        /// drops trailing zeros, so a 2, 4, 6 vector prints as 2 x 4 x 6.
        /// </summary>
        private static string Text(NewMath.Algebra.Vector3D v) => FormattableString.Invariant($"{v.X:0.###} x {v.Y:0.###} x {v.Z:0.###}");

        public static void Main()
        {
            // 001 NewMath: read primitive command lines and build their meshes, then evaluate an equation
            var primitives = "1 PlaceBox 2 4 6 0 0 0 0 0 0\n1 PlaceCylinder 2 10 0 0 45 1 2 3\n1 PlaceTorus 90 1 1.5 5 0 0 0 1 2 3";
            foreach (var definition in PrimitivesReader.ReadDefinitions(primitives))
            {
                var mesh = definition.GetMesh(9);
                Console.WriteLine($"001 NewMath: {definition.CommandString().First()} -> {mesh.Triangles.Count / 3} triangles, size {Text(mesh.GetBounds(false).Size)}");
            }
            var equation = "max(3, 7) * 2 + 5 mm";
            Console.WriteLine($"001 NewMath: {equation} = {new Equation(equation, (e, r) => "Error: unknown " + e, new Dictionary<string, string>()).Evaluate()}");

            // 002 SignalingShared: find the models in a folder tree made here
            var root = Path.Combine(Path.GetTempPath(), "example-models-" + Guid.NewGuid().ToString("N"));
            foreach (var model in new[] { "Plant A", "Plant B", "catalogue/Parts" })
            {
                Directory.CreateDirectory(Path.Combine(root, model, "data"));
                File.WriteAllText(Path.Combine(root, model, "data", "projectInfo.bytes"), "x");
            }
            // Result blocks until the asynchronous search ends, and the token source is never
            // cancelled, so the search runs to completion.
            var found = new ModelFinder(new ModelFinder.ModelFinderOptions { ModelSearchPaths = new[] { root } }).FindModelsAsync(new CancellationTokenSource()).Result;
            foreach (var model in found.Models)
            {
                Console.WriteLine($"002 SignalingShared: found model '{model.name}' ({model.size} bytes)");
            }
            Directory.Delete(root, true);

            using (var viewer = new ViewerApiHost())
            {
                // 004 UniversalPlantViewerApiModel: serialize a command and send it to the viewer stand-in
                var command = new ApiCommand { RequestId = 1, Command = "Colorize", Condition = "Size = 250", CommandParameters = new[] { "#FF80AA" } };
                UniversalPlantViewerApi.ApiConsumer.SendCommand(command, viewer.Port);
                // The host reads frames on its own task, so Received[0] below can only find the
                // command after this wait, which lasts up to five seconds by default.
                viewer.WaitForCommands(1);
                Console.WriteLine($"004 UniversalPlantViewerApiModel: the viewer received {viewer.Received[0]}");

                // 003 UniversalPlantDesignerShared: ask the viewer and wait for the answer to that request
                viewer.SetResult("GetModels", new { Models = new[] { "Plant A" } });
                var consumer = new Designer.ApiConsumer();
                consumer.TryOpenConnection(viewer.Port);
                var answered = new ManualResetEventSlim();
                consumer.GetResult(new ApiCommand { RequestId = 2, Command = "GetModels" }, 5000, result =>
                {
                    Console.WriteLine($"003 UniversalPlantDesignerShared: request {result.RequestId} answered with error code {result.ErrorCode}, data {Newtonsoft.Json.JsonConvert.SerializeObject(result.ResultData)}");
                    answered.Set();
                });
                // Keeps the connection and the host open until the callback has printed, for at
                // most five seconds.
                answered.Wait(5000);
                consumer.CloseConnection();
            }
        }
    }
}
