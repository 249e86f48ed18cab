using System.Threading.Tasks;
using BriveVik.Common.IO.FileProviders;

namespace BriveVik.Common.IO
{
    /// <summary>
    /// Abstraction over a file store that works through local copies. StartUploadLocalCopy and
    /// EndUploadLocalCopy bracket an upload.
    /// </summary>
    public interface IFileProvider
    {
        /// <summary>
        /// Return true if this file provider can retrieve the file from the specified path
        /// </summary>
        bool CanHandle (string path);

        /// <summary>
        /// Download a copy of the file to the local file system if file does not already exist
        /// </summary>
        Task<FileProviderInfo> DownloadLocalCopyAsync (FileProviderArgs args);

        /// <summary>
        /// Start to upload a copy of the file from the local file system to the remote file
        /// system not overriding an existing file
        /// </summary>
        FileProviderInfo StartUploadLocalCopy(FileProviderArgs args);

        /// <summary>
        /// Upload a copy of the file from the local file system to the remote file
        /// system not overriding an existing file
        /// </summary>
        Task UploadLocalCopyAsync (FileProviderArgs args);

        /// <summary>
        /// Return true if a file can be overwritten
        /// </summary>
        Task<bool> CanOverwriteAsync (FileProviderArgs args);

        /// <summary>
        /// End uploading a copy of the file from the local file system to the remote file system
        /// </summary>
        void EndUploadLocalCopy (FileProviderArgs args);

        /// <summary>
        /// Asynchronously creates the directory described by args.
        /// </summary>
        Task CreateDirectoryAsync (FileProviderArgs args);

        /// <summary>
        /// Synchronous reset of the local copy for the file in args.
        /// </summary>
        void ResetLocalCopy (FileProviderArgs args);

        /// <summary>
        /// Asynchronous existence test for the file in args.
        /// </summary>
        Task<bool> FileExistsAsync (FileProviderArgs args);

        /// <summary>
        /// Asynchronous existence test for the directory in args.
        /// </summary>
        Task<bool> DirectoryExistsAsync (FileProviderArgs args);
    }
}
