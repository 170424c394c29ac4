// Stand-in for the vendor's web licence delivery that BelviNia.Services.WebLicenseService calls
// (licenses/deliver_license.text): always refuses (403) and delivers no licence.
namespace WebServices
{
    internal sealed class WebLicenseService
    {
        public void Register(WebServicesHost host) =>
            host.Map("GET", "/licenses/deliver_license.text", (c, m) => WebServicesHost.Reply(c, 403, "text/plain", "no licence is delivered here"));
    }
}
