/*
 * Mirrors remote files from a Graph-backed source into local temp copies and writes them back,
 * with all network work done through one FileSource. Each operation looks up the temp copy for the
 * external path through FileCopyManager and keeps a FileProviderInfo in that copy's Tag, so
 * download, upload, the overwrite check and the existence check share cached state about existence
 * and validity. Upload and the overwrite check read the info that a download or file existence
 * check attached earlier. Remote work needs GlobalConfig.UserInteractive: without it, download and
 * existence checks report a missing file, folder creation does nothing, and upload and the
 * overwrite check throw.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.Graph;
using File = System.IO.File;
using Microsoft.Identity.Client;
using BriveVik.Cloud.Providers.Graph;
using BriveVik.Common;
using BriveVik.Common.Interfaces;
using BriveVik.Common.IO;
using BriveVik.Common.IO.FileProviders;
using BriveVik.Common.Logging;

namespace BriveVik.Cloud.Providers.EasyMap;

public class MsCloudFileProvider : HttpFileProviderBase
{
    /// <summary>
    /// The only path to the remote service; built once per provider from the shared
    /// GraphServiceCreator instance.
    /// </summary>
    private readonly FileSource _source;
        
    public MsCloudFileProvider()
    {
        _source = new FileSource(GraphServiceCreator.Instance);
        // Set to false, matching the resetLocalCopy: false passed to every GetFileCopy call in
        // this class.
        ShouldResetLocalCopy = false;
    }

    public override bool CanHandle(string path)
    {
        return FileSource.CanOpen(path);
    }

    public override async Task<FileProviderInfo> DownloadLocalCopyAsync(FileProviderArgs args)
    {
        if (String.IsNullOrWhiteSpace(args.ExternalPath))
            throw new ArgumentNullException(nameof(args.ExternalPath));

        // Returns without touching the temp copy or the network, so no cached info is created
        // here.
        if (!GlobalConfig.UserInteractive)
            return new FileProviderInfo() { Exists = false, IsLocalCopyValid = false, IsFileWriteable = false, OriginalFilename = args.ExternalPath };

        var tempCopyFileInfo = FileCopyManager.GetFileCopy(args.ExternalPath!, trackFileChange: true, resetLocalCopy: false, out var isNewCopy);

        if (tempCopyFileInfo is null)
            throw new InvalidOperationException();

        FileProviderInfo? fileProviderInfo = null;
        
        // Cached info is reused only for an existing copy: a still-valid local copy, or a valid
        // result that says the file is missing, returns at once with no request; otherwise the
        // same info object is refreshed below.
        if (!isNewCopy && tempCopyFileInfo.Tag is FileProviderInfo fileInfo)
        {
            fileProviderInfo = fileInfo;
            
            if (fileInfo.CheckIsLocalCopyValid())
                return fileInfo;
            
            if (fileInfo.CheckExistsValid() && !fileInfo.Exists.Value)
                return fileInfo;
        }

        args.Progress?.Progress(new ProgressOperationArgs() { ProgressMarquee = true });

        // Built only when nothing was cached, pointing at the temp file that the download fills.
        fileProviderInfo ??= new FileProviderInfo()
        {
            IsLocalCopy = true,
            LocalFilename = tempCopyFileInfo.TempFilename,
            OriginalFilename = tempCopyFileInfo.OrigFilename
        };

        try
        {
            // Cleared so that an error stored by an earlier failed attempt does not outlive a
            // successful retry.
            fileProviderInfo.Exception = null;

            var result = await _source.Download(args, fileProviderInfo).ConfigureAwait(false);
            
            if (Helpers.Ok(result))
            {
                fileProviderInfo.SetExists(true);
                fileProviderInfo.IsFileWriteable = true;
                fileProviderInfo.IsLocalCopyValid = true;
            }

            // This FileNotFoundException is not a ServiceException, so it escapes the catch and
            // skips the Tag assignment below; a newly built info is then not cached, while a
            // cached one has already been marked missing.
            if (result == System.Net.HttpStatusCode.NotFound)
            {
                fileProviderInfo.SetExists(false);
                fileProviderInfo.IsLocalCopyValid = false;
                throw new FileNotFoundException(args.Name);
            }
        }
        catch (ServiceException e1)
        {
            switch (e1.StatusCode)
            {
                // NotModified arrives as an exception but means the local copy is current, so only
                // the download time is stamped.
                case System.Net.HttpStatusCode.NotModified:
                    // We are cool.
                    fileProviderInfo.LastDownload = DateTime.UtcNow;
                    break;
                // Forbidden and NotFound are stored on the info rather than thrown, so the caller
                // gets Exists false with the cause attached.
                case System.Net.HttpStatusCode.Forbidden:
                case System.Net.HttpStatusCode.NotFound:
                    fileProviderInfo.SetExists(false);
                    fileProviderInfo.IsLocalCopyValid = false;
                    fileProviderInfo.Exception = e1;
                    break;
                // Any other status is rethrown and the Tag is left unchanged.
                default: throw;
            }
        }

        // Caches the info for later calls and stops change tracking on this copy.
        tempCopyFileInfo.Tag = fileProviderInfo;
        tempCopyFileInfo.TrackFileChanged = false;
        
        return fileProviderInfo;
    }

    public override async Task UploadLocalCopyAsync(FileProviderArgs args)
    {
        if (String.IsNullOrWhiteSpace(args.ExternalPath))
            throw new ArgumentNullException(nameof(args.ExternalPath));

        if (!GlobalConfig.UserInteractive)
            throw new InvalidOperationException("20221117: Service not allowed");

        if (FileCopyManager.GetFileCopy(args.ExternalPath!, trackFileChange: false, resetLocalCopy: false, out _) is not { } tempCopyFileInfo)
            throw new InvalidOperationException("20220531: FileProviderInfo==null");

        // The Tag is null when neither a download nor a file existence check has run; the upload
        // then proceeds with a null info, and the state update below is skipped.
        var fp = (FileProviderInfo)tempCopyFileInfo.Tag;
        
        args.Progress?.Progress(new ProgressOperationArgs() { ProgressMarquee = true });

        // The temp file is streamed as the body, and the using declaration closes it when the
        // method ends.
        using var fs = File.OpenRead(tempCopyFileInfo.TempFilename);
        await _source.Upload(args, fp, fs);

        if (fp != null)
        {
            fp.IsLocalCopyValid = true;
            fp.SetExists(true);
            fp.IsFileWriteable = true;
        }
    }
        
    public override async Task<bool> CanOverwriteAsync(FileProviderArgs args)
    {
        if (String.IsNullOrWhiteSpace(args.ExternalPath))
            throw new ArgumentNullException(nameof(args.ExternalPath));
            
        if (!GlobalConfig.UserInteractive)
            throw new InvalidOperationException("20221117: Service not allowed");
            
        var tempCopyFileInfo = FileCopyManager.GetFileCopy(args.ExternalPath!, trackFileChange: false, resetLocalCopy: false, out _);
            
        // With no temp copy or no ETag, there is nothing to compare against, so overwriting is
        // allowed without asking the service.
        if (tempCopyFileInfo is null)
            return true;

        FileProviderInfo fp = null;
            
        if (tempCopyFileInfo.Tag is FileProviderInfo info)
            fp = info;

        if (fp?.ETag == null)
            return true;

        args.Progress?.Progress(new ProgressOperationArgs() { ProgressMarquee = true });

        // Otherwise the service decides, using the cached info and its ETag.
        return await _source.CanOverwrite(args, fp).ConfigureAwait(false);
    }
        
    public override Task<bool> FileExistsAsync(FileProviderArgs args)
    {
        return Exists(args, false);
    }
        
    public override Task<bool> DirectoryExistsAsync(FileProviderArgs args)
    {
        return Exists(args, true);
    }
        
    /// <summary>
    /// Shared by the file and folder checks; directory selects which kind of item counts as
    /// existing.
    /// </summary>
    private async Task<bool> Exists(FileProviderArgs args, bool directory)
    {
        if (!GlobalConfig.UserInteractive)
            return false;
        
        if (String.IsNullOrWhiteSpace(args.ExternalPath))
            throw new ArgumentNullException(nameof(args.ExternalPath));

        var tempCopyFileInfo = FileCopyManager.GetFileCopy(args.ExternalPath!, trackFileChange: true, resetLocalCopy: false, out var isNewCopy);

        if (tempCopyFileInfo is null)
            throw new InvalidOperationException();

        FileProviderInfo? fileProviderInfo = null;
        
        // A cached existence result, when still valid, is returned without a request. The cache
        // holds file results only, so folder checks always ask the service.
        if (!directory && !isNewCopy && tempCopyFileInfo.Tag is FileProviderInfo fileInfo)
        {
            fileProviderInfo = fileInfo;
            
            if (fileInfo.CheckExistsValid())
                return fileInfo.Exists!.Value;
        }

        if (fileProviderInfo is null)
        {
            fileProviderInfo = new FileProviderInfo()
            {
                IsLocalCopy = true,
                LocalFilename = tempCopyFileInfo.TempFilename,
                OriginalFilename = tempCopyFileInfo.OrigFilename
            };
        
            // A fresh info for a file check is attached straight away so the outcome of this check
            // is cached even when the request fails.
            if (!directory)
                tempCopyFileInfo.Tag = fileProviderInfo;
            // Change tracking is turned off for folder checks too, even though their info is not
            // cached.
            tempCopyFileInfo.TrackFileChanged = false;
        }

        args.Progress?.Progress(new ProgressOperationArgs() { ProgressMarquee = true });

        try
        {
            var di = await _source.Metadata(args).ConfigureAwait(false);
            
            if (di is not null)
            {
                // The item must be of the requested kind: metadata for a folder asked about as a
                // file yields false.
                fileProviderInfo.SetExists(!directory && di.File != null ||
                                           directory && di.Folder != null);
            }
            else
            {
                fileProviderInfo.SetExists(false);
            }

            return fileProviderInfo.Exists!.Value;
        }
        catch (Exception e)
        {
            // Any failure is reported and treated as missing; for a file check, the cached info
            // now records a missing file.
            TraceHelper.TraceAndReportError(e, true, true);
            fileProviderInfo.SetExists(false);
            return false;
        }
    }
        
    public override async Task CreateDirectoryAsync(FileProviderArgs args)
    {
        if (!GlobalConfig.UserInteractive)
            return;
        
        if (String.IsNullOrWhiteSpace(args.ExternalPath))
            throw new ArgumentNullException(nameof(args.ExternalPath));
            
        // The path is split into parent and name because the service creates a folder by name
        // under its parent.
        var folderName = UrlPath.GetFileName(args.ExternalPath!);
        var folderParent = UrlPath.GetDirectoryName(args.ExternalPath!);

        args.Progress?.Progress(new ProgressOperationArgs() { ProgressMarquee = true });

        await _source.CreateFolder(folderParent, folderName, args.ParentWindow);
    }
}
