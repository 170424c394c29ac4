using System.IO;
using System.Text;
using BelviNia.Model.TimeSeries.Import;
using Xunit;

namespace Tests
{
    public class TimeSeriesImportTests
    {
        [Fact]
        public void HelioScopeImportReadsGridPowerInKilowatts()
        {
            var csv = "timestamp,grid_power\n2007-01-01 00:00,2500\n2007-01-01 01:00,n/a\n2007-01-01 02:00,1000\n";
            var values = HelioScopeTimeSeriesReader.ReadStream(new MemoryStream(Encoding.UTF8.GetBytes(csv)));
            Assert.Equal(new[] { 2.5m, 0m, 1m }, values);
        }
    }
}
