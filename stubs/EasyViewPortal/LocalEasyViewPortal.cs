// Stand-in for the EasyView web portal (EasyView API v1, 027) that the publisher add-in (077) talks to. The real portal
// can't be had; this one listens on 127.0.0.1 only, knows one account (user name and the encrypted password the client
// sends, see AccessTokenModel.EncryptPassword), stores each uploaded workbook package (the zip) in a folder and lists what
// was published through the catalog calls the add-in makes. Calls other than the version check and the login need the
// access token the login handed out; without it the answer is 401.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace EasyViewPortal
{
    public sealed class LocalEasyViewPortal : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly Thread _thread;
        private readonly string _folder;
        private readonly string _username;
        private readonly string _encryptedPassword;
        private readonly HashSet<string> _tokens = new HashSet<string>();
        private readonly List<PublishedWorkbook> _workbooks = new List<PublishedWorkbook>();
        private readonly object _lock = new object();

        /// <summary>Base URL to give the add-in as server, e.g. "http://127.0.0.1:PORT/".</summary>
        public string BaseUrl { get; }

        /// <summary>The number the portal sends as UserPermissionModel.UserPermission (0: no upload at all; 2: group admin).</summary>
        public int UserPermission { get; set; } = 1;

        public List<string> Categories { get; } = new List<string>();

        public List<string> Groups { get; } = new List<string>();

        public LocalEasyViewPortal(int port, string folder, string username, string encryptedPassword)
        {
            _folder = folder;
            _username = username;
            _encryptedPassword = encryptedPassword;
            Directory.CreateDirectory(folder);
            BaseUrl = "http://127.0.0.1:" + port + "/";
            _listener.Prefixes.Add(BaseUrl);
            _listener.Start();
            _thread = new Thread(Serve) { IsBackground = true };
            _thread.Start();
        }

        /// <summary>The workbooks published so far, oldest first.</summary>
        public IList<PublishedWorkbook> Workbooks
        {
            get { lock (_lock) { return _workbooks.ToList(); } }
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
                    TryWrite(context, 500, "application/json", JsonConvert.SerializeObject(new { Message = ex.Message, ExceptionMessage = ex.ToString(), Encrypted = false }));
                }
            }
        }

        private void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            string path = request.Url.AbsolutePath.Trim('/').ToLowerInvariant();

            if (path == "api/upload/checkserverversion")
            {
                var model = new JObject
                {
                    ["ServerVersion"] = "1.0.0.0",
                    ["EasyMapVersion"] = Query(request, "emVersion") ?? "1.0.0.0",
                    ["EasyMapDocumentVersion"] = Query(request, "docVersion") ?? "1.0.0.0",
                    ["Status"] = 0,
                    ["Message"] = null,
                    ["InformationMessage"] = null,
                    ["DefaultAuthSupported"] = true,
                    ["OAuthSupported"] = false,
                    ["WindowsAuthSupported"] = false,
                    ["ServerUrl"] = null,
                };
                WriteJson(context, model);
                return;
            }
            if (path == "api/auth/accesstoken")
            {
                var login = JObject.Parse(ReadBody(request));
                if ((string)login["Username"] != _username || (string)login["EncryptedPassword"] != _encryptedPassword)
                {
                    TryWrite(context, 401, "application/json", JsonConvert.SerializeObject(new { Message = "Login failed", ExceptionMessage = "", Encrypted = false }));
                    return;
                }
                string token = Guid.NewGuid().ToString("N");
                lock (_lock) { _tokens.Add(token); }
                WriteJson(context, new JValue(token));
                return;
            }
            if (path == "api/account/createdemoaccount")
            {
                WriteJson(context, JObject.FromObject(new { HasError = true, Message = "No demo accounts on the local portal.", ErrorMessage = "No demo accounts on the local portal." }));
                return;
            }

            string accessToken = request.Headers["X-EV-AccessToken"];
            bool known;
            lock (_lock) { known = accessToken != null && _tokens.Contains(accessToken); }
            if (!known)
            {
                TryWrite(context, 401, "application/json", JsonConvert.SerializeObject(new { Message = "Not logged in", ExceptionMessage = "", Encrypted = false }));
                return;
            }

            switch (path)
            {
                case "api/account/user":
                    WriteJson(context, JObject.FromObject(new { UserID = _username, Permission = UserPermission, Alias = _username, Email = _username, DisplayNameEmail = _username, IsConfirmed = true, CreateDate = DateTime.UtcNow, ModifiedDate = DateTime.UtcNow }));
                    return;
                case "api/upload/userpermission":
                    WriteJson(context, JObject.FromObject(new
                    {
                        AllowWorkbookUpload = UserPermission != 0,
                        AllowWorkbookPublicList = true,
                        AllowWorkbookPublicAccess = true,
                        AllowOsmMaps = false,
                        AllowBingMaps = false,
                        AllowEmailNotification = false,
                        IsUserValid = true,
                        IsCustomerValid = true,
                        UserPermission = UserPermission,
                        IsMaxWorkbooks = false,
                        QuotaMaxMapCount = 0,
                        QuotaMaxAreaUnitsCount = 0,
                        QuotaMaxTableCellCount = 0,
                        TileProvider = new object[0],
                        PluginProvider = new object[0],
                    }));
                    return;
                case "api/catalog/usercategories":
                    lock (_lock) { WriteJson(context, JArray.FromObject(Categories.Union(_workbooks.Select(w => w.Category)).Where(c => c != null).Distinct().ToList())); }
                    return;
                case "api/group/customergroups":
                    WriteJson(context, JArray.FromObject(Groups));
                    return;
                case "api/group/usersofgroup":
                    WriteJson(context, JArray.FromObject(new[] { _username }));
                    return;
                case "api/report/reportpermissionsets":
                    WriteJson(context, new JArray());
                    return;
                case "api/report/hasreportpermissionset":
                    WriteJson(context, new JValue(false));
                    return;
                case "api/report/createpermissionset":
                    ReadBody(request);
                    WriteJson(context, new JValue(true));
                    return;
                case "api/catalog/workbooks":
                    lock (_lock) { WriteJson(context, new JArray(_workbooks.Select(w => ToJson(w)))); }
                    return;
                case "api/catalog/companyworkbooks":
                {
                    string category = Query(request, "category");
                    lock (_lock) { WriteJson(context, new JArray(_workbooks.Where(w => category == null || w.Category == category).Select(w => ToJson(w)))); }
                    return;
                }
                case "api/catalog/existworkbookname":
                {
                    string name = Query(request, "workbookName");
                    string category = Query(request, "category");
                    string exclude = Query(request, "excludeWorkbookID");
                    PublishedWorkbook found;
                    lock (_lock)
                    {
                        found = _workbooks.FirstOrDefault(w => string.Equals(w.Title, name, StringComparison.OrdinalIgnoreCase)
                            && (category == null || w.Category == category) && (exclude == null || w.ID.ToString() != exclude));
                    }
                    if (found == null)
                        TryWrite(context, 200, "application/json", "null");
                    else
                        WriteJson(context, ToJson(found));
                    return;
                }
                case "api/catalog/workbookinfo":
                {
                    var wb = Find(Query(request, "id"));
                    if (wb == null)
                    {
                        TryWrite(context, 404, "text/plain", "Workbook not found");
                        return;
                    }
                    var xml = new XElement("WorkbookEntryModel",
                        new XElement("CatalogEntry",
                            new XElement("ID", wb.ID),
                            new XElement("Title", wb.Title ?? ""),
                            new XElement("Subtitle", wb.Subtitle ?? ""),
                            new XElement("Description", wb.Description ?? ""),
                            new XElement("Owner", wb.Owner ?? ""),
                            new XElement("PublicList", wb.PublicList ? "true" : "false"),
                            new XElement("PublicAccess", wb.PublicAccess ? "true" : "false"),
                            new XElement("Category", wb.Category ?? ""),
                            new XElement("IsOwner", "true")),
                        new XElement("WorkbookState", "Published"));
                    TryWrite(context, 200, "text/xml", xml.ToString());
                    return;
                }
                case "api/upload/workbook":
                    Upload(context);
                    return;
            }
            if (path.StartsWith("api/catalog/workbookthumbnail/") || path.StartsWith("api/catalog/viewtitlelogo/"))
            {
                // No pictures are kept: an empty answer means "none" to the add-in.
                TryWrite(context, 200, "image/png", "");
                return;
            }
            TryWrite(context, 404, "text/plain", "Unknown call " + path);
        }

        private void Upload(HttpListenerContext context)
        {
            var request = context.Request;
            // The add-in escapes the info value twice (Management.CreateUrl with escapeDataString).
            string infoJson = Query(request, "info");
            if (infoJson != null && infoJson.Contains("%"))
                infoJson = Uri.UnescapeDataString(infoJson);
            var info = infoJson == null ? new JObject() : JObject.Parse(infoJson);
            byte[] package = ReadMultipartFile(request);

            Guid id;
            Guid.TryParse((string)info["CatalogID"], out id);
            PublishedWorkbook wb;
            lock (_lock)
            {
                wb = id == Guid.Empty ? null : _workbooks.FirstOrDefault(w => w.ID == id);
                if (wb == null)
                {
                    wb = new PublishedWorkbook { ID = id == Guid.Empty ? Guid.NewGuid() : id, CreateDate = DateTime.UtcNow, Owner = _username };
                    _workbooks.Add(wb);
                }
                wb.Title = (string)info["Titel"];
                wb.Subtitle = (string)info["Subtitle"];
                wb.Description = (string)info["Description"];
                wb.Category = (string)info["Category"];
                wb.GroupName = (string)info["GroupName"];
                wb.PublicList = (bool?)info["PublicList"] ?? false;
                wb.PublicAccess = (bool?)info["PublicAccess"] ?? false;
                wb.Files = info["Files"] is JArray files ? files.Select(f => (string)f).ToArray() : new string[0];
                wb.ModifyDate = DateTime.UtcNow;
                wb.PackagePath = Path.Combine(_folder, wb.ID.ToString("N") + ".zip");
                File.WriteAllBytes(wb.PackagePath, package);
            }
            WriteJson(context, JObject.FromObject(new { CatalogID = wb.ID.ToString(), Url = BaseUrl + "workbook/" + wb.ID.ToString("N") }));
        }

        private PublishedWorkbook Find(string id)
        {
            Guid guid;
            if (!Guid.TryParse(id, out guid))
                return null;
            lock (_lock) { return _workbooks.FirstOrDefault(w => w.ID == guid); }
        }

        private JObject ToJson(PublishedWorkbook w)
        {
            return JObject.FromObject(new
            {
                ID = w.ID.ToString(),
                w.Title,
                w.Subtitle,
                w.Description,
                w.Owner,
                OwnerDisplayName = w.Owner,
                w.CreateDate,
                w.ModifyDate,
                w.PublicList,
                w.PublicAccess,
                w.Category,
                w.GroupName,
                IsOwner = w.Owner == _username,
                IsEditor = true,
                IsReader = true,
            });
        }

        private static string Query(HttpListenerRequest request, string name)
        {
            return request.QueryString[name];
        }

        private static string ReadBody(HttpListenerRequest request)
        {
            using (var reader = new StreamReader(request.InputStream, request.ContentEncoding ?? Encoding.UTF8))
                return reader.ReadToEnd();
        }

        /// <summary>
        /// The file part of a multipart/form-data body (WebClient.UploadFile sends one part); a body that is not
        /// multipart is taken as the file itself.
        /// </summary>
        private static byte[] ReadMultipartFile(HttpListenerRequest request)
        {
            byte[] body;
            using (var ms = new MemoryStream())
            {
                request.InputStream.CopyTo(ms);
                body = ms.ToArray();
            }
            string contentType = request.ContentType ?? "";
            int b = contentType.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
            if (b < 0)
                return body;
            string boundary = "--" + contentType.Substring(b + 9).Trim('"', ' ');
            byte[] headerEnd = Encoding.ASCII.GetBytes("\r\n\r\n");
            byte[] closing = Encoding.ASCII.GetBytes("\r\n" + boundary);
            int start = IndexOf(body, Encoding.ASCII.GetBytes(boundary), 0);
            if (start < 0)
                return body;
            int dataStart = IndexOf(body, headerEnd, start);
            if (dataStart < 0)
                return body;
            dataStart += headerEnd.Length;
            int dataEnd = IndexOf(body, closing, dataStart);
            if (dataEnd < 0)
                dataEnd = body.Length;
            var result = new byte[dataEnd - dataStart];
            Buffer.BlockCopy(body, dataStart, result, 0, result.Length);
            return result;
        }

        private static int IndexOf(byte[] data, byte[] pattern, int from)
        {
            for (int i = from; i <= data.Length - pattern.Length; i++)
            {
                int j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j])
                    j++;
                if (j == pattern.Length)
                    return i;
            }
            return -1;
        }

        private static void WriteJson(HttpListenerContext context, JToken token)
        {
            TryWrite(context, 200, "application/json; charset=utf-8", token.ToString(Formatting.None));
        }

        private static void TryWrite(HttpListenerContext context, int status, string contentType, string text)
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
