// Stand-in for the geocoding server (see LocalXServer): the geocoder part of the program's geocoder service, as 039's
// GeocoderClient calls it. Addresses are looked up in the server's address table (Addresses); each address part the
// request gives scores 100 when it matches and 0 when not, and a table entry is a result when the mean of its scores is
// at least 50. Status numbers and JSON names are those of the 029 models (GeocoderStatus: 0 NoResult, 1 Result).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace XServer
{
    public sealed partial class LocalXServer
    {
        private const int StatusNoResult = 0;
        private const int StatusResult = 1;

        private readonly Dictionary<string, int> _geocodesUsed = new Dictionary<string, int>(StringComparer.Ordinal);

        private object AnswerGeocoderService(string method, string path, JObject body, Func<string, string> query)
        {
            if (method == "POST" && path == "geocoder/geocode")
                return Geocode(body);
            if (method == "POST" && path == "geocoder/autosuggest")
                return AutoSuggest(body);
            if (method == "GET" && path == "geocoder/supportedcountries")
                return SupportedCountries(Addresses);
            if (method == "GET" && path == "geocoder/supportedcountries/all")
                return SupportedCountries(Addresses);
            if (method == "GET" && path == "geocoder/supportedcountries/at")
                return SupportedCountriesAt(ParseDouble(query("lat")), ParseDouble(query("lon")));
            if (method == "GET" && path == "geocoder/quota")
                return Quota(query("license"));
            if (method == "POST" && path == "isoline")
                return Isoline(body);
            if (method == "GET" && path == "isoline/quota")
                return IsolineQuotaAnswer(query("license"));
            if (method == "POST" && path == "route")
                return Route(body);
            if (method == "GET" && path == "route/supportedtransportations")
                return SupportedTransportations();
            return null;
        }

        private static double ParseDouble(string text)
        {
            double value;
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0;
        }

        private JObject Geocode(JObject request)
        {
            string license = GetString(request, "License") ?? "";
            string defaultCountry = GetString(request, "DefaultCountry");
            int maxResults = Get(request, "MaxResults") == null ? 1 : (int)Get(request, "MaxResults");
            var results = new JArray();
            var queries = Get(request, "queries") as JArray ?? new JArray();
            foreach (JObject item in queries.OfType<JObject>())
            {
                string country = GetString(item, "Country");
                if (string.IsNullOrWhiteSpace(country))
                    country = defaultCountry;
                string street = GetString(item, "Street");
                string housenumber = GetString(item, "Housenumber");
                SplitHousenumber(ref street, ref housenumber);

                var candidates = new List<Tuple<KnownAddress, int[]>>();
                lock (_lock)
                {
                    foreach (var address in Addresses)
                    {
                        if (!string.IsNullOrWhiteSpace(country) && !string.IsNullOrWhiteSpace(address.Country)
                            && Normalize(country) != Normalize(address.Country))
                            continue;
                        int[] scores = {
                            Score(GetString(item, "Postal"), address.Postal),
                            Score(GetString(item, "City"), address.City),
                            Score(street, address.Street),
                            Score(housenumber, address.Housenumber),
                        };
                        int total = Total(scores);
                        if (total >= 50)
                            candidates.Add(Tuple.Create(address, scores));
                    }
                    _geocodesUsed[license] = (_geocodesUsed.ContainsKey(license) ? _geocodesUsed[license] : 0) + 1;
                }

                var found = new JArray();
                foreach (var candidate in candidates.OrderByDescending(_c => Total(_c.Item2)).Take(Math.Max(1, maxResults)))
                {
                    var a = candidate.Item1;
                    int[] s = candidate.Item2;
                    found.Add(new JObject {
                        ["Street"] = a.Street,
                        ["Housenumber"] = a.Housenumber,
                        ["Postal"] = a.Postal,
                        ["City"] = a.City,
                        ["Country"] = a.Country,
                        ["District"] = a.District,
                        ["Lat"] = a.Lat,
                        ["Lon"] = a.Lon,
                        ["Precision"] = s[3] == 100 ? 1 : 0,
                        ["Quality"] = string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3},{4}", s[0], s[1], s[2], s[3], Total(s)),
                        ["Properties"] = new JObject(),
                    });
                }
                results.Add(new JObject {
                    ["ID"] = GetString(item, "ID"),
                    ["Status"] = found.Count > 0 ? StatusResult : StatusNoResult,
                    ["results"] = found,
                });
            }
            return new JObject { ["queryresults"] = results };
        }

        /// <summary>A street given with its number in one field ("Hauptstraße 5") is split when no number is given apart.</summary>
        private static void SplitHousenumber(ref string street, ref string housenumber)
        {
            if (!string.IsNullOrWhiteSpace(housenumber) || string.IsNullOrWhiteSpace(street))
                return;
            string trimmed = street.Trim();
            int blank = trimmed.LastIndexOf(' ');
            if (blank > 0 && blank < trimmed.Length - 1 && char.IsDigit(trimmed[blank + 1]))
            {
                housenumber = trimmed.Substring(blank + 1);
                street = trimmed.Substring(0, blank);
            }
        }

        /// <summary>-1 when the request leaves the part out, 100 when it matches the table entry, else 0.</summary>
        private static int Score(string requested, string known)
        {
            if (string.IsNullOrWhiteSpace(requested))
                return -1;
            return Normalize(requested) == Normalize(known) ? 100 : 0;
        }

        private static int Total(int[] scores)
        {
            var given = scores.Where(_s => _s >= 0).ToList();
            return given.Count == 0 ? 0 : given.Sum() / given.Count;
        }

        /// <summary>Lower case letters and digits only, with the usual street abbreviations spelt out.</summary>
        private static string Normalize(string text)
        {
            if (text == null)
                return "";
            string s = text.Trim().ToLowerInvariant()
                .Replace("straße", "str").Replace("strasse", "str").Replace("str.", "str")
                .Replace("ä", "ae").Replace("ö", "oe").Replace("ü", "ue").Replace("ß", "ss");
            var sb = new StringBuilder();
            foreach (char c in s)
            {
                if (char.IsLetterOrDigit(c))
                    sb.Append(c);
            }
            return sb.ToString();
        }

        private static string Label(KnownAddress a)
        {
            string street = string.Join(" ", new[] { a.Street, a.Housenumber }.Where(_s => !string.IsNullOrWhiteSpace(_s)));
            string city = string.Join(" ", new[] { a.Postal, a.City }.Where(_s => !string.IsNullOrWhiteSpace(_s)));
            return string.Join(", ", new[] { street, city, a.Country }.Where(_s => !string.IsNullOrWhiteSpace(_s)));
        }

        private JObject AutoSuggest(JObject request)
        {
            string text = GetString(request, "Query") ?? "";
            string country = GetString(request, "Country");
            int maxResults = Get(request, "MaxResults") == null ? 5 : (int)Get(request, "MaxResults");
            var words = text.Split(new[] { ' ', ',', ';' }, StringSplitOptions.RemoveEmptyEntries).Select(Normalize).Where(_w => _w.Length > 0).ToList();
            var items = new JArray();
            lock (_lock)
            {
                foreach (var a in Addresses)
                {
                    if (items.Count >= maxResults)
                        break;
                    if (!string.IsNullOrWhiteSpace(country) && Normalize(country) != Normalize(a.Country))
                        continue;
                    string label = Normalize(Label(a));
                    if (words.Count == 0 || !words.All(_w => label.Contains(_w)))
                        continue;
                    items.Add(new JObject {
                        ["Caption"] = Label(a),
                        ["Street"] = a.Street,
                        ["Postal"] = a.Postal,
                        ["City"] = a.City,
                        ["District"] = a.District,
                        ["Country"] = a.Country,
                        ["Lat"] = a.Lat,
                        ["Lon"] = a.Lon,
                        ["BoundingBoxWest"] = a.Lon,
                        ["BoundingBoxSouth"] = a.Lat,
                        ["BoundingBoxEast"] = a.Lon,
                        ["BoundingBoxNorth"] = a.Lat,
                    });
                }
            }
            return new JObject { ["Status"] = items.Count > 0 ? StatusResult : StatusNoResult, ["queryresults"] = items };
        }

        private JObject SupportedCountries(IEnumerable<KnownAddress> addresses)
        {
            List<string> countries;
            lock (_lock)
                countries = addresses.Select(_a => _a.Country).Where(_c => !string.IsNullOrWhiteSpace(_c)).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
            return new JObject { ["SupportedCountries"] = new JArray(countries) };
        }

        /// <summary>The country of the table entry nearest to the position.</summary>
        private JObject SupportedCountriesAt(double lat, double lon)
        {
            KnownAddress nearest;
            lock (_lock)
                nearest = Addresses.OrderBy(_a => GeoMath.Distance(lon, lat, _a.Lon, _a.Lat)).FirstOrDefault();
            return SupportedCountries(nearest == null ? new KnownAddress[0] : new[] { nearest });
        }

        private JObject Quota(string license)
        {
            int used;
            lock (_lock)
                _geocodesUsed.TryGetValue(license ?? "", out used);
            return new JObject {
                ["Products"] = new JArray(new JObject {
                    ["Description"] = "Geocoding",
                    // The program's default provider (KnownProviders.DefaultProvider), which its geocoding settings name.
                    ["Provider"] = "pags",
                    ["Quality"] = "recommended",
                    ["Remaining"] = Math.Max(0, GeocodeQuota - used),
                    ["Total"] = GeocodeQuota,
                })
            };
        }
    }
}
