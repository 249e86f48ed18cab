/*
 * Read-only provider for absolute URIs that are neither file nor UNC URIs, such as http.
 * FileCopyManager maps each URL to a temp file copy. A FileProviderInfo kept in that copy's Tag
 * holds the ETag, existence and download time between calls. While that info is under one minute
 * old, the cached result is returned without a request. After that, a GET is sent with
 * If-None-Match, so an unchanged resource answers 304 and the temp file is kept. Upload and
 * directory creation throw NotSupportedException.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using BriveVik.Common.Web;

namespace BriveVik.Common.IO.FileProviders
{
#nullable enable
  public class HttpFileProvider : HttpFileProviderBase
  {
    public HttpFileProvider() : base()
    {
      // With this off, ResetLocalCopy keeps downloaded copies and their cached ETag, unless the
      // caller sets DeleteLocalCopyAfterReset.
      ShouldResetLocalCopy = false;
    }

    public override bool CanHandle(string path)
    {
      if (Uri.TryCreate(path, UriKind.Absolute, out var uri))
      {
        if (!uri.IsFile && !uri.IsUnc)
          return true;
      }
      return false;
    }

    /// <summary>
    /// Virtual hook called once for each download or existence check, so a subclass can supply a
    /// client set up for the given path.
    /// </summary>
    protected virtual HttpClient CreateHttpClient(string path)
    {
      HttpClient httpClient = RequestHelper.CreateDefaultHttpClient();
      return httpClient;
    }

    public override async Task<FileProviderInfo> DownloadLocalCopyAsync(FileProviderArgs args)
    {
      if (string.IsNullOrWhiteSpace(args.ExternalPath))
        throw new ArgumentNullException("ExternalPath");
      var fi = FileCopyManager.GetFileCopy(args.ExternalPath, trackFileChange: true, resetLocalCopy: false, out var newCreated);
      if (fi == null)
        throw new InvalidOperationException();
      FileProviderInfo? fileProviderInfo = null;
      // An existing copy reuses its cached info, and if that info was downloaded less than a
      // minute ago it is returned without any request.
      if (!newCreated)
      {
        if (fi.Tag is FileProviderInfo fp)
        {
          fileProviderInfo = fp;
          if (fp.CheckIsLocalCopyValid())
            return fp;
        }
      }
      if (fileProviderInfo == null)
        fileProviderInfo = new FileProviderInfo() { IsLocalCopy = true, LocalFilename = fi.TempFilename, OriginalFilename = fi.OrigFilename };
      fileProviderInfo.Exception = null;
      if (args.Progress != null)
      {
        args.Progress.Progress(new Interfaces.ProgressOperationArgs() { ProgressMarquee = true });
      }
      var httpClient = CreateHttpClient(args.ExternalPath);
      // The stored ETag lets the server answer 304 Not Modified instead of sending the body again.
      if (!string.IsNullOrEmpty(fileProviderInfo.ETag))
      {
        httpClient.DefaultRequestHeaders.Add("if-none-match", fileProviderInfo.ETag ?? "");
      }

      using HttpResponseMessage resp = await httpClient.GetAsync(args.ExternalPath, HttpCompletionOption.ResponseHeadersRead, args.CancellationToken).ConfigureAwait(continueOnCapturedContext: false);

      if (resp.IsSuccessStatusCode)
      {
        // The ETag and validity are cleared before the temp file is overwritten. If the copy then
        // throws, reused info stays marked invalid instead of vouching for a half-written file.
        fileProviderInfo.ETag = null;
        fileProviderInfo.IsLocalCopyValid = false;
        using (Stream stream = await resp.Content.ReadAsStreamAsync())
        using (FileStream f = File.Create(fi.TempFilename))
        {
          await stream.CopyToAsync(f).ConfigureAwait(continueOnCapturedContext: false);
        }
        fileProviderInfo.ETag = resp.Headers.ETag?.ToString();
        fileProviderInfo.LastDownload = DateTime.UtcNow;
        fileProviderInfo.SetExists(true);
        fileProviderInfo.IsLocalCopyValid = true;
      }
      else
      {
        try
        {
          // The exception is thrown and caught at once, so it has a stack trace when it is stored
          // in Exception or rethrown.
          throw new HttpRequestException($"Request failed with status code {(int)resp.StatusCode} {resp.StatusCode}");
        }
        catch (Exception ex)
        {
          var httpStatus = resp.StatusCode;
          switch (httpStatus)
          {
            // For 304 the temp file is still current: only the download time is refreshed, and
            // IsLocalCopyValid keeps its earlier value.
            case System.Net.HttpStatusCode.NotModified:
              fileProviderInfo.LastDownload = DateTime.UtcNow;
              break;
            // For 404 the info records that the file does not exist and keeps the exception
            // instead of throwing, so the call still returns normally.
            case System.Net.HttpStatusCode.NotFound:
              fileProviderInfo.SetExists(false);
              fileProviderInfo.Exception = ex;
              break;
            // Any other failing status goes back to the caller, and the info is not written back
            // to Tag.
            default:
              throw ex;
          }
        }
      }

      fi.Tag = fileProviderInfo;
      fi.TrackFileChanged = false;
      return fileProviderInfo;
    }

    /// <summary>
    /// Existence uses the same one-minute cache. A fresh check sends a GET that reads only the
    /// headers, and any non-success status counts as not existing.
    /// </summary>
    public override async Task<bool> FileExistsAsync(FileProviderArgs args)
    {
      if (string.IsNullOrWhiteSpace(args.ExternalPath))
        throw new ArgumentNullException("ExternalPath");
      var fi = FileCopyManager.GetFileCopy(args.ExternalPath, trackFileChange: true, resetLocalCopy: false, out var newCreated);
      if (fi == null)
        throw new InvalidOperationException();
      FileProviderInfo? fileProviderInfo = null;
      if (!newCreated)
      {
        if (fi.Tag is FileProviderInfo fp)
        {
          fileProviderInfo = fp;
          if (fp.CheckExistsValid())
            return fp.Exists!.Value;
        }
      }

      if (fileProviderInfo == null)
        fileProviderInfo = new FileProviderInfo() { IsLocalCopy = true, LocalFilename = fi.TempFilename, OriginalFilename = fi.OrigFilename };
      fileProviderInfo.Exception = null;
      if (args.Progress != null)
      {
        args.Progress.Progress(new Interfaces.ProgressOperationArgs() { ProgressMarquee = true });
      }
      var httpClient = CreateHttpClient(args.ExternalPath);
      using HttpResponseMessage resp = await httpClient.GetAsync(args.ExternalPath, HttpCompletionOption.ResponseHeadersRead, args.CancellationToken).ConfigureAwait(continueOnCapturedContext: false);
      if (resp.IsSuccessStatusCode)
      {
        fileProviderInfo.SetExists(true);
      }
      else
      {
        fileProviderInfo.SetExists(false);
      }

      fi.Tag = fileProviderInfo;
      fi.TrackFileChanged = false;
      return fileProviderInfo.Exists!.Value;
    }

    public override Task<bool> DirectoryExistsAsync(FileProviderArgs args)
    {
      return Task.FromResult(false);
    }

    /// <summary>
    /// Remote files are never reported as overwritable.
    /// </summary>
    public override Task<bool> CanOverwriteAsync(FileProviderArgs args)
    {
      return Task.FromResult(false);
    }

    public override Task UploadLocalCopyAsync(FileProviderArgs args)
    {
      throw new NotSupportedException();
    }

    public override Task CreateDirectoryAsync(FileProviderArgs args)
    {
      throw new NotSupportedException();
    }
  }
}
