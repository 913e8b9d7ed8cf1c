/*
 * Checks that shared data types survive conversion and JSON serialization. A watchdog config goes
 * to a DTO, through JSON and back to a model, and is then compared with the original. An
 * unregister message is checked to keep its remaining instances, and the date helpers are checked
 * for JavaScript milliseconds and HTTP date parsing.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Signaling.Shared;
using Signaling.Shared.Data;
using Xunit;

namespace SignalingShared.Tests
{
    public class DataTests
    {
        [Fact]
        public void WatchdogConfigSurvivesTheDtoRoundTrip()
        {
            var config = new WatchdogConfig
            {
                ConfigVersion = 2,
                ModelPaths = new List<ModelPath> { new ModelPath { Path = "/m/a", InstanceCount = 2, MaximumStreams = 5 } },
                ModelSearchPaths = new List<ModelSearchPath> { new ModelSearchPath { Path = "/m" } },
                UPVArguments = "-batch",
                PreferredGpuIndexes = new List<int> { 1, 0 },
                MinGpuMemory = 4000,
                StartWidth = 1024,
                StartHeight = 768,
                AllowResizing = false,
                MaxInstanceCount = 4,
                ReservedInstanceCount = 1,
                MaxHorizontalResolution = 1920,
                MaxVerticalResolution = 1080,
                MaxClientIdleTime = 60,
            };

            // The DTO is kept so its nested entries can be inspected after the round trip.
            var dto = config.AsDto();
            // The full path is model to DTO, then JSON text, then DTO, then model, so a field
            // dropped at any stage shows up in the comparisons below.
            var back = JsonConvert.DeserializeObject<WatchdogConfigDto>(JsonConvert.SerializeObject(dto)).AsModel();

            // Comparing the JSON of both models checks every serialized property at once,
            // including the nested lists.
            Assert.Equal(JsonConvert.SerializeObject(config), JsonConvert.SerializeObject(back));
            Assert.Equal(config.ToString(), back.ToString());
            Assert.Equal(5, dto.ModelPaths[0].MaximumStreams);
            // The search path DTO is expected to carry a MaximumStreams member that stays null,
            // unlike the model path entry, which keeps its 5.
            Assert.Null(dto.ModelSearchPaths[0].MaximumStreams);
        }

        [Fact]
        public void UnregisterWatchdogCarriesTheRemainingInstances()
        {
            var json = JsonConvert.SerializeObject(new UnregisterWatchdogDto { RemainingUpvs = new[] { new UpvInstanceData() } });

            // An instance with nothing set is expected to serialize as an empty object, so the
            // list shows up as [{}].
            Assert.Contains("\"RemainingUpvs\":[{}]", json);
            Assert.Single(JsonConvert.DeserializeObject<UnregisterWatchdogDto>(json).RemainingUpvs);
        }

        [Fact]
        public void ConvertsDatesToJsMillisecondsAndParsesHttpDates()
        {
            // One second plus 500 milliseconds after the Unix epoch in UTC gives 1000 + 500 =
            // 1500.
            Assert.Equal(1500, new DateTime(1970, 1, 1, 0, 0, 1, 500, DateTimeKind.Utc).ToJsMilliseconds());
            var local = new DateTime(2024, 6, 21, 12, 0, 0, DateTimeKind.Local);
            // A time of Local kind is expected to be shifted by its UTC offset, matching what
            // DateTimeOffset reports.
            Assert.Equal(new DateTimeOffset(local).ToUnixTimeMilliseconds(), local.ToJsMilliseconds());

            var parsed = DateTimeExtension.ParseHttpDate("Tue, 15 Nov 1994 08:12:31 GMT");
            // The result is converted to UTC before comparing, so the parsed kind may be local;
            // GMT 08:12:31 must map to 08:12:31 UTC.
            Assert.Equal(new DateTime(1994, 11, 15, 8, 12, 31, DateTimeKind.Utc), parsed.ToUniversalTime());
            // A string with no weekday and no time is expected to be rejected with
            // FormatException.
            Assert.Throws<FormatException>(() => DateTimeExtension.ParseHttpDate("15 Nov 1994"));
        }
    }
}
