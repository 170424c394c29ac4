// Stand-in for the vendor's ad service that BelviNia.Services.AdService calls: api/v1/ads answers no ad (an empty
// page), api/v1/user_partner_opt_in takes the request and answers nothing, api/v1/redirects sends the browser on to
// the link it was given.
using System;

namespace WebServices
{
    internal sealed class AdService
    {
        public void Register(WebServicesHost host)
        {
            host.Map("GET", "/api/v1/ads", (c, m) => WebServicesHost.Reply(c, 200, "text/html; charset=utf-8", string.Empty));
            host.Map("POST", "/api/v1/user_partner_opt_in", (c, m) => WebServicesHost.Reply(c, 204, "text/plain", string.Empty));
            host.Map("GET", "/api/v1/redirects", (c, m) =>
            {
                if (!Uri.TryCreate(c.Request.QueryString["url"], UriKind.Absolute, out var target))
                {
                    WebServicesHost.Reply(c, 400, "text/plain", "url is needed");
                    return;
                }

                c.Response.RedirectLocation = target.AbsoluteUri;
                WebServicesHost.Reply(c, 302, "text/plain", string.Empty);
            });
        }
    }
}
