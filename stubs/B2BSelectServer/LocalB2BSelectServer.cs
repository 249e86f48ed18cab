// Stand-in for the two web services of 030 (BriveVik.Data.Providers.Gartavel), which can't be had:
// - the B2BSelect address shop API (setting B2BAPIUrl = BaseUrl + "api"): POST token (form username/password, answers
//   {"Bearer":...}), GET history (the purchases: {"Carts":[{"Selections":[CartEntry...]}]}) and POST download
//   (DownloadModel as JSON, answers the selection's address rows as a JSON array);
// - the Gartavel data API (setting DataApiUrlTemplate = BaseUrl + "data/v1/{0}/"), a small OData JSON feed: the root lists
//   the tables ({"value":[{category,name,kind,url,description}]}), a table answers its rows with $top, $select, $count and
//   $filter of the form  col eq 'text'  joined by  and.
// It listens on 127.0.0.1 only; purchases and tables are what the caller puts in. Only the configured account (the
// licence ID the client sends as user name) gets an answer; a password is checked when one is configured.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace B2BSelectServer
{
    public sealed class LocalB2BSelectServer : IDisposable
    {
        private sealed class Purchase
        {
            public Guid CartID;
            public Guid SelectionID;
            public string Description;
            public List<Dictionary<string, object>> Rows;
            public DateTime Date;
        }

        private sealed class DataTableEntry
        {
            public string Category;
            public string Description;
            public List<Dictionary<string, object>> Rows;
        }

        private readonly HttpListener _listener = new HttpListener();
        private readonly Thread _thread;
        private readonly string _username;
        private readonly string _password;
        private readonly HashSet<string> _tokens = new HashSet<string>();
        private readonly List<Purchase> _purchases = new List<Purchase>();
        private readonly Dictionary<string, DataTableEntry> _tables = new Dictionary<string, DataTableEntry>(StringComparer.OrdinalIgnoreCase);
        private readonly object _lock = new object();

        /// <summary>"http://127.0.0.1:PORT/".</summary>
        public string BaseUrl { get; }

        /// <summary>The value for the setting B2BAPIUrl.</summary>
        public string ApiUrl => BaseUrl + "api";

        /// <summary>The value for the setting DataApiUrlTemplate.</summary>
        public string DataApiUrlTemplate => BaseUrl + "data/v1/{0}/";

        /// <summary>Sent with every data API answer as the header X-CreditsPerRow.</summary>
        public int CreditsPerRow { get; set; } = 1;

        /// <param name="username">The licence ID the client logs in with.</param>
        /// <param name="password">The password the client must send, or null to check the user name only.</param>
        public LocalB2BSelectServer(int port, string username, string password = null)
        {
            _username = username;
            _password = password;
            BaseUrl = "http://127.0.0.1:" + port + "/";
            _listener.Prefixes.Add(BaseUrl);
            _listener.Start();
            _thread = new Thread(Serve) { IsBackground = true };
            _thread.Start();
        }

        /// <summary>Puts a bought address selection into the account's history.</summary>
        public void AddPurchase(Guid cartId, Guid selectionId, string description, IEnumerable<IDictionary<string, object>> rows)
        {
            lock (_lock)
            {
                _purchases.Add(new Purchase
                {
                    CartID = cartId,
                    SelectionID = selectionId,
                    Description = description,
                    Rows = rows.Select(r => new Dictionary<string, object>(r)).ToList(),
                    Date = DateTime.UtcNow,
                });
            }
        }

        /// <summary>Puts a table into the data API.</summary>
        public void AddTable(string category, string name, string description, IEnumerable<IDictionary<string, object>> rows)
        {
            lock (_lock)
            {
                _tables[name] = new DataTableEntry
                {
                    Category = category,
                    Description = description,
                    Rows = rows.Select(r => new Dictionary<string, object>(r)).ToList(),
                };
            }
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
                    Handle(context);
                }
                catch (Exception ex)
                {
                    Write(context, 500, "text/plain", ex.Message);
                }
            }
        }

        private void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            string path = request.Url.AbsolutePath.Trim('/');

            if (path.Equals("embedded", StringComparison.OrdinalIgnoreCase))
            {
                Write(context, 200, "text/html; charset=utf-8",
                    "<html><body><p>B2BSelect shop: not available on the local stand-in. Purchases already made are imported from the history.</p></body></html>");
                return;
            }
            if (path.Equals("api/token", StringComparison.OrdinalIgnoreCase) && request.HttpMethod == "POST")
            {
                var form = HttpUtility.ParseQueryString(ReadBody(request));
                if (form["username"] != _username || (_password != null && form["password"] != _password))
                {
                    Write(context, 401, "text/plain", "Unknown account");
                    return;
                }
                string token = Guid.NewGuid().ToString("N");
                lock (_lock) { _tokens.Add(token); }
                WriteJson(context, new JObject { ["Bearer"] = token });
                return;
            }
            if (path.StartsWith("api/", StringComparison.OrdinalIgnoreCase))
            {
                string auth = request.Headers["Authorization"];
                bool known;
                lock (_lock) { known = auth != null && auth.StartsWith("Bearer ") && _tokens.Contains(auth.Substring(7).Trim()); }
                if (!known)
                {
                    Write(context, 401, "text/plain", "Not logged in");
                    return;
                }
                if (path.Equals("api/history", StringComparison.OrdinalIgnoreCase))
                {
                    JArray selections;
                    lock (_lock)
                    {
                        selections = new JArray(_purchases.Select(p => new JObject
                        {
                            ["CartID"] = p.CartID,
                            ["SelectionDescription"] = p.Description,
                            ["SelectionID"] = p.SelectionID,
                            ["AddressCount"] = p.Rows.Count,
                            ["Credits"] = p.Rows.Count,
                            ["CreateDate"] = p.Date,
                            ["ModifiedDate"] = p.Date,
                        }));
                    }
                    WriteJson(context, new JObject { ["Carts"] = new JArray(new JObject { ["Selections"] = selections }) });
                    return;
                }
                if (path.Equals("api/download", StringComparison.OrdinalIgnoreCase) && request.HttpMethod == "POST")
                {
                    var model = JObject.Parse(ReadBody(request));
                    Guid cartId = (Guid)model["cartID"];
                    Guid selectionId = (Guid)model["selectionID"];
                    Purchase purchase;
                    lock (_lock) { purchase = _purchases.FirstOrDefault(p => p.CartID == cartId && p.SelectionID == selectionId); }
                    if (purchase == null)
                    {
                        Write(context, 404, "text/plain", "Selection not found");
                        return;
                    }
                    WriteJson(context, JArray.FromObject(purchase.Rows));
                    return;
                }
                Write(context, 404, "text/plain", "Unknown call " + path);
                return;
            }
            if (path.StartsWith("data/v1/", StringComparison.OrdinalIgnoreCase))
            {
                ServeData(context, path.Substring("data/v1/".Length));
                return;
            }
            Write(context, 404, "text/plain", "Unknown call " + path);
        }

        private void ServeData(HttpListenerContext context, string rest)
        {
            var parts = rest.Split(new[] { '/' }, 2);
            if (parts[0] != _username)
            {
                Write(context, 403, "text/plain", "Unknown licence");
                return;
            }
            context.Response.Headers["X-CreditsPerRow"] = CreditsPerRow.ToString();
            string table = parts.Length > 1 ? parts[1].Trim('/') : "";
            if (table.Length == 0)
            {
                JArray list;
                lock (_lock)
                {
                    list = new JArray(_tables.Select(t => new JObject
                    {
                        ["category"] = t.Value.Category,
                        ["name"] = t.Key,
                        ["kind"] = "EntitySet",
                        ["url"] = t.Key,
                        ["description"] = t.Value.Description,
                    }));
                }
                WriteJson(context, new JObject { ["value"] = list });
                return;
            }

            DataTableEntry entry;
            lock (_lock) { _tables.TryGetValue(table, out entry); }
            if (entry == null)
            {
                Write(context, 404, "text/plain", "Unknown table " + table);
                return;
            }
            // Of the query options, only $filter, $top, $select and $count are read here. Others
            // such as $skip or $orderby are ignored, so a request that pages with $skip gets the
            // first rows again. OData defines $skip as leaving out that many leading rows.
            var query = context.Request.QueryString;
            IEnumerable<Dictionary<string, object>> rows = entry.Rows;
            string filter = query["$filter"];
            if (!string.IsNullOrEmpty(filter))
            {
                var conditions = new List<KeyValuePair<string, string>>();
                foreach (var condition in Regex.Split(filter, @"\s+and\s+", RegexOptions.IgnoreCase))
                {
                    var m = Regex.Match(condition.Trim(), @"^(\w+)\s+eq\s+'((?:[^']|'')*)'$", RegexOptions.IgnoreCase);
                    if (!m.Success)
                    {
                        Write(context, 400, "text/plain", "The local stand-in knows only  col eq 'text'  filters joined by and.");
                        return;
                    }
                    conditions.Add(new KeyValuePair<string, string>(m.Groups[1].Value, m.Groups[2].Value.Replace("''", "'")));
                }
                rows = rows.Where(r => conditions.All(c => r.TryGetValue(c.Key, out var v) && Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture) == c.Value));
            }
            var list2 = rows.ToList();
            int total = list2.Count;
            int top;
            if (int.TryParse(query["$top"], out top))
                list2 = list2.Take(top).ToList();
            string select = query["$select"];
            if (!string.IsNullOrEmpty(select))
            {
                var columns = select.Split(',').Select(c => c.Trim()).ToList();
                list2 = list2.Select(r => columns.Where(r.ContainsKey).ToDictionary(c => c, c => r[c])).ToList();
            }
            var result = new JObject();
            if (string.Equals(query["$count"], "true", StringComparison.OrdinalIgnoreCase))
                result["@odata.count"] = total;
            result["value"] = JArray.FromObject(list2);
            WriteJson(context, result);
        }

        private static string ReadBody(HttpListenerRequest request)
        {
            using (var reader = new StreamReader(request.InputStream, request.ContentEncoding ?? Encoding.UTF8))
                return reader.ReadToEnd();
        }

        private static void WriteJson(HttpListenerContext context, JToken token)
        {
            Write(context, 200, "application/json; charset=utf-8", token.ToString(Formatting.None));
        }

        private static void Write(HttpListenerContext context, int status, string contentType, string text)
        {
            try
            {
                byte[] body = Encoding.UTF8.GetBytes(text ?? "");
                context.Response.StatusCode = status;
                context.Response.ContentType = contentType;
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
            catch (HttpListenerException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        public void Dispose()
        {
            _listener.Stop();
            _listener.Close();
        }
    }
}
