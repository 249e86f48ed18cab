/*
 * Wraps HttpClient.SendAsync with tracing and proxy-authentication retry. ProxyGetAsnyc builds a
 * GET request and hands it to ProxySendAsync. ProxySendAsync runs the optional request and
 * response hooks and logs each request with its status and elapsed milliseconds. On a 407 from the
 * proxy it raises Proxy.FireProxyAuthenticationRequired, and unless a handler clears Cancel, the
 * request is cloned and sent again. GetDisplayUrl resolves relative URIs against BaseAddress for
 * the log lines.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using BriveVik.Common.Strings;

namespace BriveVik.Common.Web
{
    public static class HttpClientExtensions
    {
        public static Task<HttpResponseMessage> ProxyGetAsnyc(this HttpClient client, string url, HttpCompletionOption httpCompletionOption = HttpCompletionOption.ResponseContentRead, CancellationToken cancellationToken = default(CancellationToken), HttpClientHelperOptions? options = null)
        {
            var request = new HttpRequestMessage(HttpMethod.Get, url);
            return ProxySendAsync(client, request, httpCompletionOption, cancellationToken, options);
        }

        /// <summary>
        /// A wrapper around a simple SendAsync, with support for Proxy authentication and tracing
        /// </summary>
        public static async Task<HttpResponseMessage> ProxySendAsync(this HttpClient client, HttpRequestMessage request, HttpCompletionOption httpCompletionOption = HttpCompletionOption.ResponseContentRead, CancellationToken cancellationToken = default(CancellationToken), HttpClientHelperOptions? options = null)
        {
            options?.RequestMessageHandler?.Invoke(client, request);
            // The loop repeats only after a 407 whose handler cleared Cancel. Each new 407 raises
            // the event again.
            while (true)
            {
                try
                {
                    // Environment.TickCount is in milliseconds. The difference gives the elapsed
                    // time shown in the trace.
                    var tick = Environment.TickCount;

                    Trace.TraceInformation($"{request.Method} {client.GetDisplayUrl(request.RequestUri!)}");
                    var response = await client.SendAsync(request, httpCompletionOption, cancellationToken).ConfigureAwait(false);
                    Trace.TraceInformation($"{request.Method} {client.GetDisplayUrl(request.RequestUri!)}: StatusCode: {response.StatusCode} ({Environment.TickCount - tick} ms)");
                    options?.ResponseMessageHandler?.Invoke(client, response);

                    return response;
                }
                catch (HttpRequestException httpEx)
                {
                    // A status is found only when the base exception is a WebException carrying an
                    // HttpWebResponse. Every other request failure is rethrown unchanged.
                    if (httpEx.GetBaseException() is WebException {Response: HttpWebResponse errorResponse})
                    {
                        if (errorResponse.StatusCode == HttpStatusCode.ProxyAuthenticationRequired)
                        {
                            Trace.TraceInformation($"{request.Method} {client.GetDisplayUrl(request.RequestUri!)}: ProxyAuthentication");
                            // Cancel starts true, so with no handler, or one that leaves it set,
                            // the original exception is rethrown.
                            var args = new ProxyAuthenticationRequiredEventArgs
                            {
                                Cancel = true,
                                TargetUrl = request.RequestUri!.ToString()
                            };
                            Proxy.FireProxyAuthenticationRequired(client, args);
                            if (args.Cancel)
                                throw;

                            // HttpClient will not send the same HttpRequestMessage twice, so the
                            // retry uses a copy.
                            request = CloneRequest(request);
                            continue;
                        }
                    }

                    throw;
                }
            }
        }

        public static string GetDisplayUrl(this HttpClient client, Uri uri)
        {
            var baseAddress = client.BaseAddress;
            if (uri.IsAbsoluteUri)
                return uri.ToString();
            return new Uri(baseAddress!, uri).ToString();
        }

        /// <summary>
        /// Copies the method, URI, version and headers, the headers without validation. The Content
        /// object itself is shared with the original request rather than copied.
        /// </summary>
        private static HttpRequestMessage CloneRequest(HttpRequestMessage request)
        {
            var clone = new HttpRequestMessage(request.Method, request.RequestUri)
            {
                Content = request.Content,
                Version = request.Version
            };
            foreach (var header in request.Headers)
                clone.Headers.TryAddWithoutValidation(header.Key, header.Value);
            return clone;
        }
    }
}
