using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace BriveVik.Common.IO
{
    /// <summary>
    /// Manages the program's temporary files: local copies of files (so that the original is not
    /// locked or changed while it is open, or a download target for remote files), and temp files
    /// generated for exports and the like. Everything registered is deleted when the process ends;
    /// directories added with AddDirectoryToCleanup lose their files older than the given age.
    /// </summary>
    public static class FileCopyManager
    {
        /// <summary>
        /// One registered temp file: the local file and, for a copy, the original it stands for.
        /// </summary>
        public class FileCopyInfo
        {
            internal FileCopyInfo(string origFilename, string tempFilename, bool trackFileChange)
            {
                OrigFilename = origFilename;
                TempFilename = tempFilename;
                TrackFileChanged = trackFileChange;
                Created = DateTime.Now;
            }

            /// <summary>Original file (path or URL); null for a plain temp file.</summary>
            public string OrigFilename { get; private set; }

            public string TempFilename { get; private set; }

            /// <summary>True if changes of the local copy are to be tracked (to write them back).</summary>
            public bool TrackFileChanged { get; set; }

            public DateTime Created { get; private set; }

            /// <summary>Free data of the file provider that made the copy.</summary>
            public object Tag { get; set; }

            public override string ToString()
            {
                return OrigFilename == null ? TempFilename : OrigFilename + " -> " + TempFilename;
            }
        }

        private static readonly object s_lock = new object();
        private static readonly List<FileCopyInfo> s_files = new List<FileCopyInfo>();
        private static readonly Dictionary<string, TimeSpan?> s_cleanupDirectories = new Dictionary<string, TimeSpan?>(StringComparer.OrdinalIgnoreCase);
        private static string s_tempPath;
        private static bool s_exitHandlerRegistered;

        /// <summary>
        /// Sets the folder for the temp files; null uses a folder of this process below the
        /// system's temp folder.
        /// </summary>
        public static void InitializeTempPath(string path)
        {
            lock (s_lock)
            {
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Path.GetTempPath(), "BriveVik", "FCM_" + Process.GetCurrentProcess().Id);
                }
                Directory.CreateDirectory(path);
                s_tempPath = path;
                RegisterExitHandler();
            }
        }

        /// <summary>The folder of the temp files (created on first use).</summary>
        public static string GetFCMPath()
        {
            lock (s_lock)
            {
                if (s_tempPath == null)
                {
                    InitializeTempPath(null);
                }
                return s_tempPath;
            }
        }

        /// <summary>All registered temp files and copies.</summary>
        public static IEnumerable<FileCopyInfo> EnumTempFiles
        {
            get
            {
                lock (s_lock)
                {
                    return s_files.ToArray();
                }
            }
        }

        /// <summary>
        /// Makes a new temp file name (with the name or extension of templateName, if given) and
        /// registers it for deletion. With createFile the (empty) file is created, which reserves
        /// the name.
        /// </summary>
        public static string GenerateAndRegisterTempFile(string templateName = null, bool createFile = true)
        {
            string filename = MakeTempFilename(templateName);
            if (createFile)
            {
                using (File.Create(filename))
                {
                }
            }
            lock (s_lock)
            {
                s_files.Add(new FileCopyInfo(null, filename, false));
            }
            return filename;
        }

        /// <summary>
        /// Returns a local copy of the file: an existing one, else a new one copied from the
        /// original. A file that does not exist is returned unchanged.
        /// </summary>
        public static string GetFileCopy(string filename)
        {
            if (string.IsNullOrEmpty(filename) || !File.Exists(filename))
            {
                return filename;
            }
            lock (s_lock)
            {
                FileCopyInfo fi = FindByOriginal(filename);
                if (fi != null && File.Exists(fi.TempFilename))
                {
                    return fi.TempFilename;
                }
                if (fi != null)
                {
                    s_files.Remove(fi);
                }
                string tempFilename = MakeTempFilename(Path.GetFileName(filename));
                File.Copy(filename, tempFilename, true);
                // the copy may be changed, even if the original is read-only
                File.SetAttributes(tempFilename, File.GetAttributes(tempFilename) & ~FileAttributes.ReadOnly);
                s_files.Add(new FileCopyInfo(filename, tempFilename, false));
                return tempFilename;
            }
        }

        /// <summary>
        /// Returns the registered local copy for a path or URL, or registers a new (not yet
        /// existing) local file name for it, which the caller fills (isNewCopy is then true).
        /// resetLocalCopy drops an existing registration first.
        /// </summary>
        public static FileCopyInfo GetFileCopy(string path, bool trackFileChange, bool resetLocalCopy, out bool isNewCopy)
        {
            isNewCopy = false;
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            lock (s_lock)
            {
                FileCopyInfo fi = FindByOriginal(path);
                if (fi != null && !resetLocalCopy)
                {
                    return fi;
                }
                if (fi != null)
                {
                    s_files.Remove(fi);
                }
                fi = new FileCopyInfo(path, MakeTempFilename(GetFileNamePart(path)), trackFileChange);
                s_files.Add(fi);
                isNewCopy = true;
                return fi;
            }
        }

        /// <summary>
        /// Unregisters the copy of a path (the local file is left to the caller); null if there is
        /// none.
        /// </summary>
        public static FileCopyInfo RemoveFileCopy(string path)
        {
            lock (s_lock)
            {
                FileCopyInfo fi = FindByOriginal(path);
                if (fi != null)
                {
                    s_files.Remove(fi);
                }
                return fi;
            }
        }

        /// <summary>
        /// The original of a local copy; for a file that is no copy, the file itself if
        /// returnFilenameIfNoCopy, else null.
        /// </summary>
        public static string GetOriginalFilename(string tempFilename, bool returnFilenameIfNoCopy = false)
        {
            if (!string.IsNullOrEmpty(tempFilename))
            {
                lock (s_lock)
                {
                    FileCopyInfo fi = s_files.FirstOrDefault(_fi => _fi.OrigFilename != null && PathEquals(_fi.TempFilename, tempFilename));
                    if (fi != null)
                    {
                        return fi.OrigFilename;
                    }
                }
            }
            return returnFilenameIfNoCopy ? tempFilename : null;
        }

        /// <summary>
        /// When the process ends, files in the directory (and its subdirectories) older than
        /// cleanupAfter are deleted; null deletes all of them.
        /// </summary>
        public static void AddDirectoryToCleanup(string directory, TimeSpan? cleanupAfter)
        {
            if (string.IsNullOrEmpty(directory))
            {
                return;
            }
            lock (s_lock)
            {
                s_cleanupDirectories[directory] = cleanupAfter;
                RegisterExitHandler();
            }
        }

        private static FileCopyInfo FindByOriginal(string path)
        {
            return s_files.FirstOrDefault(_fi => _fi.OrigFilename != null && PathEquals(_fi.OrigFilename, path));
        }

        private static bool PathEquals(string a, string b)
        {
            return string.Equals(a, b, Path.DirectorySeparatorChar == '\\' ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
        }

        // file name part of a path or URL, without query
        private static string GetFileNamePart(string path)
        {
            string s = path;
            int query = s.IndexOfAny(new[] { '?', '#' });
            if (query >= 0)
            {
                s = s.Substring(0, query);
            }
            s = s.TrimEnd('/', '\\');
            int slash = s.LastIndexOfAny(new[] { '/', '\\' });
            if (slash >= 0)
            {
                s = s.Substring(slash + 1);
            }
            foreach (char c in Path.GetInvalidFileNameChars())
            {
                s = s.Replace(c, '_');
            }
            return s;
        }

        // a new, unused file name in the temp folder; a template name is kept as it is, in a
        // subfolder of its own, so that programs see the expected name
        private static string MakeTempFilename(string templateName)
        {
            string root = GetFCMPath();
            string unique = Guid.NewGuid().ToString("N");
            if (string.IsNullOrEmpty(templateName))
            {
                return Path.Combine(root, unique + ".tmp");
            }
            string name = Path.GetFileName(templateName);
            if (string.IsNullOrEmpty(name))
            {
                return Path.Combine(root, unique + ".tmp");
            }
            string dir = Path.Combine(root, unique);
            Directory.CreateDirectory(dir);
            return Path.Combine(dir, name);
        }

        private static void RegisterExitHandler()
        {
            if (s_exitHandlerRegistered)
            {
                return;
            }
            s_exitHandlerRegistered = true;
            AppDomain.CurrentDomain.ProcessExit += (s, e) => Cleanup();
        }

        private static void Cleanup()
        {
            FileCopyInfo[] files;
            KeyValuePair<string, TimeSpan?>[] dirs;
            string tempPath;
            lock (s_lock)
            {
                files = s_files.ToArray();
                dirs = s_cleanupDirectories.ToArray();
                tempPath = s_tempPath;
            }
            foreach (FileCopyInfo fi in files)
            {
                TryDeleteFile(fi.TempFilename);
            }
            foreach (KeyValuePair<string, TimeSpan?> dir in dirs)
            {
                try
                {
                    if (!Directory.Exists(dir.Key))
                    {
                        continue;
                    }
                    foreach (string file in Directory.GetFiles(dir.Key, "*", SearchOption.AllDirectories))
                    {
                        if (dir.Value == null || DateTime.Now - File.GetLastWriteTime(file) > dir.Value.Value)
                        {
                            TryDeleteFile(file);
                        }
                    }
                }
                catch (Exception e)
                {
                    Trace.TraceWarning("FileCopyManager: cleanup of {0} failed: {1}", dir.Key, e.Message);
                }
            }
            if (tempPath != null)
            {
                try
                {
                    Directory.Delete(tempPath, true);
                }
                catch (Exception e)
                {
                    Trace.TraceWarning("FileCopyManager: {0} not deleted: {1}", tempPath, e.Message);
                }
            }
        }

        private static void TryDeleteFile(string filename)
        {
            try
            {
                if (!string.IsNullOrEmpty(filename) && File.Exists(filename))
                {
                    File.Delete(filename);
                }
            }
            catch (Exception e)
            {
                Trace.TraceWarning("FileCopyManager: {0} not deleted: {1}", filename, e.Message);
            }
        }
    }
}
