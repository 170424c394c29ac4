using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using BelviNia.Model.Resources;
using BelviNia.Model.TimeSeries;
using BelviNia.Services;
using WebServices;
using Xunit;

namespace Tests
{
    /// <summary>Starts the web service stand-ins on 127.0.0.1 and points the model's service addresses at them.</summary>
    public sealed class WebServicesFixture : IDisposable
    {
        /// <summary>
        /// A new GUID in the folder name keeps two fixture instances or leftover folders from
        /// earlier runs from sharing one upload folder.
        /// </summary>
        private readonly string _uploads = Path.Combine(Path.GetTempPath(), "uploads-" + Guid.NewGuid().ToString("N"));

        public WebServicesFixture()
        {
            // The host serves the default data folder and writes uploads into the temporary folder
            // made above.
            Host = new WebServicesHost(WebServicesHost.DefaultDataFolder, _uploads);
        }

        /// <summary>Points the services at the stand-ins; other tests point them elsewhere, so each test calls it.</summary>
        public void PointServices()
        {
            Service.VendorAddress = Host.Address;
            FridgeService.BaseAddress = Host.Address;
            GeocodingService.BaseAddress = Host.Address;
            TimeZoneService.BaseAddress = Host.Address;
            HelioScopeService.BaseAddress = Host.Address;
            // Upload storage has its own address on the host, separate from the one shared by the
            // other services.
            UploadService.StorageAddress = Host.BlobStorageAddress;
        }

        public WebServicesHost Host { get; }

        public void Dispose()
        {
            Host.Dispose();
            // Deletion is recursive because the host may have left uploaded files inside the
            // folder.
            if (Directory.Exists(_uploads)) Directory.Delete(_uploads, true);
        }
    }

    /// <summary>
    /// Every class in this collection sets the same static service addresses, and xUnit does not
    /// run a collection's tests in parallel, so no test can repoint a client while another one
    /// runs.
    /// </summary>
    [Collection("Shared settings")]
    public class WebServicesTests : IClassFixture<WebServicesFixture>
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so the addresses are restored before every
        /// test even when another class changed them.
        /// </summary>
        public WebServicesTests(WebServicesFixture fixture) { fixture.PointServices(); }

        [Fact]
        public async Task MonthlySolarDataForAPoint()
        {
            var result = await new FridgeService().DownloadSolarData(new Locale(-105.27m, 40.01m));

            Assert.Equal(12, result.MonthlyAverageGlobalHorizontalRadiation.Count);
            // The index is zero-based, so 5 is the sixth month's value.
            Assert.Equal(7.05m, result.MonthlyAverageGlobalHorizontalRadiation[5]);
            Assert.Contains("National Renewable Energy Laboratory", result.Status);
            Assert.Contains("Cell Midpoint: Latitude = 40.05 north, Longitude = -105.25 west", result.Status);
        }

        [Fact]
        public async Task PointOutsideTheSolarDataSetHasNoData()
        {
            var result = await new FridgeService().DownloadSolarData(new Locale(-40m, 10m));

            Assert.Empty(result.MonthlyAverageGlobalHorizontalRadiation);
            Assert.Equal("Data Error: No data found.", result.Status);
        }

        [Fact]
        public async Task HelioScopeHourlyDataImportedAsATimeSeries()
        {
            var service = new HelioScopeService();
            await service.Login("demo@example.com", "demo-password");
            var project = (await service.Projects()).Single(p => p.Name == "Boulder rooftop");
            var simulation = Assert.Single(await service.Simulations(project)); // the queued one is left out

            var data = await service.Hourly(simulation);
            // With 60-minute steps, a year of hourly values is 365 × 24 = 8760 steps, and step 12
            // starts 12 × 60 minutes after midnight on 1 January, which is noon.
            var series = new SimpleTimeSeries(data, 60, "PV Power", "{0} Power Output/Pv", "kW", 2007);
            var design = await service.Design(simulation.DesignId);

            Assert.Equal(8760, series.TimeSteps.Count);
            Assert.Equal(new DateTime(2007, 1, 1, 12, 0, 0), series.TimeSteps[12].Time);
            Assert.Equal(2.916m, series.TimeSteps[12].Value);
            Assert.Equal(10m, design.Nameplate);
        }

        [Fact]
        public async Task HelioScopeRefusesAWrongPassword()
        {
            // A refused login comes back as an HttpRequestException, and its message carries the
            // 401 status.
            var error = await Assert.ThrowsAsync<HttpRequestException>(() => new HelioScopeService().Login("demo@example.com", "wrong"));
            Assert.Contains("401", error.Message);
        }

        [Fact]
        public async Task TimeZoneOfAPoint()
        {
            var locale = new Locale(-105.27m, 40.01m);
            locale.TimeZoneId = await new TimeZoneService().GetTimeZoneIdForLocation(locale);

            Assert.Equal("America/Denver", locale.TimeZoneId);
            // The numeric offset is worked out from the returned id: standard time in
            // America/Denver is seven hours behind UTC.
            Assert.Equal(-7m, locale.TimeZone);
        }

        [Fact]
        public async Task TimeZoneOfAnUnheldPointComesFromTheLongitude()
        {
            // Longitude -40 divided by 15 degrees per hour gives -2.67, and the expected zone is
            // the whole hour -3. Etc names invert the sign, so UTC−3 is written Etc/GMT+3.
            Assert.Equal("Etc/GMT+3", await new TimeZoneService().GetTimeZoneIdForLocation(new Locale(-40m, 10m)));
        }

        [Fact]
        public async Task PlaceTheGeocoderDoesNotHold()
        {
            var locale = await new GeocodingService().GetAddressLocation("Atlantis, Lost Continent");

            // An address the geocoder does not know gives a locale at 0, 0 rather than an
            // exception, and a reverse lookup for an unknown point gives an empty string.
            Assert.Equal(0, locale.Latitude.GetInDegrees());
            Assert.Equal(0, locale.Longitude.GetInDegrees());
            Assert.Equal(string.Empty, await new GeocodingService().GetLocationName(new Locale(-40m, 10m)));
        }

        [Fact]
        public async Task WebLicenceIsRefused()
        {
            var service = new WebLicenseService();

            // A refusal makes the call return null and leaves the 403 status in ErrorMessage, not
            // a thrown exception.
            Assert.Null(await service.GetWebLicenseAsync("host", "oldhost", "demo@example.com"));
            Assert.Contains("403", service.ErrorMessage);
        }
    }
}
