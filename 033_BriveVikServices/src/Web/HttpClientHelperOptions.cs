using System;
using System.Net.Http;

namespace BriveVik.Services.Web
{
    /// <summary>
    /// Options for the calls of <see cref="HttpClientHelper"/>.
    /// </summary>
    public class HttpClientHelperOptions
    {
        /// <summary>
        /// 404 throws by default, and it also throws when no options are passed at all.
        /// </summary>
        public HttpClientHelperOptions()
        {
            this.ThrowOn404 = true;
        }

        /// <summary>
        /// With <c>false</c> a 404 answer yields the default value instead of an exception.
        /// </summary>
        public bool ThrowOn404 { get; set; }

        /// <summary>
        /// Hooks run by HttpClientExtensions.ProxySendAsync before sending and after receiving.
        /// </summary>
        public Action<HttpClient, HttpRequestMessage> RequestMessageHandler { get; set; }

        public Action<HttpClient, HttpResponseMessage> ResponseMessageHandler { get; set; }
    }
}
