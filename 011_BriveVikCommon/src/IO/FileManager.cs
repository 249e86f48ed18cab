using System;
using System.Reflection;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using BriveVik.Common.Interfaces;
using BriveVik.Common.IO.FileProviders;
using BriveVik.Common.UIElements;

namespace BriveVik.Common.IO
{
    /// <summary>
    /// Entry point for opening and saving files whatever their location: each call goes to the
    /// first file provider that can handle the path (cloud or web providers), and plain file
    /// system paths to the FilebasedFileProvider. The providers are the IFileProvider classes of
    /// the program, made once on first use.
    /// </summary>
    public class FileManager
    {
        private static readonly Lazy<FileManager> s_Instance = new Lazy<FileManager>(() => new FileManager());

        public static FileManager Instance
        {
            get { return s_Instance.Value; }
        }

        private readonly Lazy<List<IFileProvider>> m_Providers = new Lazy<List<IFileProvider>>(CreateProviders);

        private FileManager()
        {
            FileEnumerators = new List<IFileEnumerator>();
        }

        /// <summary>
        /// The sources the file dialogs browse besides the file system (e.g. OneDrive,
        /// SharePoint); a cloud provider adds its enumerators here.
        /// </summary>
        public List<IFileEnumerator> FileEnumerators { get; private set; }

        /// <summary>
        /// Specialised providers first (in name order), the generic HTTP provider after them, the
        /// file system provider last, since it accepts every path.
        /// </summary>
        private static List<IFileProvider> CreateProviders()
        {
            var special = new List<IFileProvider>();
            Type[] all;
            try
            {
                all = typeof(FileManager).Assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                // Types whose base lives in an assembly this runtime lacks (WPF under Mono) can't be loaded.
                all = ex.Types.Where(t => t != null).ToArray();
            }
            var types = all
                .Where(t => typeof(IFileProvider).IsAssignableFrom(t) && t.IsClass && !t.IsAbstract
                            && t != typeof(HttpFileProvider) && t != typeof(FilebasedFileProvider)
                            && t.GetConstructor(Type.EmptyTypes) != null)
                .OrderBy(t => t.FullName, StringComparer.Ordinal);
            foreach (var t in types)
            {
                try
                {
                    special.Add((IFileProvider)Activator.CreateInstance(t));
                }
                catch (Exception ex)
                {
                    Trace.TraceError("File provider {0} not available: {1}", t.FullName, ex.GetBaseException().Message);
                }
            }
            special.Add(new HttpFileProvider());
            special.Add(new FilebasedFileProvider());
            return special;
        }

        private IFileProvider GetProvider(string path)
        {
            foreach (var provider in m_Providers.Value)
            {
                try
                {
                    if (provider.CanHandle(path))
                    {
                        return provider;
                    }
                }
                catch (Exception ex)
                {
                    Trace.TraceError("File provider {0}: {1}", provider.GetType().FullName, ex.Message);
                }
            }
            return m_Providers.Value.Last();
        }

        private IFileProvider GetProvider(FileProviderArgs args)
        {
            if (args == null)
            {
                throw new ArgumentNullException(nameof(args));
            }
            return GetProvider(args.ExternalPath);
        }

        /// <summary>
        /// Runs the provider's task off the UI thread's synchronization context and waits for it.
        /// </summary>
        private static T Wait<T>(Func<Task<T>> action)
        {
            return Task.Run(action).GetAwaiter().GetResult();
        }

        private static void Wait(Func<Task> action)
        {
            Task.Run(action).GetAwaiter().GetResult();
        }

        public Task<FileProviderInfo> DownloadLocalCopyAsync(FileProviderArgs args)
        {
            return GetProvider(args).DownloadLocalCopyAsync(args);
        }

        public FileProviderInfo StartUploadLocalCopy(FileProviderArgs args)
        {
            return GetProvider(args).StartUploadLocalCopy(args);
        }

        public Task UploadLocalCopyAsync(FileProviderArgs args)
        {
            return GetProvider(args).UploadLocalCopyAsync(args);
        }

        public void EndUploadLocalCopy(FileProviderArgs args)
        {
            GetProvider(args).EndUploadLocalCopy(args);
        }

        public Task<bool> CanOverwriteAsync(FileProviderArgs args)
        {
            return GetProvider(args).CanOverwriteAsync(args);
        }

        public Task CreateDirectoryAsync(FileProviderArgs args)
        {
            return GetProvider(args).CreateDirectoryAsync(args);
        }

        public Task<bool> FileExistsAsync(FileProviderArgs args)
        {
            return GetProvider(args).FileExistsAsync(args);
        }

        public Task<bool> DirectoryExistsAsync(FileProviderArgs args)
        {
            return GetProvider(args).DirectoryExistsAsync(args);
        }

        public bool FileExists(FileProviderArgs args)
        {
            var provider = GetProvider(args);
            return Wait(() => provider.FileExistsAsync(args));
        }

        /// <summary>
        /// Creates the directory (and its parents) where the path's provider keeps it.
        /// </summary>
        public void CreateDirectory(string path, IWin32Window wnd, IProgress progress)
        {
            using (IProgressOperation po = progress?.BeginOperation(path, null))
            {
                var args = new FileProviderArgs(path, wnd.ToIWindow()) { Progress = po };
                var provider = GetProvider(args);
                Wait(() => provider.CreateDirectoryAsync(args));
            }
        }

        /// <summary>
        /// A local file with the content of path: the path itself for the file system, else a
        /// downloaded copy. Null when the file doesn't exist.
        /// </summary>
        public async Task<string> EnsureLocalFileAsync(string path, IWindow wnd, IProgress progress)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }

            using (IProgressOperation po = progress?.BeginOperation(path, null))
            {
                var args = new FileProviderArgs(path, wnd) { Progress = po };
                FileProviderInfo info = await GetProvider(args).DownloadLocalCopyAsync(args);
                if (info == null || info.Exists == false)
                {
                    return null;
                }
                return info.LocalFilename;
            }
        }

        public string EnsureLocalFile(string path, IWindow wnd, IProgress progress)
        {
            return Wait(() => EnsureLocalFileAsync(path, wnd, progress));
        }

        public string EnsureLocalFile(string path, IWin32Window wnd, IProgress progress)
        {
            return EnsureLocalFile(path, wnd.ToIWindow(), progress);
        }
    }
}
