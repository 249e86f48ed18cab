using System;
using System.Net;
using System.Net.Http;
using System.Reflection;

namespace BriveVik.Common.Web
{
    /// <summary>
    /// Web clients set up the program's way: the default proxy with the user's credentials,
    /// compressed responses and the program's user agent.
    /// </summary>
    public static class RequestHelper
    {
        private static readonly Lazy<string> s_UserAgent = new Lazy<string>(() =>
        {
            var asm = Assembly.GetEntryAssembly() ?? typeof(RequestHelper).Assembly;
            var name = asm.GetName();
            return string.Format("{0}/{1}", name.Name, name.Version);
        });

        /// <summary>
        /// The handler for CreateDefaultHttpClient; callers may change it before creating the
        /// client.
        /// </summary>
        public static HttpClientHandler InitializeDefaultHttpClient()
        {
            return new HttpClientHandler
            {
                Proxy = Proxy.GetDefaultProxy(),
                UseProxy = true,
                UseDefaultCredentials = true,
                AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate,
            };
        }

        /// <summary>
        /// A client over the given handler (which it then owns), or over a new default handler.
        /// </summary>
        public static HttpClient CreateDefaultHttpClient(HttpClientHandler handler = null)
        {
            var client = new HttpClient(handler ?? InitializeDefaultHttpClient(), true);
            client.DefaultRequestHeaders.UserAgent.TryParseAdd(s_UserAgent.Value);
            return client;
        }

        public static WebClient CreateDefaultWebClient()
        {
            var client = new WebClient
            {
                Proxy = Proxy.GetDefaultProxy(),
                UseDefaultCredentials = true,
                Encoding = System.Text.Encoding.UTF8,
            };
            client.Headers[HttpRequestHeader.UserAgent] = s_UserAgent.Value;
            return client;
        }
    }
}
