// Stand-in for the vendor's user validation that BelviNia.Services.ValidationService calls (validate_user?email):
// holds no users, so every email is answered as unknown (404).
namespace WebServices
{
    internal sealed class ValidationService
    {
        public void Register(WebServicesHost host) =>
            host.Map("GET", "/validate_user", (c, m) => WebServicesHost.Reply(c, 404, "text/plain", "unknown user"));
    }
}
