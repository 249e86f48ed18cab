// Stand-in for Microsoft.Graph (SDK v4): the drive behind the stand-in client. It is a local folder
// (environment variable MSGRAPH_STANDIN_ROOT, else "Microsoft.Graph.StandIn/OneDrive" in the user's
// local application data). Items carry WebDAV URLs in the form of OneDrive's WebDAV addresses
// (base: MSGRAPH_STANDIN_WEBDAV, else "https://d.docs.live.net/local/"); no request leaves the machine.
// Share ids are "u!" + URL-safe base64 of such a URL, as the Graph shares API takes them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace Microsoft.Graph
{
    internal sealed class LocalDrive
    {
        public static string DefaultRootFolder
        {
            get
            {
                var root = Environment.GetEnvironmentVariable("MSGRAPH_STANDIN_ROOT");
                if (string.IsNullOrEmpty(root))
                {
                    root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Microsoft.Graph.StandIn", "OneDrive");
                }
                return root;
            }
        }

        static string WebDavBase
        {
            get
            {
                var url = Environment.GetEnvironmentVariable("MSGRAPH_STANDIN_WEBDAV");
                if (string.IsNullOrEmpty(url)) url = "https://d.docs.live.net/local/";
                return url.EndsWith("/") ? url : url + "/";
            }
        }

        readonly string _root;

        public LocalDrive(string root)
        {
            _root = Path.GetFullPath(root);
            Directory.CreateDirectory(_root);
        }

        public static string Combine(string relativePath, string path)
        {
            var a = (relativePath ?? "").Trim('/');
            var b = (path ?? "").Trim('/');
            if (a.Length == 0) return b;
            if (b.Length == 0) return a;
            return a + "/" + b;
        }

        /// <summary>
        /// Turns a share id ("u!" + URL-safe base64 of a WebDAV URL) into a path relative to the drive.
        /// </summary>
        public string ResolveShareId(string shareId)
        {
            if (string.IsNullOrEmpty(shareId) || !shareId.StartsWith("u!"))
                throw NotFound("Invalid share id.");

            string url;
            try
            {
                var b64 = shareId.Substring(2).Replace('_', '/').Replace('-', '+');
                switch (b64.Length % 4)
                {
                    case 2: b64 += "=="; break;
                    case 3: b64 += "="; break;
                }
                url = Encoding.UTF8.GetString(Convert.FromBase64String(b64));
            }
            catch (FormatException)
            {
                throw NotFound("Invalid share id.");
            }

            if (!url.StartsWith(WebDavBase, StringComparison.OrdinalIgnoreCase))
            {
                // The root itself may be given without the closing slash.
                if (string.Equals(url.TrimEnd('/') + "/", WebDavBase, StringComparison.OrdinalIgnoreCase))
                    return "";
                throw NotFound("The item is not on this drive.");
            }

            var relative = url.Substring(WebDavBase.Length);
            return string.Join("/", relative.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Select(Uri.UnescapeDataString));
        }

        string FullPath(string relativePath)
        {
            var parts = (relativePath ?? "").Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Any(p => p == ".." || p == "."))
                throw NotFound("Invalid path.");
            return parts.Length == 0 ? _root : Path.Combine(_root, Path.Combine(parts));
        }

        string WebDavUrl(string relativePath)
        {
            var parts = (relativePath ?? "").Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            return WebDavBase + string.Join("/", parts.Select(Uri.EscapeDataString));
        }

        /// <summary>
        /// A tag is the last write time in ticks and the length, both in hex, joined by a dash and
        /// quoted, for example "...-10" for a 16-byte file; ETags from the service are opaque
        /// strings, not built from these values.
        /// </summary>
        static string ETagOf(System.IO.FileSystemInfo info)
        {
            long length = info is FileInfo fi ? fi.Length : 0;
            return "\"" + info.LastWriteTimeUtc.Ticks.ToString("x") + "-" + length.ToString("x") + "\"";
        }

        DriveItem ToItem(string relativePath, System.IO.FileSystemInfo info)
        {
            // Id is the drive-relative path, so it changes when an item is moved or renamed, while
            // service item ids are opaque and stay with the item; WebUrl is also set to the WebDAV
            // URL rather than a browser link.
            var item = new DriveItem
            {
                Id = relativePath,
                Name = relativePath.Length == 0 ? "root" : info.Name,
                ETag = ETagOf(info),
                WebDavUrl = WebDavUrl(relativePath),
                FileSystemInfo = new FileSystemInfo
                {
                    CreatedDateTime = new DateTimeOffset(info.CreationTimeUtc),
                    LastAccessedDateTime = new DateTimeOffset(info.LastAccessTimeUtc),
                    LastModifiedDateTime = new DateTimeOffset(info.LastWriteTimeUtc)
                }
            };
            item.WebUrl = item.WebDavUrl;
            if (info is FileInfo file)
            {
                // The file facet gets no MimeType, which the service fills in for files.
                item.File = new File();
                item.Size = file.Length;
            }
            else
            {
                item.Folder = new Folder { ChildCount = ((DirectoryInfo)info).EnumerateFileSystemInfos().Count() };
            }
            return item;
        }

        public DriveItem GetItem(string relativePath)
        {
            var full = FullPath(relativePath);
            if (System.IO.File.Exists(full)) return ToItem(relativePath, new FileInfo(full));
            if (Directory.Exists(full)) return ToItem(relativePath, new DirectoryInfo(full));
            throw NotFound("The resource could not be found.");
        }

        public IEnumerable<DriveItem> GetChildren(string relativePath)
        {
            var full = FullPath(relativePath);
            if (!Directory.Exists(full)) throw NotFound("The resource could not be found.");
            return new DirectoryInfo(full).EnumerateFileSystemInfos()
                .OrderBy(i => i.Name, StringComparer.OrdinalIgnoreCase)
                .Select(i => ToItem(Combine(relativePath, i.Name), i))
                .ToList();
        }

        public DriveItem AddChild(string relativePath, DriveItem driveItem)
        {
            var parent = FullPath(relativePath);
            if (!Directory.Exists(parent)) throw NotFound("The resource could not be found.");
            if (driveItem == null || string.IsNullOrEmpty(driveItem.Name) || driveItem.Name.IndexOfAny(new[] { '/', '\\' }) >= 0)
                throw new ServiceException(new Error { Code = "invalidRequest", Message = "Invalid name." }, null, HttpStatusCode.BadRequest);

            var childPath = Combine(relativePath, driveItem.Name);
            var full = FullPath(childPath);
            if (System.IO.File.Exists(full) || Directory.Exists(full))
                throw new ServiceException(new Error { Code = "nameAlreadyExists", Message = "An item with this name already exists." }, null, HttpStatusCode.Conflict);

            if (driveItem.Folder != null)
            {
                Directory.CreateDirectory(full);
            }
            else
            {
                System.IO.File.WriteAllBytes(full, new byte[0]);
            }
            return GetItem(childPath);
        }

        /// <summary>
        /// The content of a file. With If-None-Match equal to the current ETag the service answers
        /// 304, which the SDK raises as a ServiceException.
        /// </summary>
        public Stream OpenContent(string relativePath, string ifNoneMatch)
        {
            var full = FullPath(relativePath);
            if (!System.IO.File.Exists(full)) throw NotFound("The resource could not be found.");
            if (!string.IsNullOrEmpty(ifNoneMatch) && ifNoneMatch == ETagOf(new FileInfo(full)))
                throw new ServiceException(new Error { Code = "notModified", Message = "Not modified." }, null, HttpStatusCode.NotModified);
            return new MemoryStream(System.IO.File.ReadAllBytes(full));
        }

        /// <summary>
        /// Writes (creates or replaces) a file. With If-Match the file must still have that ETag (412 otherwise).
        /// </summary>
        public DriveItem WriteContent(string relativePath, Stream content, string ifMatch)
        {
            var full = FullPath(relativePath);
            if (Directory.Exists(full))
                throw new ServiceException(new Error { Code = "invalidRequest", Message = "The item is a folder." }, null, HttpStatusCode.BadRequest);
            if (!Directory.Exists(Path.GetDirectoryName(full)))
                throw NotFound("The parent folder could not be found.");
            if (!string.IsNullOrEmpty(ifMatch) && System.IO.File.Exists(full) && ifMatch != ETagOf(new FileInfo(full)))
                throw new ServiceException(new Error { Code = "resourceModified", Message = "ETag does not match current item's value." }, null, HttpStatusCode.PreconditionFailed);

            using (var fs = System.IO.File.Create(full))
            {
                content.CopyTo(fs);
            }
            return GetItem(relativePath);
        }

        static ServiceException NotFound(string message)
        {
            return new ServiceException(new Error { Code = "itemNotFound", Message = message }, null, HttpStatusCode.NotFound);
        }
    }
}
