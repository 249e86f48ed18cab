using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace BriveVik.Common.Web
{
    public sealed partial class DownloadCache
    {
        /// <summary>
        /// Does the request for one cache entry and writes the answer into the cache file. Status
        /// code and error are left in st.Entry, InitializeDownload decides from them whether the
        /// caller gets an exception; only a cancellation is thrown on from here.
        /// </summary>
        private async Task InternalDownloadAsync(DownloadCacheState st, DownloadCacheArgs args)
        {
            var entry = st.Entry!;
            var existedPreviously = st.Exists;
            try
            {
                var client = args.GetClient();
                using (var request = new HttpRequestMessage(HttpMethod.Get, st.Uri))
                {
                    // LastWriteTime holds the Last-Modified of the cached file, so an existing file
                    // is only asked for again if it changed. A cached 404 (empty file) is asked
                    // for without condition.
                    if (existedPreviously && st.FileLength > 0 && st.LastWriteTimeUtc != null)
                        request.Headers.IfModifiedSince = new DateTimeOffset(DateTime.SpecifyKind(st.LastWriteTimeUtc.Value, DateTimeKind.Utc));

                    var response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, args.CancellationToken).ConfigureAwait(false);
                    st.Response = response;
                    entry.StatusCode = response.StatusCode;

                    if (response.StatusCode == HttpStatusCode.NotModified)
                    {
                        // Only the expiry moves on; the content and Last-Modified stay.
                        await ApplyResponseToFileInfo(st, true).ConfigureAwait(false);
                        args.DownloadNotModified?.Invoke(args, st.FileInfo!, response, existedPreviously);
                        return;
                    }

                    if (!response.IsSuccessStatusCode)
                    {
                        entry.Exception = new HttpClientResponseException(response);
                        // A zero-length file marks a cached 404.
                        if (response.StatusCode == HttpStatusCode.NotFound && args.WriteEmptyCacheFileOn404)
                        {
                            entry.InitState = StateSaving;
                            Directory.CreateDirectory(st.CacheFolder!);
                            await WithRetries(() => { using (File.Create(st.CachePath!)) { } }).ConfigureAwait(false);
                            await ApplyResponseToFileInfo(st, false).ConfigureAwait(false);
                        }
                        args.DownloadFailed?.Invoke(args, st.FileInfo!, response, existedPreviously);
                        return;
                    }

                    entry.InitState = StateSaving;
                    Directory.CreateDirectory(st.CacheFolder!);

                    // The content goes into a temporary file next to the cache file first, so an
                    // aborted download never leaves a half-written cache file behind.
                    var tmpPath = st.CachePath + "." + Guid.NewGuid().ToString("N") + ".tmp";
                    var saveToken = args.CancelSavingOnCancellation ? args.CancellationToken : CancellationToken.None;
                    try
                    {
                        using (var source = await response.Content.ReadAsStreamAsync().ConfigureAwait(false))
                        using (var target = new FileStream(tmpPath, FileMode.Create, FileAccess.Write, FileShare.None, 81920, true))
                        {
                            await source.CopyToAsync(target, 81920, saveToken).ConfigureAwait(false);
                        }

                        await WithRetries(() =>
                        {
                            if (File.Exists(st.CachePath!))
                                File.Delete(st.CachePath!);
                            File.Move(tmpPath, st.CachePath!);
                        }).ConfigureAwait(false);
                    }
                    finally
                    {
                        if (File.Exists(tmpPath))
                        {
                            try
                            {
                                File.Delete(tmpPath);
                            }
                            catch (IOException)
                            {
                            }
                        }
                    }

                    st.FileInfo!.Refresh();
                    await ApplyResponseToFileInfo(st, false).ConfigureAwait(false);
                    st.FileInfo.Refresh();
                    args.DownloadComplete?.Invoke(args, st.FileInfo, response, existedPreviously);
                }
            }
            catch (Exception ex)
            {
                entry.Exception = ex;
                if (ex is OperationCanceledException || IsCanceledWebException(ex))
                    throw;
                args.DownloadFailed?.Invoke(args, st.FileInfo!, st.Response!, existedPreviously);
            }
        }

        /// <summary>
        /// Other processes may hold the cache file briefly; the action is retried like the reads
        /// in DownloadAsync, up to five times 50 ms apart.
        /// </summary>
        private static async Task WithRetries(Action action)
        {
            var retryCount = 0;
            while (true)
            {
                try
                {
                    retryCount++;
                    action();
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
    }
}
