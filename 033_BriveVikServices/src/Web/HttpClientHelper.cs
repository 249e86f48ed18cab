/*
 * Wraps one HttpClient, built once in the constructor with the default proxy, decompression and
 * the serializer's Accept headers. The typed PostAsync serializes the model to a UTF-8 string, and
 * both typed calls send through ProxySendAsync and hand the response to ReadResultAsync, which
 * turns it into a result or an HttpClientResponseException. The untyped GetAsync and
 * PostStringAsync return the response whatever its status. The serializer must be assigned before
 * the client is built, because building the client reads it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace BriveVik.Services.Web
{
    /// <summary>
    /// Exchanges serialized data over a <see cref="System.Net.Http.HttpClient"/>; failures come as
    /// <see cref="HttpClientResponseException"/>, a 407 goes through <see cref="Proxy"/>.
    /// </summary>
    public class HttpClientHelper
    {
        private readonly HttpClient _HttpClient;
        private readonly IHttpClientHelperSerializer _Serializer;

        /// <summary>
        /// Each shorter constructor passes null on to the four-argument one, where null means the
        /// default behaviour.
        /// </summary>
        public HttpClientHelper() : this((Action<HttpClient>)null)
        {
        }

        public HttpClientHelper(Action<HttpClient> clientInitializer) : this(clientInitializer, (Action<HttpClientHandler>)null)
        {
        }

        public HttpClientHelper(Action<HttpClient> clientInitializer, Action<HttpClientHandler> clientHandlerInitializer) : this(clientInitializer, clientHandlerInitializer, (IHttpClientHelperSerializer)null)
        {
        }

        public HttpClientHelper(Action<HttpClient> clientInitializer, Action<HttpClientHandler> clientHandlerInitializer, IHttpClientHelperSerializer serializer)
        {
            // Without a serializer the helper speaks XML.
            _Serializer = serializer ?? new HttpClientHelperXmlSerializer();
            // Must follow the serializer assignment: CreateHttpClient calls
            // _Serializer.InitializeHeaders and would hit a null serializer otherwise.
            _HttpClient = CreateHttpClient(clientInitializer, clientHandlerInitializer);
        }

        public IHttpClientHelperSerializer Serializer
        {
            get { return _Serializer; }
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
            // HttpClient accepts a new base address only before its first request has been sent.
            set { _HttpClient.BaseAddress = value; }
        }

        private HttpClient CreateHttpClient(Action<HttpClient> clientInitializer, Action<HttpClientHandler> clientHandlerInitializer)
        {
            // Responses compressed with gzip or deflate arrive already decoded, so ReadResultAsync
            // reads plain text.
            var handler = new HttpClientHandler
            {
                Proxy = Proxy.GetDefaultProxy(),
                UseProxy = true,
                AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate,
            };
            // Handler settings can no longer change once the client uses the handler.
            clientHandlerInitializer?.Invoke(handler);

            // True means disposing the client also disposes the handler.
            var client = new HttpClient(handler, true);
            // Every request asks for UTF-8 answers, in addition to the serializer's Accept types.
            client.DefaultRequestHeaders.AcceptCharset.Add(new StringWithQualityHeaderValue("utf-8"));
            _Serializer.InitializeHeaders(client.DefaultRequestHeaders);

            // Runs last, so it can override the default headers.
            clientInitializer?.Invoke(client);

            return client;
        }

        public Task<HttpResponseMessage> PostStringAsync(string url, string body, string mediaType, CancellationToken cancelToken, HttpClientHelperOptions options = null)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, url);
            // With the XML serializer the request carries the content type "application/xml;
            // charset=utf-8".
            request.Content = new StringContent(body, Encoding.UTF8, mediaType);

            // Only POST requests are traced here; GET requests are not.
            Trace.TraceInformation("POST " + GetDisplayUrl(request.RequestUri));

            // ResponseContentRead buffers the whole body before the task completes, so
            // ReadResultAsync can read it at once.
            return _HttpClient.ProxySendAsync(request, HttpCompletionOption.ResponseContentRead, cancelToken, options);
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
            // A null model is rejected before anything is serialized or sent.
            if (model == null)
                throw new ArgumentNullException(nameof(model));

            string requestBody;
            // XmlSerializer writes the writer's Encoding into the XML declaration; a plain
            // StringWriter would declare UTF-16 while the content is sent as UTF-8.
            using (var writer = new Utf8StringWriter())
            {
                _Serializer.Serialize(writer, typeof(T), model);
                requestBody = writer.ToString();
            }

            HttpResponseMessage response = await PostStringAsync(url, requestBody, _Serializer.MediaType, cancelToken, options).ConfigureAwait(false);

            return await ReadResultAsync(response, defaultValue, options).ConfigureAwait(false);
        }

        public Task<HttpResponseMessage> GetAsync(string url, CancellationToken cancelToken, HttpClientHelperOptions options = null)
        {
            return GetAsync(url, HttpCompletionOption.ResponseContentRead, cancelToken, options);
        }

        /// <summary>
        /// Returns the response without checking its status; with ResponseHeadersRead the caller
        /// can stream the body.
        /// </summary>
        public Task<HttpResponseMessage> GetAsync(string url, HttpCompletionOption httpCompletionOption, CancellationToken cancelToken, HttpClientHelperOptions options = null)
        {
            var request = new HttpRequestMessage(HttpMethod.Get, url);
            return _HttpClient.ProxySendAsync(request, httpCompletionOption, cancelToken, options);
        }

        public Task<TResult> GetAsync<TResult>(string url, TResult defaultValue = null, HttpClientHelperOptions options = null)
            where TResult : class
        {
            return this.GetAsync<TResult>(url, defaultValue, default(CancellationToken), options);
        }

        public async Task<TResult> GetAsync<TResult>(string url, TResult defaultValue, CancellationToken cancelToken, HttpClientHelperOptions options = null)
            where TResult : class
        {
            HttpResponseMessage response = await GetAsync(url, cancelToken, options).ConfigureAwait(false);

            return await ReadResultAsync(response, defaultValue, options).ConfigureAwait(false);
        }

        /// <summary>
        /// A 404 gives defaultValue only when options say so; any other failure status throws. An
        /// empty body gives defaultValue, a string result gets the raw body.
        /// </summary>
        private async Task<TResult> ReadResultAsync<TResult>(HttpResponseMessage response, TResult defaultValue, HttpClientHelperOptions options)
            where TResult : class
        {
            // With no options ThrowOn404 counts as true, so a 404 throws like any other failure
            // status.
            if (response.StatusCode == HttpStatusCode.NotFound && !(options?.ThrowOn404 ?? true))
                return defaultValue;

            // The exception keeps the response, so GetWithErrorInBody can still read the service's
            // error text.
            if (!response.IsSuccessStatusCode)
                throw new HttpClientResponseException(response);

            string responseBody = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

            // An empty body, for example from a 204 answer, yields defaultValue without calling
            // the serializer.
            if (string.IsNullOrEmpty(responseBody))
                return defaultValue;

            // A string result gets the body unparsed, even when it is XML.
            if (typeof(TResult) == typeof(string))
                return (TResult)(object)responseBody;

            using (var reader = new StringReader(responseBody))
            {
                var result = (TResult)_Serializer.Deserialize(reader, typeof(TResult));
                // A null from the serializer also becomes defaultValue.
                return result ?? defaultValue;
            }
        }

        private string GetDisplayUrl(Uri uri)
        {
            return _HttpClient.GetDisplayUrl(uri);
        }

        /// <summary>
        /// Reports UTF-8 so the XML declaration matches the encoding used by PostStringAsync.
        /// </summary>
        private sealed class Utf8StringWriter : StringWriter
        {
            public override Encoding Encoding
            {
                get { return Encoding.UTF8; }
            }
        }
    }
}
