using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using BelviNia.Model;

namespace BelviNia.Services
{
    public class ValidationService : Service
    {
        private static string Url => VendorAddress + "/validate_user";

        /// <summary>
        /// The result of the most recent request to the service.
        /// </summary>
        public HttpResponseMessage Response { get; private set; }

        /// <summary>
        /// This function will return true if the "email" exists in the server.
        /// </summary>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <returns></returns>
       
        public async Task<bool> VerifyUser(string username, string password)
        {
            // The email is escaped into the query string, and a null username becomes an empty
            // value.
            var request = new HttpRequestMessage(HttpMethod.Get, Url + "?email=" + Uri.EscapeDataString(username ?? string.Empty));
            Response = await _client.SendAsync(request);
            // Only 200 counts as success, so other 2xx codes return false. Response is kept so
            // callers can inspect the full reply.
            return Response.StatusCode == HttpStatusCode.OK;
        }

       
    }
}
