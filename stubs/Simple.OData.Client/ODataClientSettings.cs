// Stand-in for Simple.OData.Client's ODataClientSettings: the service address, credentials and a hook on the
// HTTP handler the client creates.
using System;
using System.Net;
using System.Net.Http;

namespace Simple.OData.Client
{
    public class ODataClientSettings
    {
        public ODataClientSettings()
        {
        }

        public ODataClientSettings(Uri baseUri, ICredentials credentials = null)
        {
            BaseUri = baseUri;
            Credentials = credentials;
        }

        public Uri BaseUri { get; set; }

        public ICredentials Credentials { get; set; }

        /// <summary>Called with each HTTP handler before the client uses it.</summary>
        public Action<HttpClientHandler> OnApplyClientHandler { get; set; }
    }
}
