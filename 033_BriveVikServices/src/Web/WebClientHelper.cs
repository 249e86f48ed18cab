using System;
using System.Threading.Tasks;

namespace BriveVik.Services.Web
{
    /// <summary>
    /// One-call posts for clients that expect no answer body.
    /// </summary>
    public static class WebClientHelper
    {
        /// <summary>
        /// Posts the model to the absolute url; a failure status throws
        /// <see cref="HttpClientResponseException"/>.
        /// </summary>
        public static async Task PostAsync<T>(string url, T model)
            where T : class
        {
            if (string.IsNullOrEmpty(url))
                throw new ArgumentNullException(nameof(url));

            var client = new HttpClientHelper();
            using (client.HttpClient)
            {
                await client.PostAsync<T, string>(url, model, null, null).ConfigureAwait(false);
            }
        }
    }
}
