using System;
using System.IO;
using System.Linq;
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

        [Fact]
        public void ExportedHourlyYearImportsBackUnchanged()
        {
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".csv");
            try
            {
                var year = Enumerable.Range(0, 8760).Select(i => (i % 24) * 0.25m).ToList();
                TimeSeriesReader.WriteFile(file, year);
                Assert.Equal(year, TimeSeriesReader.ReadFile(file));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void ImportRefusesLessThanAYear()
        {
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".csv");
            try
            {
                TimeSeriesReader.WriteFile(file, Enumerable.Repeat(1m, 100).ToList());
                var error = Assert.Throws<Exception>(() => TimeSeriesReader.ReadFile(file));
                Assert.Contains("at least 8760", error.Message);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
