/*
 * Hooks the XServer client's request and response steps to trace HTTP traffic, gated by a
 * TraceSwitch named "TraceLevel". Before each request the optional OnPrepareRequestClient callback
 * receives the HttpClient. At Info or above, the method and URL are traced, and at Verbose the
 * body of a StringContent request is added. Each response traces the request method and the
 * numeric status code.
 */
using System;
using System.Diagnostics;
using System.Net.Http;
using CYRINO.XServer.Client;
using Trace = System.Diagnostics.Trace;

namespace CYRINO.Easymap.Tours {
    internal class ToursXServerClient : XServerClient {
        /// <summary>
        /// Static, so all client instances share one switch, and its level is read again on every
        /// request.
        /// </summary>
        protected internal static TraceSwitch _TraceDefaultLevel = new TraceSwitch("TraceLevel", "TraceLevel");
        public ToursXServerClient(string baseUrl, HttpClient httpClient) : base(baseUrl, httpClient) {
        }

        public Action<HttpClient> OnPrepareRequestClient { get; set; }

        /// <inheritdoc />
        protected override void InternalPrepareRequest(HttpClient client, HttpRequestMessage request, string url) {
            // Runs before the level check, so the callback is invoked even when tracing is off.
            OnPrepareRequestClient?.Invoke(client);
            TraceLevel traceDefaultLevel = _TraceDefaultLevel.Level;
            // For example, a level of Warning or Off returns here and nothing is traced for the
            // request.
            if (traceDefaultLevel < TraceLevel.Info) {
                return;
            }
            string content = "";
            if (traceDefaultLevel >= TraceLevel.Verbose) {
                if (request?.Content is StringContent stringContent) {
                    // Reads the request body synchronously by blocking on the async read.
                    content = stringContent.ReadAsStringAsync().ConfigureAwait(false).GetAwaiter().GetResult();
                }
            }
            Trace.TraceInformation("{2} {0}: {1}", url, content, request.Method);
        }

        /// <inheritdoc />
        protected override void InternalProcessResponse(HttpClient client, HttpResponseMessage response) {
            Trace.TraceInformation("{1} StatusCode: {0}", (int)response.StatusCode, response.RequestMessage.Method);
            string content = response.Content.ReadAsStringAsync().ConfigureAwait(false).GetAwaiter().GetResult();
        }
    }
}
