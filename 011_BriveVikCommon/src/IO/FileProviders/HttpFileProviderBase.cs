/*
 * Shared base for URL providers that keeps each remote file's FileProviderInfo in the Tag of its
 * FileCopyManager copy. StartUploadLocalCopy returns the info already attached, or attaches new
 * info that points at the copy's temp file. EndUploadLocalCopy resets only when the caller asks
 * for deletion. ResetLocalCopy unregisters the copy and deletes its temp file only when
 * DeleteLocalCopyAfterReset is set.
 */
using System;
using System.IO;
using System.Threading.Tasks;

namespace BriveVik.Common.IO.FileProviders
{
#nullable enable
  public abstract class HttpFileProviderBase : IFileProvider
  {
    /// <summary>
    /// When this is false, ResetLocalCopy does nothing unless the args ask for deletion.
    /// </summary>
    protected bool ShouldResetLocalCopy = true;
    public abstract bool CanHandle(string path);

    public abstract Task<FileProviderInfo> DownloadLocalCopyAsync(FileProviderArgs args);

    public FileProviderInfo StartUploadLocalCopy(FileProviderArgs args)
    {
      if (string.IsNullOrWhiteSpace(args.ExternalPath))
        throw new ArgumentNullException("ExternalPath");
      var fi = FileCopyManager.GetFileCopy(args.ExternalPath, trackFileChange: true, resetLocalCopy: false, out var newCreated);
      if (fi == null)
        throw new InvalidOperationException("20220531: fi==null");
      if (!newCreated)
      {
        // Only a copy that already existed can hand back its Tag; a newly created copy always gets
        // fresh info.
        if (fi?.Tag is FileProviderInfo fileProviderInfo)
          return fileProviderInfo;
      }

      FileProviderInfo fp = new FileProviderInfo() { IsLocalCopy = true, LocalFilename = fi!.TempFilename, OriginalFilename = fi.OrigFilename };
      fi.Tag = fp;
      return fp;
    }

    public abstract Task UploadLocalCopyAsync(FileProviderArgs args);

    public void EndUploadLocalCopy(FileProviderArgs args)
    {
      if (args.DeleteLocalCopyAfterReset)
      {
        ResetLocalCopy(args);
      }
    }

    public abstract Task<bool> CanOverwriteAsync(FileProviderArgs args);

    public void ResetLocalCopy(FileProviderArgs args)
    {
      // With both flags off, the copy stays registered. With ShouldResetLocalCopy on and no
      // deletion flag, the copy is unregistered but its temp file stays on disk.
      if (!ShouldResetLocalCopy && !args.DeleteLocalCopyAfterReset) return;
      if (string.IsNullOrWhiteSpace(args.ExternalPath))
        throw new ArgumentNullException("ExternalPath");
      var fi = FileCopyManager.RemoveFileCopy(args.ExternalPath);
      if (args.DeleteLocalCopyAfterReset)
      {
        if (!string.IsNullOrEmpty(fi?.TempFilename))
          try
          {
            // Delete failures are ignored, because the copy has already been unregistered either
            // way.
            File.Delete(fi!.TempFilename);
          }
          catch
          {
          }
      }
    }

    public abstract Task CreateDirectoryAsync(FileProviderArgs args);

    public abstract Task<bool> FileExistsAsync(FileProviderArgs args);

    public abstract Task<bool> DirectoryExistsAsync(FileProviderArgs args);
  }
}
