/*
 * Carries the non-success HttpResponseMessage that HttpClientHelper received, so callers can
 * inspect its status, headers and content.
 */
using System;
using System.Net.Http;

namespace BriveVik.Common.Web
{
    /// <summary>
    /// Wird ausgelöst, wenn eine HTTP-Antwort keinen Erfolgsstatus hat.
    /// </summary>
    public class HttpClientResponseException : Exception
    {
        public HttpClientResponseException(HttpResponseMessage message) : this(message, null)
        {
        }

        /// <summary>
        /// The message is the numeric status, the reason phrase and, on a second line, the request
        /// URI, e.g. "404: Not Found" followed by the URI; without a request message that line
        /// stays empty.
        /// </summary>
        public HttpClientResponseException(HttpResponseMessage message, Exception innerException)
            : base(string.Format("{0}: {1}\r\n{2}", (int)message.StatusCode, message.ReasonPhrase, message.RequestMessage?.RequestUri), innerException)
        {
            this.ResponseMessage = message;
        }

        public HttpResponseMessage ResponseMessage { get; internal set; }
    }
}
