/*
 * Packs every file under a package directory into a temporary zip, posts it with a JSON upload
 * description to the server, and turns the reply into a catalog ID and a workbook address. Upload
 * checks its arguments and then runs UploadCore either inline or on a pool thread. UploadCore
 * raises the progress event at fixed points. It ends with the finished event, or with the failed
 * event, or, in foreground mode with an unreachable server, with an exception. CreateUploadInfo
 * merges the Management settings with the package, and CreateWebClient sets the authentication and
 * version headers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using BriveVik.Easymap.Publisher.Args;
using BriveVik.Easymap.Publisher.Exceptions;
using BriveVik.Easymap.Publisher.Model;
using BriveVik.Easymap.Publisher.Model.Login;
using EasyView.Api.V1;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Easymap.Publisher
{
    /// <summary>
    /// Sends the prepared workbook package (the files in the package directory, packed as one zip)
    /// together with its upload info to the server and reports progress, failure and the end.
    /// </summary>
    public class UploadWorker
    {
        /// <summary>
        /// Server action that takes a workbook package.
        /// </summary>
        public const string UploadAction = "api/Upload/Workbook";

        /// <summary>
        /// May be null; CreateUploadInfo then takes every text field from the package alone.
        /// </summary>
        private readonly Management _Management;

        public UploadWorker(Management management)
        {
            _Management = management;
        }

        /// <summary>
        /// Opens the published workbook in the browser after a successful upload.
        /// </summary>
        public bool LaunchAfterUpload { get; set; }

        /// <summary>
        /// Raised with 0 before packing, 20 after the zip is written and 100 after the server
        /// replied; there are no steps in between.
        /// </summary>
        public event EventHandler<UploadFileStatusChangedEventArgs> UploadFileStatusChanged;

        public event EventHandler<UploadFailedEventArgs> UploadFileFailed;

        public event EventHandler<UploadFinishedEventArgs> UploadFinished;

        /// <summary>
        /// Uploads the package in directory. A server that cannot be reached is thrown as the inner
        /// exception of the exception thrown here (so the caller can offer a retry); every other
        /// failure is reported through <see cref="UploadFileFailed"/>. With runInBackground the
        /// upload runs on a worker thread and the events come from there.
        /// </summary>
        public void Upload(Credentials credentials, WorkbookPackage package, string directory, bool runInBackground)
        {
            // Both checks throw before anything is packed or any event is raised, in either mode.
            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }
            if (string.IsNullOrEmpty(directory) || !Directory.Exists(directory))
            {
                throw new DirectoryNotFoundException(directory);
            }

            if (runInBackground)
            {
                // In background mode an unreachable server is reported through UploadFileFailed
                // like any other failure, since no caller waits to catch an exception. The task is
                // not returned, so its end is known only from the events.
                Task.Run(() => UploadCore(credentials, package, directory, false));
            }
            else
            {
                UploadCore(credentials, package, directory, true);
            }
        }

        private void UploadCore(Credentials credentials, WorkbookPackage package, string directory, bool throwUnreachable)
        {
            // A fresh GUID name per call keeps parallel uploads from sharing one temp file; the
            // finally block deletes it whatever the outcome.
            string zipFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".zip");
            try
            {
                OnStatusChanged(0);
                var files = Directory.GetFiles(directory, "*", SearchOption.AllDirectories);
                using (var zip = ZipFile.Open(zipFile, ZipArchiveMode.Create))
                {
                    foreach (var file in files)
                    {
                        // Entry names are relative to directory and use forward slashes. With
                        // directory C:\pkg and file C:\pkg\data\a.xml, Substring gives
                        // \data\a.xml, trimming gives data\a.xml, and Replace gives data/a.xml.
                        // This works whether or not directory ends with a separator.
                        var entryName = file.Substring(directory.Length).TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar).Replace('\\', '/');
                        zip.CreateEntryFromFile(file, entryName);
                    }
                }
                OnStatusChanged(20);

                // The info lists bare file names without folders while the zip keeps relative
                // paths, so files of the same name in different subfolders appear twice under that
                // name.
                var info = CreateUploadInfo(package, files.Select(f => Path.GetFileName(f)).ToArray());
                var parameters = new Dictionary<string, string>
                {
                    { "info", JsonConvert.SerializeObject(info) },
                };
                // Without a package the mode parameter is left out and the info carries no catalog
                // ID.
                if (package != null)
                {
                    parameters.Add("mode", package.Mode.ToString());
                }

                string response;
                using (var webClient = CreateWebClient(credentials))
                {
                    // The info JSON and the mode travel in the URL built by Management.CreateUrl;
                    // the zip is sent as the file of the POST.
                    string url = Management.CreateUrl(credentials.Server, UploadAction, parameters, true);
                    var bytes = webClient.UploadFile(url, "POST", zipFile);
                    response = Encoding.UTF8.GetString(bytes);
                }
                OnStatusChanged(100);

                // The catalog ID taken from the package is the fallback; Guid.Empty, meaning no
                // parseable ID, becomes null.
                string catalogId = info.CatalogID == Guid.Empty ? null : info.CatalogID.ToString();
                string workbookUrl = null;
                // The reply may be a JSON object with CatalogID and Url in either capitalisation,
                // or a JSON string holding the address. It may also be plain text, which is taken
                // as the address after trimming spaces and quotes. Any other JSON, such as an
                // array or a number, leaves the address null.
                if (!string.IsNullOrWhiteSpace(response))
                {
                    try
                    {
                        var token = JToken.Parse(response);
                        if (token is JObject)
                        {
                            catalogId = (string)token["CatalogID"] ?? (string)token["catalogID"] ?? catalogId;
                            workbookUrl = (string)token["Url"] ?? (string)token["url"];
                        }
                        else if (token.Type == JTokenType.String)
                        {
                            workbookUrl = (string)token;
                        }
                    }
                    catch (JsonReaderException)
                    {
                        workbookUrl = response.Trim().Trim('"');
                    }
                }

                if (LaunchAfterUpload && !string.IsNullOrEmpty(workbookUrl))
                {
                    try
                    {
                        // A browser that fails to open is only traced, so it does not turn a
                        // finished upload into a failed one.
                        Process.Start(workbookUrl);
                    }
                    catch (Exception ex)
                    {
                        TraceHelper.TraceWarning("UploadWorker: browser not started", ex);
                    }
                }

                UploadFinished?.Invoke(this, new UploadFinishedEventArgs(catalogId, workbookUrl, false));
            }
            catch (WebException ex) when (ex.Status == WebExceptionStatus.ConnectFailure || ex.Status == WebExceptionStatus.Timeout || ex.Status == WebExceptionStatus.NameResolutionFailure)
            {
                var unreachable = new ServerNotReachableException(Properties.Resources.DerServerIstNichtErreichbarBitteStellenSieSicherDas, ex);
                if (throwUnreachable)
                {
                    // The following catch clause of the same try does not catch this exception, so
                    // it reaches the caller of Upload; the finally block still removes the zip
                    // first.
                    throw new Exception(unreachable.Message, unreachable);
                }
                UploadFileFailed?.Invoke(this, new UploadFailedEventArgs(unreachable));
            }
            catch (Exception ex)
            {
                // Every other failure lands here, wrapped, including one thrown by a handler of
                // the progress or finished events.
                UploadFileFailed?.Invoke(this, new UploadFailedEventArgs(new UploadFailedException(ex.Message, ex)));
            }
            finally
            {
                try
                {
                    // An IOException on delete is ignored so it does not replace the upload's
                    // outcome; the temp file then stays behind.
                    if (File.Exists(zipFile))
                    {
                        File.Delete(zipFile);
                    }
                }
                catch (IOException)
                {
                }
            }
        }

        private UploadInfoModel CreateUploadInfo(WorkbookPackage package, string[] files)
        {
            // Field by field, each text value takes the Management setting when that is not null
            // and the package value otherwise; the group comes from GroupRead. The public flags
            // come only from the package and are false without one.
            var settings = _Management?.WorkbookSettings;
            var info = new UploadInfoModel
            {
                Titel = settings?.Title ?? package?.Title,
                Subtitle = settings?.Subtitle ?? package?.Subtitle,
                Description = settings?.Description ?? package?.Description,
                Category = settings?.Category ?? package?.Category,
                GroupName = settings?.GroupRead ?? package?.GroupName,
                PublicList = package != null && package.PublicList,
                PublicAccess = package != null && package.PublicAccess,
                Files = files,
            };
            Guid id;
            // Only a package ID that parses as a GUID is sent; otherwise CatalogID is left as the
            // model sets it.
            if (package != null && Guid.TryParse(package.ID, out id))
            {
                info.CatalogID = id;
            }
            return info;
        }

        private static WebClient CreateWebClient(Credentials credentials)
        {
            var webClient = new WebClient();
            webClient.Proxy = WebRequest.DefaultWebProxy;
            // With NTLM the Windows login is used unless a user name is given. In that case a
            // credential cache for the server address replaces it with that account, for NTLM
            // only. new Uri needs Server to be an absolute address.
            if (credentials.NTLM)
            {
                webClient.UseDefaultCredentials = true;
                if (!string.IsNullOrEmpty(credentials.Username))
                {
                    var cache = new CredentialCache();
                    cache.Add(new Uri(credentials.Server), "NTLM", new NetworkCredential(credentials.Username, credentials.Password, credentials.Domain));
                    webClient.Credentials = cache;
                }
            }
            // The access token and the API version go in custom headers on each request of this
            // client. The version is read from the assembly that defines WorkbookEntryModel.
            if (!string.IsNullOrEmpty(credentials.AccessToken))
            {
                webClient.Headers.Add("X-EV-AccessToken", credentials.AccessToken);
            }
            var assembly = Assembly.GetAssembly(typeof(WorkbookEntryModel));
            webClient.Headers.Add("X-API-Version", assembly.GetName().Version.ToString());
            return webClient;
        }

        private void OnStatusChanged(int percentage)
        {
            UploadFileStatusChanged?.Invoke(this, new UploadFileStatusChangedEventArgs(percentage));
        }
    }
}
