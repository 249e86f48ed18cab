using System;
using System.Net.Http;

namespace BriveVik.Services.Web
{
    /// <summary>
    /// Raised when an HTTP answer of the service helpers has no success status.
    /// </summary>
    public class HttpClientResponseException : Exception
    {
        public HttpClientResponseException(HttpResponseMessage message) : this(message, null)
        {
        }

        /// <summary>
        /// The message reads "status: reason" and the request URI on a new line, for example
        /// "404: Not Found". message must not be null.
        /// </summary>
        public HttpClientResponseException(HttpResponseMessage message, Exception innerException)
            : base(string.Format("{0}: {1}\r\n{2}", (int)message.StatusCode, message.ReasonPhrase, message.RequestMessage?.RequestUri), innerException)
        {
            this.ResponseMessage = message;
        }

        public HttpResponseMessage ResponseMessage { get; internal set; }

        /// <summary>
        /// The message followed, on a new line, by the text of the response body, where the
        /// service put its error description.
        /// </summary>
        public string GetWithErrorInBody()
        {
            string body = ResponseMessage?.Content?.ReadAsStringAsync().GetAwaiter().GetResult();
            if (string.IsNullOrWhiteSpace(body))
                return Message;
            return Message + "\r\n" + body;
        }
    }
}
