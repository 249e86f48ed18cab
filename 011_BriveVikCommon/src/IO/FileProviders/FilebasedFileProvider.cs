/*
 * File provider that works on the local file system in place. The external path serves as both the
 * local and the original filename, so no copy is made, and upload, end-upload and reset do
 * nothing. CanHandle accepts every path. Existence checks go straight to File, FileHelper and
 * Directory, and every async method completes synchronously.
 */
using System.IO;
using System.Threading.Tasks;

namespace BriveVik.Common.IO.FileProviders
{
#nullable enable
  public class FilebasedFileProvider : IFileProvider
  {
    public bool CanHandle(string path)
    {
      return true;
    }

    public virtual Task<FileProviderInfo> DownloadLocalCopyAsync(FileProviderArgs args)
    {
      bool exists = File.Exists(args.ExternalPath);
      // Writeability is probed only for files that exist, so a missing file reports false for both
      // flags.
      bool isWriteable = exists && IsFileWriteable(args.ExternalPath);
      return Task.FromResult(new FileProviderInfo
      {
        IsLocalCopy = false,
        LocalFilename = args.ExternalPath,
        OriginalFilename = args.ExternalPath,
        Exists = exists,
        IsFileWriteable = isWriteable,
      });
    }

    public virtual FileProviderInfo StartUploadLocalCopy(FileProviderArgs args)
    {
      bool exists = File.Exists(args.ExternalPath);
      bool isWriteable = exists && IsFileWriteable(args.ExternalPath);
      return new FileProviderInfo
      {
        IsLocalCopy = false,
        LocalFilename = args.ExternalPath,
        OriginalFilename = args.ExternalPath,
        Exists = exists,
        IsFileWriteable = isWriteable,
      };
    }

    public virtual Task UploadLocalCopyAsync(FileProviderArgs args)
    {
      return Task.CompletedTask;
    }

    public virtual void EndUploadLocalCopy(FileProviderArgs args)
    {
    }

    public virtual Task<bool> CanOverwriteAsync(FileProviderArgs args)
    {
      return Task.FromResult(true);
    }

    public virtual void ResetLocalCopy(FileProviderArgs args)
    {
    }

    /// <summary>
    /// A file counts as writeable only if it has a name, lacks the ReadOnly attribute and can be
    /// opened for read-write while sharing read access. Any exception, such as a missing file,
    /// denied access or another process holding it, gives false.
    /// </summary>
    public static bool IsFileWriteable(string? filename)
    {
      try
      {
        if (string.IsNullOrEmpty(filename))
          return false;
        FileAttributes fileAttributes = File.GetAttributes(filename);
        if ((fileAttributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
          return false;
        // The open attempt is itself the test, so the stream is closed right away.
        FileStream fileStream = new(filename, FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
        fileStream.Close();
      }
      catch
      {
        return false;
      }
      return true;
    }

    public Task CreateDirectoryAsync(FileProviderArgs args)
    {
      Directory.CreateDirectory(args.ExternalPath);
      return Task.CompletedTask;
    }

    public Task<bool> FileExistsAsync(FileProviderArgs args)
    {
      bool exist = FileHelper.Exists(args.ExternalPath);
      return Task.FromResult(exist);
    }

    public Task<bool> DirectoryExistsAsync(FileProviderArgs args)
    {
      bool exist = Directory.Exists(args.ExternalPath);
      return Task.FromResult(exist);
    }
  }
}
