/*
 * Caches HTTP downloads as files under one root folder, at a path built from the URL host and path
 * plus optional variation keys: query, client default headers, a tag and the UI language.
 * DownloadAsync creates a DownloadCacheState for each call and returns the existing file while it
 * is fresh. Otherwise it starts or joins a download through InitializeDownload. Concurrent callers
 * for the same cache subpath share one CacheEntry in _cachedFiles: the caller that moves it out of
 * the initial state runs the download, the others wait on its semaphore, and the entry is removed
 * when finished. Freshness is measured from the file's creation time, which
 * ApplyResponseToFileInfo sets from the Expires header.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using BriveVik.Common.IO;
using BriveVik.Common.Logging;
using BriveVik.Common.Strings;

namespace BriveVik.Common.Web
{
    /// <summary>
    /// <see cref="DownloadCache"/> is a simple file caching mechanism for files downloaded via HTTP
    /// </summary>
    public sealed partial class DownloadCache
    {
        /// <summary>
        /// InitState values of a CacheEntry. InitializeDownload moves an entry from Initial to
        /// Running with a compare-exchange, and to Finished in its finally block. DownloadAsync
        /// checks for Saving to decide whether to await a download that outlasted its wait window.
        /// </summary>
        private const int StateInitial = 0;
        private const int StateRunning = 1;
        private const int StateSaving = 2;
        private const int StateFinished = 3;

        private static readonly TimeSpan DefaultCleanupAfter = TimeSpan.FromDays(90);
        private static readonly TimeSpan DefaultMustRevalidateAfter = TimeSpan.FromMinutes(5);
        private static readonly string _DefaultFileExtension = ".bin";
        /// <summary>
        /// _RetryWait is in milliseconds. The counter is raised before each try, so a _MaxRetries
        /// of 5 gives five attempts and four waits before the IOException is rethrown.
        /// </summary>
        private static readonly int _RetryWait = 50;
        private static readonly int _MaxRetries = 5;

        /// <summary>
        /// Shared instance under the temp folder's Cache subfolder. Cached files are revalidated
        /// after five minutes, and the folder is registered for cleanup with a 90-day age.
        /// </summary>
        public static readonly DownloadCache Instance = new(Path.Combine(Path.GetTempPath(), "Cache"), DefaultMustRevalidateAfter, DefaultCleanupAfter);
        public string Folder { get; private set; }
        public TimeSpan MustRevalidateAfter { get; private set; }

        public DownloadCache(string path, TimeSpan? mustRevalidateAfter = null, TimeSpan? cleanupAfter = null)
        {
            MustRevalidateAfter = mustRevalidateAfter ?? DefaultMustRevalidateAfter;
            // Adds the Win32 extended-length prefix so deep cache paths are not held to the legacy
            // length limit. For example, C:\x becomes \\?\C:\x, and \\server\share becomes
            // \\?\UNC\server\share. A path that already has the prefix skips GetFullPath.
            if (!path.StartsWith("\\\\?\\"))
            {
                path = Path.GetFullPath(path);
                path = path.StartsWith(@"\\") ? @"\\?\UNC\" + path.Substring(2) : @"\\?\" + path;
            }
            // Failures to create the directory are ignored and Folder is still set, so any problem
            // only shows up when cache files are read or written.
            try
            {
                Directory.CreateDirectory(path);
            }
            catch
            {
            }
            Folder = path;
            // A null or zero cleanupAfter registers nothing for cleanup.
            if (cleanupAfter != null && cleanupAfter != TimeSpan.Zero)
                FileCopyManager.AddDirectoryToCleanup(Folder, cleanupAfter);
        }

        private void InitializeCacheFilename(DownloadCacheState state, DownloadCacheArgs args)
        {
            // Slashes are trimmed from both ends, so a root URL yields an empty local path and no
            // subfolder.
            var localPath = state.Uri.LocalPath.Trim('/');

            localPath = localPath.ReplaceInvalidCharactersFullPathMustIncludeFilename("_");

            // An empty path maps straight to no subfolder without calling GetDirectoryName.
            var path = localPath.Length == 0 ? "" : Path.GetDirectoryName(localPath) ?? "";
            var filename = Path.GetFileName(localPath);

            var cacheFolder = Path.Combine(state.Uri.Host, path);

            // A name without an extension gets args.DefaultFileExtension, or .bin when that is
            // null.
            if (!Path.HasExtension(filename))
                filename = Path.ChangeExtension(filename, args.DefaultFileExtension ?? _DefaultFileExtension);

            var checkPath = "";
            if (args.VaryQuery)
            {
                var query = state.Uri.Query;
                if (!string.IsNullOrEmpty(query))
                    checkPath += query;
            }

            // Header values come from the client's DefaultRequestHeaders, not from per-request
            // headers. Each non-empty value adds a segment such as ;Accept=text/html. GetClient
            // creates the client on first use and keeps it.
            foreach (var varyHeader in args.VaryHeaders)
            {
                var client = args.GetClient();
                if (client.DefaultRequestHeaders.TryGetValues(varyHeader, out var headerValues))
                    foreach (var headerValue in headerValues)
                        if (!string.IsNullOrEmpty(headerValue))
                            checkPath += ";" + varyHeader + "=" + headerValue;
            }

            if (!string.IsNullOrEmpty(args.VaryTag))
                checkPath += ";" + args.VaryTag;

            // The combined variation string is reduced by CRC32.ComputeChecksumString to a
            // filename prefix. Different queries, headers or tags get separate files unless their
            // checksums collide.
            if (!string.IsNullOrEmpty(checkPath))
                filename = CRC32.ComputeChecksumString(checkPath) + "_" + filename;

            if (args.VaryLocale)
            {
                var cultureCode = System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
                if (!string.IsNullOrEmpty(cultureCode))
                    filename = cultureCode + "_" + filename;
            }

            // CachePath is absolute. SubPath (host\path\file) is the key into _cachedFiles, so
            // every caller for the same file shares one entry.
            state.CacheFolder = Path.Combine(Folder, cacheFolder);
            state.CachePath = Path.Combine(state.CacheFolder, filename);

            state.SubPath = Path.Combine(cacheFolder, filename);
            state.FileInfo = new FileInfo(state.CachePath);
        }

        /// <summary>
        /// Returns the cached file when it is fresh, and otherwise downloads it or joins a running
        /// download. A relative or malformed URL throws ArgumentOutOfRangeException, and a null
        /// args throws ArgumentNullException.
        /// </summary>
        public async Task<DownloadCacheResult> DownloadAsync(string url, DownloadCacheArgs args)
        {
            if (args == null)
                throw new ArgumentNullException(nameof(args));

            var state = new DownloadCacheState
            {
                Url = url
            };
            if (!Uri.TryCreate(url, UriKind.Absolute, out state.Uri!))
                throw new ArgumentOutOfRangeException(nameof(url));

            InitializeCacheFilename(state, args);

            // The freshness check reads file metadata from disk. An IOException retries it up to
            // five times with a blocking 50 ms sleep between attempts.
            var retryCount = 0;

            while (true)
            {
                try
                {
                    retryCount++;

                    // Fresh means the file exists, its creation time lies within the revalidation
                    // window and no reload is forced. In that case the file is returned without
                    // any network call. A zero-length file counts as a recorded not-found.
                    if (state.Exists && !state.MustRevalidate(args!, MustRevalidateAfter) && !state.MustReload(args!))
                    {
                        if (args.ThrowOn404 && state.FileLength == 0)
                            throw new DownloadCacheNotFoundException("202409231: NotFound: " + url);

                        return new DownloadCacheResult
                        {
                            Url = url,
                            Filename = state.FileLength == 0 ? null : state.FileInfo!.FullName,
                            NotModified = true,
                            NotFound = state.FileLength == 0
                        };
                    }
                }
                catch (IOException)
                {
                    if (retryCount < _MaxRetries)
                    {
                        Thread.Sleep(_RetryWait);
                        continue;
                    }
                    throw;
                }
                // Reached only when the cache is missing or stale.
                break;
            }

            // A cache-only check on a stale or missing file returns just the Url: Filename is
            // null, so IsValid is false.
            if (args.CheckCacheOnly)
                return new DownloadCacheResult
                {
                    Url = url
                };

            if (state.Exists)
            {
                // For a stale file with a wait limit and no forced reload, the download is started
                // or joined and then raced against a delay. If the download has not finished in
                // time, the old file is returned marked Pending while the download continues.
                if (args.MaxWaitForNewResult != null && !state.MustReload(args))
                {
                    //fake an async method call to check for task running for a specific amount of time
                    var tDownload = InitializeDownload(state, args);

                    // The delay also ends early on cancellation, because WhenAny returns on a
                    // cancelled task instead of throwing.
                    var tDelay = Task.Delay(args.MaxWaitForNewResult!.Value, args.CancellationToken);
                    await Task.WhenAny(tDownload!, tDelay).ConfigureAwait(false);

                    // Once saving has begun, waiting for the download to finish is preferred over
                    // returning stale data.
                    if (state.Entry!.InitState == StateSaving)
                        await tDownload!.ConfigureAwait(false);

                    if (tDownload.IsCompleted)
                    {
                        return new DownloadCacheResult
                        {
                            Url = url,
                            Filename = tDownload.Result.StatusCode == HttpStatusCode.NotFound ? null : tDownload.Result.FileInfo?.FullName,
                            NotModified = tDownload.Result.StatusCode == HttpStatusCode.NotModified,
                            NotFound = tDownload.Result.StatusCode == HttpStatusCode.NotFound
                        };
                    }
                    else
                    {
                        // An empty old file was a not-found marker, so it is reported as not found
                        // rather than as a pending file.
                        if (state.FileLength == 0)
                        {
                            if (args.ThrowOn404)
                                throw new DownloadCacheNotFoundException("202409232: NotFound: " + state.Url, state.Entry?.Exception);
                            else
                                return new DownloadCacheResult
                                {
                                    Url = url,
                                    NotFound = true
                                };
                        }
                        else
                        {
                            return new DownloadCacheResult
                            {
                                Url = url,
                                Filename = state.FileInfo?.FullName,
                                NotModified = true,
                                Pending = true
                            };
                        }
                    }
                }
            }

            //just download it
            var entry = await InitializeDownload(state, args).ConfigureAwait(false);
            // A 404 maps to NotFound with no Filename, and a 304 maps to NotModified with the
            // existing file path.
            Debug.Assert(entry != null);

            return new DownloadCacheResult
            {
                Url = url,
                Filename = entry.StatusCode == HttpStatusCode.NotFound ? null : entry.FileInfo?.FullName,
                NotModified = entry.StatusCode == HttpStatusCode.NotModified,
                NotFound = entry.StatusCode == HttpStatusCode.NotFound
            };
        }

        /// <summary>
        /// Shared by all concurrent callers for one SubPath. InitState is volatile so waiters see
        /// its changes, and Semaphore starts closed, with a count of 0.
        /// </summary>
        private class CacheEntry
        {
            public volatile int InitState = StateInitial;
            public FileInfo? FileInfo;
            public Exception? Exception;
            public HttpStatusCode StatusCode;
            public SemaphoreSlim Semaphore = new(0, int.MaxValue);
        }
        /// <summary>
        /// Keys are compared case-insensitively, so URLs whose paths differ only in case share one
        /// entry.
        /// </summary>
        private readonly ConcurrentDictionary<string, CacheEntry> _cachedFiles = new(StringComparer.OrdinalIgnoreCase);

        private async Task<CacheEntry> InitializeDownload(DownloadCacheState st, DownloadCacheArgs args)
        {
            Debug.Assert(!args.CheckCacheOnly);

            // Under a race GetOrAdd may build extra CacheEntry objects, but every caller receives
            // the single stored one.
            st.Entry = _cachedFiles.GetOrAdd(st.SubPath!, _ => new CacheEntry());
            TraceHelper.Assert(st.Entry?.FileInfo == null || st.Entry.FileInfo.FullName == st.CachePath, false);

            // Only one caller sees StateInitial and runs the download. Callers that see Running
            // wait on the semaphore, and callers that see Finished go straight on.
            var initState = Interlocked.CompareExchange(ref st.Entry.InitState, StateRunning, StateInitial);
            if (initState == StateInitial)
            {
                try
                {
                    st.Entry.FileInfo = st.FileInfo!;
                    await InternalDownloadAsync(st, args).ConfigureAwait(false);
                }
                finally
                {
                    st.Entry.InitState = StateFinished;
                    // Fills the semaphore to its maximum: from 0, Release(int.MaxValue) lets every
                    // current and later waiter through.
                    st.Entry.Semaphore.Release(int.MaxValue - st.Entry.Semaphore.CurrentCount);
                }
            }
            else if (initState != StateFinished)
            {
                //wait until cache file is written and stat is initialized
                await st.Entry.Semaphore.WaitAsync(args.CancellationToken).ConfigureAwait(false);
                // Each waiter gives back the slot it took, which keeps the semaphore full for the
                // next caller.
                st.Entry.Semaphore.Release();
            }

            // everything is finished, we are the only remaining consumer of the task now
            ((ICollection<KeyValuePair<string, CacheEntry>>)_cachedFiles).Remove(new KeyValuePair<string, CacheEntry>(st.SubPath!, st.Entry));
            // The pair-based Remove above deletes only this exact entry, so a newer entry added
            // for the same SubPath stays.
            Debug.Assert(st.Entry.InitState == StateFinished);

            // Error handling depends on the status and on args. A 404 is either returned or
            // thrown, as ThrowOn404 decides. Any other error throws when no file existed, or when
            // ThrowOnErrorWithExistingCacheFile is set. Otherwise the error is logged and the
            // stale file is served. st.Exists still holds its value from before the download,
            // because it was cached on first read.
            if (st.Entry.Exception != null)
            {
                if (st.Entry.StatusCode == HttpStatusCode.NotFound && !args.ThrowOn404)
                {
                    System.Diagnostics.Trace.TraceInformation($"Download failed: {st.Entry.StatusCode}: {st.Url}");
                    return st.Entry;
                }

                if (st.Entry.StatusCode == HttpStatusCode.NotFound)
                    throw new DownloadCacheNotFoundException("202409232: NotFound: " + st.Url, st.Entry.Exception);

                if (st.Exists && args.ThrowOnErrorWithExistingCacheFile)
                    throw new DownloadCacheException("202409233: " + st.Url, st.Entry.Exception);

                if (!st.Exists)
                    throw new DownloadCacheException("202409234: " + st.Url, st.Entry.Exception);

                TraceHelper.TraceError($"Download failed: {st.Entry.StatusCode}: {st.Url}", st.Entry.Exception, false);
            }

            return st.Entry;
        }

        /// <summary>
        /// Last-Modified, or the current time, becomes the file's last-write time, and Expires, or
        /// the current time, becomes its creation time. The creation time is what MustRevalidate
        /// and MustReload measure from. IOExceptions are retried up to five attempts.
        /// </summary>
        private async Task ApplyResponseToFileInfo(DownloadCacheState state, bool creationTimeOnly)
        {
            var retryCount = 0;
            while (true)
            {
                try
                {
                    retryCount++;
                    if (!creationTimeOnly)
                        state.FileInfo!.LastWriteTimeUtc = (state.Response!.Content.Headers.LastModified ?? DateTime.UtcNow).UtcDateTime;
                    state.FileInfo!.CreationTimeUtc = (state.Response!.Content.Headers.Expires ?? DateTime.UtcNow).UtcDateTime;
                    return;
                }
                catch (IOException)
                {
                    if (retryCount >= _MaxRetries)
                        throw;
                    await Task.Delay(_RetryWait).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Returns true if this exception or any inner exception is a cancelled WebException or an
        /// ObjectDisposedException.
        /// </summary>
        private static bool IsCanceledWebException(Exception ex)
        {
            if (ex is WebException webEx && webEx.Status == WebExceptionStatus.RequestCanceled)
                return true;

            if (ex is ObjectDisposedException)
                return true;

            return ex.InnerException is {} && IsCanceledWebException(ex.InnerException);
        }

        /// <summary>
        /// Per-call state. File existence, length and timestamps are read from disk once and then
        /// kept for the rest of the call.
        /// </summary>
        private class DownloadCacheState
        {
            public string? Url;
            public Uri? Uri;
            public string? CacheFolder;
            public string? CachePath;
            public string? SubPath;

            public FileInfo? FileInfo;

            private bool? _Exists;
            public bool Exists
            {
                get
                {
                    // The first read of Exists also captures length and times together. Later
                    // reads in the same call see the values from before the download.
                    if (_Exists == null)
                    {
                        _Exists = FileInfo?.Exists ?? false;
                        if (_Exists.Value)
                        {
                            _fileLength = FileInfo!.Length;
                            _lastWriteTimeUtc = FileInfo.LastWriteTimeUtc;
                            _creationTimeUtc = FileInfo.CreationTimeUtc;
                        }
                    }
                    return _Exists.Value;
                }
            }

            private long? _fileLength;
            public long? FileLength => _fileLength ??= (!Exists ? null : FileInfo!.Length);

            private DateTime? _lastWriteTimeUtc;
            public DateTime? LastWriteTimeUtc => _lastWriteTimeUtc ??= (!Exists ? null : FileInfo!.LastWriteTimeUtc);

            private DateTime? _creationTimeUtc;
            public DateTime? CreationTimeUtc => _creationTimeUtc ??= (!Exists ? null : FileInfo!.CreationTimeUtc);

            public DownloadCache.CacheEntry? Entry;
            public HttpResponseMessage? Response;

            public bool MustRevalidate(DownloadCacheArgs args, TimeSpan mustRevalidateAfter)
            {
                // A missing file has a null creation time, which fails the comparison, so it must
                // be revalidated. Example: with a 5-minute window and a file created at 10:00, the
                // check passes at 10:03 (10:00 ≥ 09:58) and fails at 10:06 (10:00 < 10:01).
                return !(CreationTimeUtc >= DateTime.UtcNow - (args.MustRevalidateAfter ?? mustRevalidateAfter));
            }

            public bool MustReload(DownloadCacheArgs args)
            {
                // A reload is forced only when MustReloadAfter is set and the creation time is
                // older than that span. For example, a 1-day limit and a file created 2 days ago
                // force a reload. This skips both the fresh-cache return and the wait-window path.
                return (args.MustReloadAfter != null) && !(CreationTimeUtc >= DateTime.UtcNow - (args.MustReloadAfter ?? TimeSpan.FromDays(100 * 365)));
            }
        }
    }
}
