/*
 * Wraps one HttpClient, built once per instance, to post and get model objects and strings through
 * a pluggable serializer that defaults to XML. The constructor chain ends in the four-argument
 * constructor, which sets the serializer before building the client because the client's default
 * headers come from it. Every request goes through HttpClientExtensions.ProxySendAsync with the
 * caller's options, except GetStreamAsync. The typed PostAsync and GetAsync share one response
 * path: 404 handling, a status check, tracing of the body, then conversion to TResult with
 * defaultValue as the fallback.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace BriveVik.Common.Web
{
    /// <summary>
    /// Vereinfacht den Austausch serialisierter Daten über einen <see cref="System.Net.Http.HttpClient"/>.
    /// </summary>
    public class HttpClientHelper
    {
        /// <summary>
        /// Created in the constructor and kept for the life of the helper; BaseAddress and
        /// DefaultRequestHeaders read and write this client directly.
        /// </summary>
        private HttpClient _HttpClient;
        private IHttpClientHelperSerializer _Serializer;

        /// <summary>
        /// Runs before the first instance is built or static member is used, so the protocol
        /// setting is in place before any request.
        /// </summary>
        static HttpClientHelper()
        {
            InitServicePointManager();
        }

        public HttpClientHelper() : this((Action<HttpClient>)null)
        {
        }

        public IHttpClientHelperSerializer Serializer
        {
            get { return _Serializer; }
        }

        public HttpClientHelper(Action<HttpClient> clientInitializer) : this(clientInitializer, (Action<HttpClientHandler>)null)
        {
        }

        public HttpClientHelper(Action<HttpClient> clientInitializer, Action<HttpClientHandler> clientHandlerInitialzer) : this(clientInitializer, clientHandlerInitialzer, (IHttpClientHelperSerializer)null)
        {
        }

        public HttpClientHelper(Action<HttpClient> clientInitializer, Action<HttpClientHandler> clientHandlerInitialzer, IHttpClientHelperSerializer serializer)
        {
            // A null serializer means XML; every shorter constructor passes null here.
            if (serializer == null)
                serializer = new HttpClientHelperXmlSerializer();

            // The serializer must be set before CreateHttpClient, which asks it for the Accept
            // headers.
            this._Serializer = serializer;
            this._HttpClient = CreateHttpClient(clientInitializer, clientHandlerInitialzer);
        }

        private HttpClient CreateHttpClient(Action<HttpClient> clientInitializer, Action<HttpClientHandler> clientHandlerInitialzer)
        {
            // Changes from the handler initializer are applied before the client is created around
            // the handler.
            HttpClientHandler handler = RequestHelper.InitializeDefaultHttpClient();
            if (clientHandlerInitialzer != null)
                clientHandlerInitialzer(handler);

            HttpClient client = RequestHelper.CreateDefaultHttpClient(handler);
            // Headers are added in this order: UTF-8 charset, then the serializer's Accept types,
            // then clientInitializer last, so the caller can change or remove what was added
            // before.
            client.DefaultRequestHeaders.AcceptCharset.Add(new StringWithQualityHeaderValue("utf-8"));
            _Serializer.InitializeHeaders(client.DefaultRequestHeaders);

            if (clientInitializer != null)
                clientInitializer(client);

            return client;
        }

        /// <summary>
        /// Aktiviert auf älteren Windows-Versionen die aktuellen TLS-Protokolle.
        /// </summary>
        internal static void InitServicePointManager()
        {
            // Any exception here is dropped, so the static constructor cannot fail and leave the
            // type unusable.
            try
            {
                // Only Windows NT-family systems with a version below 6.2 are changed; the |=
                // keeps protocols that are already enabled.
                if (Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version < new Version(6, 2))
                {
                    ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                }
            }
            catch
            {
            }
        }

        public HttpClient HttpClient
        {
            get { return _HttpClient; }
        }

        public HttpRequestHeaders DefaultRequestHeaders
        {
            get { return _HttpClient.DefaultRequestHeaders; }
        }

        public Uri BaseAddress
        {
            get { return _HttpClient.BaseAddress; }
            set { _HttpClient.BaseAddress = value; }
        }

        /// <summary>
        /// Passes no cancellation token; the body goes out with the serializer's media type,
        /// application/xml for the default serializer.
        /// </summary>
        public Task<HttpResponseMessage> PostXmlAsync(string url, string xmlBody, HttpClientHelperOptions options = null)
        {
            return PostXmlAsync(url, xmlBody, default(CancellationToken), options);
        }

        public Task<HttpResponseMessage> PostXmlAsync(string url, string xmlBody, CancellationToken cancelToken, HttpClientHelperOptions options = null)
        {
            return PostStringAsync(url, xmlBody, _Serializer.MediaType, cancelToken, options);
        }

        public Task<HttpResponseMessage> PostStringAsync(string url, string body, string mediaType, CancellationToken cancelToken, HttpClientHelperOptions options = null)
        {
            // The body is sent as UTF-8 text with the given media type and traced in full with the
            // display form of the URL before sending.
            var request = new HttpRequestMessage(HttpMethod.Post, url);
            request.Content = new StringContent(body, Encoding.UTF8, mediaType);

            Trace.TraceInformation("POST " + GetDisplayUrl(request.RequestUri) + ":" + Environment.NewLine + body);

            return HttpClientExtensions.ProxySendAsync(_HttpClient, request, HttpCompletionOption.ResponseContentRead, cancelToken, options);
        }

        public Task<TResult> PostAsync<T, TResult>(string url, T model, TResult defaultValue = null, HttpClientHelperOptions options = null)
            where T : class
            where TResult : class
        {
            return this.PostAsync<T, TResult>(url, model, defaultValue, default(CancellationToken), options);
        }

        public async Task<TResult> PostAsync<T, TResult>(string url, T model, TResult defaultValue, CancellationToken cancelToken, HttpClientHelperOptions options = null)
            where T : class
            where TResult : class
        {
            // Only the model is checked; the exception carries no parameter name.
            if (model == null)
                throw new ArgumentNullException();

            string requestBody;
            // Utf8StringWriter reports UTF-8, so an XML declaration written by XmlSerializer
            // states utf-8 rather than the UTF-16 of a plain StringWriter.
            using (var writer = new Utf8StringWriter())
            {
                _Serializer.Serialize(writer, typeof(T), model);
                requestBody = writer.ToString();
            }

            HttpResponseMessage response = await PostStringAsync(url, requestBody, _Serializer.MediaType, cancelToken, options).ConfigureAwait(false);

            // A 404 returns defaultValue only when options exist and ThrowOn404 is false; with
            // null options it falls through to the status check and throws
            // HttpClientResponseException like any other non-success status.
            if (response.StatusCode == HttpStatusCode.NotFound)
            {
                if (!(options?.ThrowOn404 ?? true))
                    return defaultValue;
            }
            if (!response.IsSuccessStatusCode)
                throw new HttpClientResponseException(response);

            string responseBody = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

            // Tracing happens after the status check, so failed responses are not logged here.
            Trace.TraceInformation("POST " + GetDisplayUrl(new Uri(url, UriKind.RelativeOrAbsolute)) + " Response:" + Environment.NewLine + responseBody);

            // An empty or missing body yields defaultValue without calling the serializer.
            if (string.IsNullOrEmpty(responseBody))
                return defaultValue;

            // For a string TResult the raw body is returned unparsed, e.g. a body of "OK" comes
            // back as "OK".
            if (typeof(TResult) == typeof(string))
                return (TResult)(object)responseBody;

            using (var reader = new StringReader(responseBody))
            {
                // A deserialized null also falls back to defaultValue.
                var result = (TResult)_Serializer.Deserialize(reader, typeof(TResult));
                if (result == null)
                    return defaultValue;
                return result;
            }
        }

        /// <summary>
        /// Completes only after the whole response content has been read.
        /// </summary>
        public Task<HttpResponseMessage> GetAsync(string url, CancellationToken cancelToken, HttpClientHelperOptions options = null)
        {
            return GetAsync(url, HttpCompletionOption.ResponseContentRead, cancelToken, options);
        }

        /// <summary>
        /// Goes straight to the HttpClient: no options, handlers or trace line.
        /// </summary>
        public Task<Stream> GetStreamAsync(string requestUri)
        {
            return _HttpClient.GetStreamAsync(requestUri);
        }

        /// <summary>
        /// The only overload that lets the caller choose the completion option, e.g.
        /// ResponseHeadersRead.
        /// </summary>
        public Task<HttpResponseMessage> GetAsync(string url, HttpCompletionOption httpCompletionOption, CancellationToken cancelToken, HttpClientHelperOptions options = null)
        {
            var request = new HttpRequestMessage(HttpMethod.Get, url);
            return HttpClientExtensions.ProxySendAsync(_HttpClient, request, httpCompletionOption, cancelToken, options);
        }

        public Task<TResult> GetAsync<TResult>(string url, TResult defaultValue, HttpClientHelperOptions options = null)
            where TResult : class
        {
            return this.GetAsync<TResult>(url, defaultValue, default(CancellationToken), options);
        }

        /// <summary>
        /// Same response path as PostAsync&lt;T, TResult&gt;: 404 rule, status check, trace,
        /// empty-body fallback, string shortcut, deserialization with defaultValue fallback.
        /// </summary>
        public async Task<TResult> GetAsync<TResult>(string url, TResult defaultValue, CancellationToken cancelToken, HttpClientHelperOptions options = null)
            where TResult : class
        {
            HttpResponseMessage response = await GetAsync(url, cancelToken, options).ConfigureAwait(false);

            if (response.StatusCode == HttpStatusCode.NotFound)
            {
                if (!(options?.ThrowOn404 ?? true))
                    return defaultValue;
            }
            if (!response.IsSuccessStatusCode)
                throw new HttpClientResponseException(response);

            string responseBody = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

            Trace.TraceInformation("GET " + GetDisplayUrl(new Uri(url, UriKind.RelativeOrAbsolute)) + " Response:" + Environment.NewLine + responseBody);

            if (string.IsNullOrEmpty(responseBody))
                return defaultValue;

            if (typeof(TResult) == typeof(string))
                return (TResult)(object)responseBody;

            using (var reader = new StringReader(responseBody))
            {
                var result = (TResult)_Serializer.Deserialize(reader, typeof(TResult));
                if (result == null)
                    return defaultValue;
                return result;
            }
        }

        /// <summary>
        /// Liefert die im Header "X-API-Version" angegebene Version oder 0.0.0.0.
        /// </summary>
        public static Version GetRequestApiVersion(HttpRequestMessage msg)
        {
            IEnumerable<string> values;
            // Only the first header value counts; e.g. "2.1" gives Version 2.1, while a missing,
            // empty or whitespace value, or a null message, gives 0.0.0.0.
            if (msg != null && msg.Headers.TryGetValues("X-API-Version", out values))
            {
                string version = values.FirstOrDefault();
                if (!string.IsNullOrWhiteSpace(version))
                    return new Version(version);
            }
            return new Version(0, 0, 0, 0);
        }

        /// <summary>
        /// Formatting of URLs for trace lines is left to HttpClientExtensions together with this
        /// helper's client.
        /// </summary>
        private string GetDisplayUrl(Uri uri)
        {
            return HttpClientExtensions.GetDisplayUrl(_HttpClient, uri);
        }
    }
}
