using System.IO;
using System.Text;
using Alvario.Modules.ConfigModule.StreamMasking;
using Xunit;

namespace MyPlanetEarth.Tests
{
    public class ConfigTests
    {
        [Fact]
        public void CachedSheetReadsBackThroughTheConfigModulesUnmasking()
        {
            const string sheet = "[{\"Id\":1,\"Name\":\"Lumberjack\"}]";
            using var reader = new StreamReader(StreamMasker.MakeStreamReader(new MemoryStream(Encoding.UTF8.GetBytes(sheet))));

            Assert.Equal(sheet, reader.ReadToEnd());
        }
    }
}
