/*
 * Sends HTTP requests through HttpClient with trace logging, optional request and response hooks,
 * and proxy-authentication retry. When a send fails because the proxy requires authentication, it
 * raises Proxy's event with Cancel preset to true. If a handler clears Cancel, a cloned request is
 * sent again. GetDisplayUrl turns request URIs into absolute strings for the trace messages.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace BriveVik.Services.Web
{
    public static partial class HttpClientExtensions
    {
        public static Task<HttpResponseMessage> ProxyGetAsnyc(
            this HttpClient client,
            string url,
            HttpCompletionOption httpCompletionOption = HttpCompletionOption.ResponseContentRead,
            CancellationToken cancellationToken = default(CancellationToken),
            HttpClientHelperOptions options = null)
        {
            var request = new HttpRequestMessage(HttpMethod.Get, url);

            // Delegates to ProxySendAsync, so the GET gets the same hooks and proxy retry.
            return client.ProxySendAsync(request, httpCompletionOption, cancellationToken, options);
        }
        public static async Task<HttpResponseMessage> ProxySendAsync(
            this HttpClient client,
            HttpRequestMessage request,
            HttpCompletionOption httpCompletionOption = HttpCompletionOption.ResponseContentRead,
            CancellationToken cancellationToken = default(CancellationToken),
            HttpClientHelperOptions options = null)
        {
            // Runs once before the loop, so a retried clone is not passed through this hook again.
            options?.RequestMessageHandler?.Invoke(client, request);

            // Sends a copy of the request again each time a proxy-authentication handler clears Cancel;
            // otherwise returns or rethrows.
            while (true)
            {
                try
                {
                    // Start of a millisecond timing, reported in the trace line after the
                    // response.
                    var ticks = System.Environment.TickCount;

                    Trace.TraceInformation($"{request.Method} {client.GetDisplayUrl(request.RequestUri)}");

                    var response = await client.SendAsync(request, httpCompletionOption, cancellationToken).ConfigureAwait(false);

                    Trace.TraceInformation($"{request.Method} {client.GetDisplayUrl(request.RequestUri)}: StatusCode: {response.StatusCode} ({Environment.TickCount - ticks} ms)");

                    // Called only on a returned response; thrown failures skip it.
                    options?.ResponseMessageHandler?.Invoke(client, response);

                    return response;
                }
                catch (HttpRequestException httpRequestException)
                {
                    // Only a WebException base carrying an HttpWebResponse with status 407 leads
                    // to a retry; every other failure is rethrown.
                    if (httpRequestException.GetBaseException() is WebException webException && webException.Response is HttpWebResponse httpResponse)
                    {
                        if (httpResponse.StatusCode == HttpStatusCode.ProxyAuthenticationRequired)
                        {
                            Trace.TraceInformation($"{request.Method} {client.GetDisplayUrl(request.RequestUri)}: ProxyAuthentication");

                            // Cancel starts as true, so if no handler clears it the original
                            // exception is rethrown.
                            var eventArgs = new ProxyAuthenticationRequiredEventArgs
                            {
                                Cancel = true,
                                TargetUrl = request.RequestUri.ToString(),
                            };

                            Proxy.FireProxyAuthenticationRequired(client, eventArgs);

                            if (!eventArgs.Cancel)
                            {
                                // HttpClient rejects sending the same request message twice, so a
                                // copy is sent instead.
                                request = CloneRequest(request);
                                continue;
                            }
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
            {
                return uri.ToString();
            }

            return new Uri(baseAddress, uri).ToString();
        }

        private static HttpRequestMessage CloneRequest(HttpRequestMessage request)
        {
            // The clone uses the same Content object rather than a copy, and takes the original's
            // Method, URI and Version.
            var clone = new HttpRequestMessage(request.Method, request.RequestUri)
            {
                Content = request.Content,
                Version = request.Version
            };
            // Headers are copied without validation so values accepted on the original are kept as
            // they are.
            foreach (var header in request.Headers)
                clone.Headers.TryAddWithoutValidation(header.Key, header.Value);
            return clone;
        }
    }
}
