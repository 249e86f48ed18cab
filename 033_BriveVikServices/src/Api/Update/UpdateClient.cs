/*
 * Asks a server for available updates: the constructor builds one HTTP helper bound to the base
 * address, and each check posts the request to the update route and returns the parsed result.
 */
namespace BriveVik.Services.Api.Update
{
    using System;
    using System.Threading.Tasks;
    using BriveVik.Services.Properties;
    using BriveVik.Services.Web;

    public class UpdateClient
    {
        private HttpClientHelper Client;

        public UpdateClient()
            : this(Settings.Default.ServerUrl)
        {
        }

        public UpdateClient(string baseUrl)
        {
            if (string.IsNullOrEmpty(baseUrl))
            {
                throw new ArgumentNullException();
            }

            BaseUrl = baseUrl;
            // The helper is built once per client and reused by every check; the route passed
            // later is resolved against this base address.
            Client = new HttpClientHelper();
            // new Uri throws on a malformed URL, so a bad setting fails here rather than at the
            // first check.
            Client.BaseAddress = new Uri(BaseUrl);
        }

        private string BaseUrl { get; set; }

        public Task<UpdateResult> CheckUpdatesAsync(UpdateRequest model)
        {
            if (model == null)
            {
                throw new ArgumentNullException();
            }

            return Client.PostAsync<UpdateRequest, UpdateResult>(Resources.UpdateRoute, model, null, null);
        }
    }
}
