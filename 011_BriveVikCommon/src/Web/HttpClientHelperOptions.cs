using System;
using System.Net.Http;

namespace BriveVik.Common.Web
{
    /// <summary>
    /// Optionen für die Aufrufe von <see cref="HttpClientHelper"/>.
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
        /// Bei <c>false</c> wird für die Antwort 404 der Default-Wert geliefert statt eine Ausnahme auszulösen.
        /// </summary>
        public bool ThrowOn404 { get; set; }

        /// <summary>
        /// These hooks are carried on the options for HttpClientExtensions.ProxySendAsync to use.
        /// </summary>
        public Action<HttpClient, HttpRequestMessage> RequestMessageHandler { get; set; }

        public Action<HttpClient, HttpResponseMessage> ResponseMessageHandler { get; set; }
    }
}
