/*
 * Checks the time-series importers and the PV wizard's energy total. HelioScope CSV text is read
 * straight from memory. The other file tests write to GUID-named temp files, which each test
 * deletes in a finally block. They cover unit conversion, a write-then-read round trip, a blank
 * value before the year start and the minimum length.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using BelviNia.Model.TimeSeries;
using BelviNia.Model.TimeSeries.Import;
using RalbeTro.Controls.PvWizards;
using RalbeTro.Controls.PvWizards.Step;
using Xunit;

namespace Tests
{
    public class TimeSeriesImportTests
    {
        [Fact]
        public void HelioScopeImportReadsGridPowerInKilowatts()
        {
            var csv = "timestamp,grid_power\n2007-01-01 00:00,2500\n2007-01-01 01:00,n/a\n2007-01-01 02:00,1000\n";
            // 2500 and 1000 become 2.5 and 1 kW; the unreadable "n/a" becomes 0 rather than being
            // dropped, so three values come back.
            var values = HelioScopeTimeSeriesReader.ReadStream(new MemoryStream(Encoding.UTF8.GetBytes(csv)));
            Assert.Equal(new[] { 2.5m, 0m, 1m }, values);
        }

        [Fact]
        public void ExportedHourlyYearImportsBackUnchanged()
        {
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".csv");
            try
            {
                // 8760 hourly values that repeat 0, 0.25, … 5.75 each day.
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
        public void ABlankValueBeforeTheNewYearCountsTowardsItsStart()
        {
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".csv");
            try
            {
                File.WriteAllText(file, "date,load\n2006-12-31 23:00,\n2007-01-01 00:00,5\n2007-01-01 01:00,6\n");
                // Column 1 holds the values and column 0 the dates; the blank cell comes back as
                // null, and start 1 points to the 2007-01-01 00:00 row.
                var (values, start) = new ColumnTimeSeriesReader(1, 0).Parse(file);
                Assert.Equal(new decimal?[] { null, 5m, 6m }, values);
                Assert.Equal(1, start);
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
                // 100 values fall short of a year, so reading throws a plain Exception whose
                // message names the minimum.
                var error = Assert.Throws<Exception>(() => TimeSeriesReader.ReadFile(file));
                Assert.Contains("at least 8760", error.Message);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void PvImportTotalEnergyCountsTheStepLength()
        {
            // A year of 15-minute steps at 2 kW is 35040 x 2 kW x 0.25 h = 17,520 kWh.
            var step = new PvDataStepViewModel(PvWizardViewModel.PvWizardType.PvSyst)
            {
                PvPower = new SimpleTimeSeries(Enumerable.Repeat(2m, 35040).ToList(), 15, "PV Power", "{0} Power Output/Pv", "kW")
            };
            // Both sides are formatted with N0 under the same culture, so the group separators
            // match.
            Assert.Equal(17520m.ToString("N0"), step.PvTotalEnergy);
        }
    }
}
