// Stand-in for the geocoding and routing servers the program talks to, which can't be had. One listener on 127.0.0.1
// answers both:
// - the program's geocoder service (039's GeocoderClient, IsolineClient, RouteClient; the address comes from the
//   appSettings key BriveVik.GeocoderService.Url): geocoder/geocode, geocoder/autosuggest, geocoder/supportedcountries,
//   geocoder/quota, isoline, isoline/quota, route, route/supportedtransportations;
// - the PTV xServer JSON API (003's XServerClient): services/rs/XRoute/calculateRoute, XDima distance matrices and the
//   job calls, XCluster visit planning, XRuntime/getProfiles.
// Every answer is computed from the data the caller gives the server: geocodes from its address table (Addresses),
// routes as straight lines between the points at the speed of the transport mode (SpeedsKmh), isolines as circles of
// the range (metres, or speed times seconds). Nothing is canned.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace XServer
{
    public sealed partial class LocalXServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly Thread _thread;
        private readonly object _lock = new object();
        private readonly List<string> _requests = new List<string>();

        /// <summary>Base URL to put into the program's setting (geocoder service) or the xServer BaseUrl, e.g. "http://127.0.0.1:PORT/".</summary>
        public string BaseUrl { get; }

        /// <summary>The address table the geocoder answers from.</summary>
        public List<KnownAddress> Addresses { get; } = new List<KnownAddress>();

        /// <summary>Speed in km/h per transport mode or profile name ("Car", "Pedestrian", ...); others use DefaultSpeedKmh.</summary>
        public Dictionary<string, double> SpeedsKmh { get; } = new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase);

        public double DefaultSpeedKmh { get; set; } = 50.0;

        /// <summary>Geocodes each licence may make (geocoder/quota); every geocoded address counts one.</summary>
        public int GeocodeQuota { get; set; } = 1000;

        /// <summary>Isolines each licence may request (isoline/quota).</summary>
        public int IsolineQuota { get; set; } = 1000;

        public LocalXServer(int port)
        {
            BaseUrl = "http://127.0.0.1:" + port + "/";
            _listener.Prefixes.Add(BaseUrl);
            _listener.Start();
            _thread = new Thread(Serve) { IsBackground = true };
            _thread.Start();
        }

        /// <summary>Method and path of every request served so far, e.g. "POST /geocoder/geocode".</summary>
        public IList<string> Requests
        {
            get { lock (_lock) { return _requests.ToArray(); } }
        }

        private double SpeedOf(string mode)
        {
            double speed;
            if (!string.IsNullOrEmpty(mode) && SpeedsKmh.TryGetValue(mode, out speed))
                return speed;
            return DefaultSpeedKmh;
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (HttpListenerException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                catch (InvalidOperationException)
                {
                    return;
                }
                try
                {
                    Answer(context);
                }
                catch (Exception ex)
                {
                    try
                    {
                        Write(context.Response, 500, "text/plain", ex.Message);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            var request = context.Request;
            string path = request.Url.AbsolutePath.Trim('/');
            lock (_lock)
                _requests.Add(request.HttpMethod + " /" + path);

            JObject body = null;
            if (request.HasEntityBody)
            {
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                {
                    string text = reader.ReadToEnd();
                    if (!string.IsNullOrWhiteSpace(text))
                        body = JObject.Parse(text);
                }
            }
            Func<string, string> query = name => request.QueryString[name];

            object answer;
            if (path.StartsWith("services/rs/", StringComparison.OrdinalIgnoreCase))
            {
                string[] parts = path.Substring("services/rs/".Length).Split('/');
                if (request.HttpMethod != "POST" || parts.Length != 2 || body == null)
                {
                    WriteJson(context.Response, 400, new JObject { ["message"] = "A POST of one JSON request to services/rs/{service}/{operation} is expected." });
                    return;
                }
                string error;
                answer = AnswerXServer(parts[0], parts[1], body, out error);
                if (answer == null)
                {
                    WriteJson(context.Response, 404, new JObject { ["message"] = error });
                    return;
                }
            }
            else
            {
                answer = AnswerGeocoderService(request.HttpMethod, path.ToLowerInvariant(), body, query);
                if (answer == null)
                {
                    Write(context.Response, 404, "text/plain", "No such call: " + request.HttpMethod + " /" + path);
                    return;
                }
            }
            WriteJson(context.Response, 200, answer);
        }

        private static void WriteJson(HttpListenerResponse response, int status, object value)
        {
            Write(response, status, "application/json", JsonConvert.SerializeObject(value));
        }

        private static void Write(HttpListenerResponse response, int status, string contentType, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            response.StatusCode = status;
            response.ContentType = contentType + "; charset=utf-8";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }

        /// <summary>The value of the property, whatever the case of its name; null when absent.</summary>
        private static JToken Get(JObject o, string name)
        {
            if (o == null)
                return null;
            JToken value = o.GetValue(name, StringComparison.OrdinalIgnoreCase);
            return value == null || value.Type == JTokenType.Null ? null : value;
        }

        private static string GetString(JObject o, string name)
        {
            return (string)Get(o, name);
        }

        private static double GetDouble(JObject o, string name)
        {
            JToken value = Get(o, name);
            return value == null ? 0 : (double)value;
        }

        public void Dispose()
        {
            _listener.Stop();
            _listener.Close();
        }
    }
}
