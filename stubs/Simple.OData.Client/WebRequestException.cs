// Stand-in for Simple.OData.Client's WebRequestException: a request the service answered with an error status.
using System;
using System.Net;

namespace Simple.OData.Client
{
    public class WebRequestException : Exception
    {
        public WebRequestException(string message, HttpStatusCode code, string response)
            : base(message)
        {
            Code = code;
            Response = response;
        }

        public HttpStatusCode Code { get; }

        public string Response { get; }
    }
}
