// Stand-in for Simple.OData.Client's ODataClient: reads the service's metadata and entity sets over HTTP.
// Results are read as JSON (version 4 "value"/"@odata.nextLink", version 3 light "value"/"odata.nextLink",
// verbose "d"/"results"/"__next"); each entry becomes a dictionary of its property values.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Simple.OData.Client
{
    public class ODataClient
    {
        private readonly ODataClientSettings _settings;

        public ODataClient(ODataClientSettings settings)
        {
            if (settings == null)
                throw new ArgumentNullException(nameof(settings));
            _settings = settings;
        }

        public ODataClient(string baseUri)
            : this(new ODataClientSettings(new Uri(baseUri)))
        {
        }

        public IBoundClient<IDictionary<string, object>> For(string collectionName)
        {
            return new BoundClient(this, collectionName, null, null);
        }

        /// <summary>
        /// A Microsoft.OData.Edm.IEdmModel for version 4 services, a Microsoft.Data.Edm.IEdmModel for older ones.
        /// </summary>
        public async Task<object> GetMetadataAsync(CancellationToken cancellationToken)
        {
            string text = await GetStringAsync(Combine("$metadata"), "application/xml", cancellationToken).ConfigureAwait(false);
            string version = null;
            using (var reader = XmlReader.Create(new StringReader(text)))
            {
                if (reader.MoveToContent() == XmlNodeType.Element)
                    version = reader.GetAttribute("Version");
            }
            using (var reader = XmlReader.Create(new StringReader(text)))
            {
                if (version != null && version.StartsWith("4", StringComparison.Ordinal))
                    return Microsoft.OData.Edm.Csdl.CsdlReader.Parse(reader);
                return Microsoft.Data.Edm.Csdl.EdmxReader.Parse(reader);
            }
        }

        internal Uri Combine(string relative)
        {
            string baseText = _settings.BaseUri.AbsoluteUri;
            if (!baseText.EndsWith("/", StringComparison.Ordinal))
                baseText += "/";
            return new Uri(new Uri(baseText), relative);
        }

        internal async Task<string> GetStringAsync(Uri uri, string accept, CancellationToken cancellationToken)
        {
            var handler = new HttpClientHandler();
            if (_settings.Credentials != null)
                handler.Credentials = _settings.Credentials;
            _settings.OnApplyClientHandler?.Invoke(handler);
            using (var http = new HttpClient(handler))
            using (var request = new HttpRequestMessage(HttpMethod.Get, uri))
            {
                request.Headers.TryAddWithoutValidation("Accept", accept);
                request.Headers.TryAddWithoutValidation("OData-MaxVersion", "4.0");
                request.Headers.TryAddWithoutValidation("MaxDataServiceVersion", "3.0");
                using (var response = await http.SendAsync(request, cancellationToken).ConfigureAwait(false))
                {
                    string text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode)
                        throw new WebRequestException(response.ReasonPhrase, response.StatusCode, text);
                    return text;
                }
            }
        }

        internal async Task<IEnumerable<IDictionary<string, object>>> FindEntriesAsync(Uri uri, ODataFeedAnnotations annotations, CancellationToken cancellationToken)
        {
            string text = await GetStringAsync(uri, "application/json", cancellationToken).ConfigureAwait(false);
            JToken root;
            // Date parsing is off, so ISO date strings stay strings, and only the verbose
            // "/Date(ms)/" form becomes a DateTime in ToValue. Simple.OData.Client converts values
            // by the types in the service's metadata, which this read never fetches.
            using (var reader = new JsonTextReader(new StringReader(text)) { DateParseHandling = DateParseHandling.None })
                root = JToken.ReadFrom(reader);

            JToken entries = null;
            string next = null;
            long? count = null;
            JObject obj = root as JObject;
            if (obj != null && obj["d"] != null)
            {
                JToken d = obj["d"];
                if (d is JObject && d["results"] != null)
                {
                    entries = d["results"];
                    next = (string)d["__next"];
                    count = ParseCount(d["__count"]);
                }
                else
                {
                    entries = d;
                }
            }
            else if (obj != null)
            {
                entries = obj["value"];
                next = (string)(obj["@odata.nextLink"] ?? obj["odata.nextLink"]);
                count = ParseCount(obj["@odata.count"] ?? obj["odata.count"]);
                if (entries == null)
                    entries = new JArray(obj);
            }
            else
            {
                entries = root;
            }

            if (annotations != null)
            {
                annotations.NextPageLink = string.IsNullOrEmpty(next) ? null : new Uri(uri, next);
                annotations.Count = count;
            }

            var result = new List<IDictionary<string, object>>();
            if (entries is JArray array)
            {
                foreach (JToken entry in array)
                {
                    if (entry is JObject e)
                        result.Add(ToDictionary(e));
                }
            }
            else if (entries is JObject single)
            {
                result.Add(ToDictionary(single));
            }
            return result;
        }

        private static long? ParseCount(JToken token)
        {
            if (token == null || token.Type == JTokenType.Null)
                return null;
            long value;
            return long.TryParse(Convert.ToString(((JValue)token).Value, CultureInfo.InvariantCulture), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : (long?)null;
        }

        /// <summary>Annotations ("@odata.*", "odata.*", "__metadata", "x@odata.type") are left out.</summary>
        private static IDictionary<string, object> ToDictionary(JObject entry)
        {
            var result = new Dictionary<string, object>(StringComparer.Ordinal);
            foreach (JProperty p in entry.Properties())
            {
                if (p.Name.StartsWith("__", StringComparison.Ordinal) || p.Name.StartsWith("odata.", StringComparison.Ordinal) || p.Name.Contains("@"))
                    continue;
                result[p.Name] = ToValue(p.Value);
            }
            return result;
        }

        private static readonly Regex s_JsonDate = new Regex(@"^/Date\((-?\d+)([+-]\d{4})?\)/$");

        private static object ToValue(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return null;
                case JTokenType.Object:
                    var o = (JObject)token;
                    if (o["__deferred"] != null)
                        return null;
                    if (o["results"] is JArray results)
                        return results.Select(ToValue).ToList();
                    return ToDictionary(o);
                case JTokenType.Array:
                    return ((JArray)token).Select(ToValue).ToList();
                case JTokenType.String:
                    string s = (string)token;
                    Match m = s_JsonDate.Match(s);
                    // For example, "/Date(1500)/" gives 1.5 seconds after the Unix epoch, as UTC.
                    // A trailing offset such as +0100 is matched but not added.
                    if (m.Success)
                        return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(long.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture));
                    return s;
                default:
                    return ((JValue)token).Value;
            }
        }
    }
}
