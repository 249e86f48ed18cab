/*
 * Sends a model as a JSON POST, or issues a GET, through HttpClientHelper and turns the response
 * into a typed result. Both methods share one response path: a 404 may map to the caller's
 * default, other failures throw HttpClientResponseException, and the body is traced. Empty bodies
 * or a JSON null yield the default, and a string result type receives the raw body unparsed.
 */
using BriveVik.Services.Web;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace BriveVik.Services.Web
{
    [Obsolete]
    public static partial class HttpClientExtensions
    {
        public static async Task<TResult> PostJsonAsync<T, TResult>(this HttpClientHelper client, string url, T model, TResult defaultValue, CancellationToken cancelToken, HttpClientHelperOptions options = null) where T : class where TResult : class
        {
            // The model is checked before any serialization or network work, so a null model never
            // sends a request.
            if (model == null)
            {
                throw new ArgumentNullException();
            }

            String requestBody;
            JsonSerializer serializer = JsonSerializer.CreateDefault();
            using (var stringWriter = new Utf8StringWriter()) //StringWriter always uses UTF-16, but we want UTF-8
            {
                serializer.Serialize(stringWriter, model);
                requestBody = stringWriter.ToString();
            }

            var responseMessage = await client.PostStringAsync(url, requestBody, "application/json", cancelToken, options).ConfigureAwait(false);

            // With options null, options?.ThrowOn404 is null and null == false is false, so a 404
            // falls through and throws; only an explicit ThrowOn404 of false returns defaultValue.
            if (responseMessage.StatusCode == HttpStatusCode.NotFound && options?.ThrowOn404 == false)
            {
                return defaultValue;
            }
            if (!responseMessage.IsSuccessStatusCode)
            {
                throw new HttpClientResponseException(responseMessage);
            }

            var resultBody = await responseMessage.Content.ReadAsStringAsync().ConfigureAwait(false);

            System.Diagnostics.Trace.TraceInformation("POST Response: {0}", resultBody);

            // Checked before the string branch, so an empty body returns defaultValue even when
            // TResult is string.
            if (string.IsNullOrEmpty(resultBody))
            {
                return defaultValue;
            }
            // The body is returned verbatim, so a JSON string response such as "abc" comes back
            // with its quotes.
            if (typeof(TResult) == typeof(string))
            {
                return (TResult)(object)resultBody;
            }

            using (var stringReader = new StringReader(resultBody))
            using (var jsonReader = new JsonTextReader(stringReader))
            {
                JsonSerializer resultSerializer = JsonSerializer.CreateDefault();
                TResult result = resultSerializer.Deserialize<TResult>(jsonReader);

                // A body of the literal null deserializes to null and is replaced by defaultValue.
                return result ?? defaultValue;
            }
        }

        public static async Task<TResult> GetJsonAsync<TResult>(this HttpClientHelper client, string url, TResult defaultValue, CancellationToken cancelToken, HttpClientHelperOptions options = null) where TResult : class
        {
            var responseMessage = await client.GetAsync(url, cancelToken, options).ConfigureAwait(false);

            // Same 404 rule as the POST path: only an explicit ThrowOn404 of false returns
            // defaultValue; null options lead to the throw below.
            if (responseMessage.StatusCode == HttpStatusCode.NotFound && options?.ThrowOn404 == false)
            {
                return defaultValue;
            }

            if (!responseMessage.IsSuccessStatusCode)
            {
                throw new HttpClientResponseException(responseMessage);
            }
            var resultBody = await responseMessage.Content.ReadAsStringAsync().ConfigureAwait(false);

            System.Diagnostics.Trace.TraceInformation("GET Response: {0}", resultBody);

            if (string.IsNullOrEmpty(resultBody))
            {
                return defaultValue;
            }
            if (typeof(TResult) == typeof(string))
            {
                return (TResult)(object)resultBody;
            }

            using (var stringReader = new StringReader(resultBody))
            using (var jsonReader = new JsonTextReader(stringReader))
            {
                JsonSerializer resultSerializer = JsonSerializer.CreateDefault();
                TResult result = resultSerializer.Deserialize<TResult>(jsonReader);

                return result ?? defaultValue;
            }
        }

        /// <summary>
        /// Only the reported Encoding property changes; the buffered text is still an ordinary .NET
        /// string returned by ToString.
        /// </summary>
        private class Utf8StringWriter : StringWriter
        {
            public override Encoding Encoding => Encoding.UTF8;
        }
    }
}
