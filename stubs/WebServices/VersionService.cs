// Stand-in for the vendor's version check that BelviNia.Services.VersionService calls (latest_pro_version.text,
// grid/latest_version.text): answers a version below any release, so no update is ever offered.
namespace WebServices
{
    internal sealed class VersionService
    {
        private const string NoUpdate = "0.0";

        public void Register(WebServicesHost host)
        {
            host.Map("GET", "/latest_pro_version.text", (c, m) => WebServicesHost.Reply(c, 200, "text/plain", NoUpdate));
            host.Map("GET", "/grid/latest_version.text", (c, m) => WebServicesHost.Reply(c, 200, "text/plain", NoUpdate));
        }
    }
}
