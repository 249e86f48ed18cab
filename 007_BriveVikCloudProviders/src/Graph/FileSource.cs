#nullable enable

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using BriveVik.Common.IO;
using BriveVik.Common.IO.FileProviders;
using BriveVik.Common.UIElements;
using Microsoft.Graph;

namespace BriveVik.Cloud.Providers.Graph
{
  /// <summary>
  /// OneDrive and SharePoint files addressed by their WebDAV URL. An item is reached through the
  /// Graph shares API ("u!" + URL-safe base64 of the URL); the Graph client comes from the
  /// GraphServiceCreator, which signs the user in.
  /// </summary>
  public class FileSource
  {
    /// <summary>
    /// Selects the item fields the providers read, among them the WebDAV URL, which Graph leaves
    /// out unless asked for.
    /// </summary>
    internal static readonly IEnumerable<Option> IncludeWebDav = new List<Option>
    {
      new QueryOption("$select", "id,name,eTag,size,webUrl,webDavUrl,file,folder,package,fileSystemInfo")
    };

    /// <summary>
    /// Host names of the WebDAV addresses of OneDrive (personal) and SharePoint/OneDrive for
    /// business.
    /// </summary>
    private static readonly string[] OneDriveHosts = { "d.docs.live.net" };
    private const string SharePointHostSuffix = ".sharepoint.com";

    private readonly GraphServiceCreator _creator;

    public FileSource(GraphServiceCreator creator)
    {
      _creator = creator ?? throw new ArgumentNullException(nameof(creator));
    }

    /// <summary>
    /// True for http(s) addresses on a OneDrive or SharePoint WebDAV host.
    /// </summary>
    public static bool CanOpen(string? path)
    {
      if (string.IsNullOrWhiteSpace(path))
        return false;
      if (!Uri.TryCreate(path, UriKind.Absolute, out var uri))
        return false;
      if (uri.Scheme != Uri.UriSchemeHttps && uri.Scheme != Uri.UriSchemeHttp)
        return false;

      var host = uri.Host.ToLowerInvariant();
      return OneDriveHosts.Contains(host) || host.EndsWith(SharePointHostSuffix, StringComparison.Ordinal);
    }

    public Task<GraphServiceClient> GraphServiceClient(IWindow? parentWindow)
    {
      return _creator.GetGraphServiceClient(parentWindow);
    }

    /// <summary>
    /// The share id of a WebDAV URL, as the Graph shares API takes it.
    /// </summary>
    internal static string ToShareId(string url)
    {
      return "u!" + url.ToUrlBase64();
    }

    internal static IDriveItemRequestBuilder ItemFromUrl(GraphServiceClient client, string url)
    {
      return client.Shares[ToShareId(url)].DriveItem;
    }

    /// <summary>
    /// Downloads the file to the local copy. With a known ETag the download is conditional: an
    /// unchanged file ends in a ServiceException with NotModified, which the provider handles.
    /// </summary>
    public async Task<HttpStatusCode> Download(FileProviderArgs args, FileProviderInfo info)
    {
      var client = await GraphServiceClient(args.ParentWindow).ConfigureAwait(false);
      var item = ItemFromUrl(client, args.ExternalPath);

      var metadata = await item.Request(IncludeWebDav).GetAsync(args.CancellationToken).ConfigureAwait(false);
      if (metadata == null)
        return HttpStatusCode.NotFound;
      if (metadata.File == null)
        return HttpStatusCode.NotFound;

      var options = new List<Option>();
      if (!string.IsNullOrEmpty(info.ETag) && info.LocalFilename != null && System.IO.File.Exists(info.LocalFilename))
        options.Add(new HeaderOption("If-None-Match", info.ETag));

      using (var content = await item.Content.Request(options).GetAsync(args.CancellationToken).ConfigureAwait(false))
      {
        if (content == null)
          return HttpStatusCode.NotFound;

        using (var fs = System.IO.File.Create(info.LocalFilename!))
        {
          await content.CopyToAsync(fs).ConfigureAwait(false);
        }
      }

      info.ETag = metadata.ETag;
      info.LastDownload = DateTime.UtcNow;
      return HttpStatusCode.OK;
    }

    /// <summary>
    /// Uploads the local copy. An existing file is replaced through its share id, a new file is
    /// written by name into its parent folder. The new ETag is kept on the info.
    /// </summary>
    public async Task Upload(FileProviderArgs args, FileProviderInfo? info, Stream content)
    {
      var client = await GraphServiceClient(args.ParentWindow).ConfigureAwait(false);

      DriveItem? existing = null;
      try
      {
        existing = await ItemFromUrl(client, args.ExternalPath).Request(IncludeWebDav).GetAsync(args.CancellationToken).ConfigureAwait(false);
      }
      catch (ServiceException ex) when (ex.StatusCode == HttpStatusCode.NotFound)
      {
      }

      DriveItem result;
      if (existing != null)
      {
        result = await ItemFromUrl(client, args.ExternalPath).Content.Request().PutAsync<DriveItem>(content, args.CancellationToken).ConfigureAwait(false);
      }
      else
      {
        var parent = UrlPath.GetDirectoryName(args.ExternalPath);
        var name = UrlPath.GetFileName(args.ExternalPath);
        result = await ItemFromUrl(client, parent).ItemWithPath(name).Content.Request().PutAsync<DriveItem>(content, args.CancellationToken).ConfigureAwait(false);
      }

      if (info != null && result != null)
      {
        info.ETag = result.ETag;
        info.LastDownload = DateTime.UtcNow;
      }
    }

    /// <summary>
    /// The local copy may overwrite the file when the file is gone or still has the ETag of the
    /// downloaded version.
    /// </summary>
    public async Task<bool> CanOverwrite(FileProviderArgs args, FileProviderInfo info)
    {
      var metadata = await Metadata(args).ConfigureAwait(false);
      if (metadata == null)
        return true;
      return string.Equals(metadata.ETag, info.ETag, StringComparison.Ordinal);
    }

    /// <summary>
    /// The item at the path, or null when it does not exist.
    /// </summary>
    public async Task<DriveItem?> Metadata(FileProviderArgs args)
    {
      var client = await GraphServiceClient(args.ParentWindow).ConfigureAwait(false);
      try
      {
        return await ItemFromUrl(client, args.ExternalPath).Request(IncludeWebDav).GetAsync(args.CancellationToken).ConfigureAwait(false);
      }
      catch (ServiceException ex) when (ex.StatusCode == HttpStatusCode.NotFound)
      {
        return null;
      }
    }

    public async Task CreateFolder(string parentFolder, string name, IWindow? parentWindow)
    {
      var client = await GraphServiceClient(parentWindow).ConfigureAwait(false);
      await ItemFromUrl(client, parentFolder).Children.Request()
        .AddAsync(new DriveItem { Name = name, Folder = new Folder() }).ConfigureAwait(false);
    }
  }
}
