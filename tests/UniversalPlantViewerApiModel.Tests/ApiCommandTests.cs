using UniversalPlantViewerApi.Model;
using Xunit;

namespace UniversalPlantViewerApiModel.Tests
{
    public class ApiCommandTests
    {
        [Fact]
        public void SerializeWritesTheCommand()
        {
            var json = new ApiCommand { Command = "Ping" }.Serialize();
            Assert.Contains("Ping", json);
        }
    }
}
