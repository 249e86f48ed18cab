// Stand-in for Microsoft.Graph (SDK v4): the exception a failed request throws, with its HTTP status.
using System;
using System.Net;
using System.Net.Http.Headers;

namespace Microsoft.Graph
{
    /// <summary>
    /// Unlike the SDK class, there is no IsMatch helper and no raw response body; callers read
    /// Error.Code and StatusCode.
    /// </summary>
    public class ServiceException : Exception
    {
        public ServiceException(Error error, Exception innerException = null)
            : this(error, null, default(HttpStatusCode), innerException)
        {
        }

        public ServiceException(Error error, HttpResponseHeaders responseHeaders, HttpStatusCode statusCode, Exception innerException = null)
            : base(error?.ToString(), innerException)
        {
            Error = error;
            ResponseHeaders = responseHeaders;
            StatusCode = statusCode;
        }

        public Error Error { get; }
        public HttpResponseHeaders ResponseHeaders { get; }
        public HttpStatusCode StatusCode { get; }
    }
}
