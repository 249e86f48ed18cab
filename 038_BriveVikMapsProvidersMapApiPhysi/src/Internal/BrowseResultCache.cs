/*
 * Caches BrowseResult objects for the whole process, keyed by the DSN value taken from a
 * connection string. The single instance comes from a Lazy<T>, so it is created on first access to
 * Instance and shared by every caller. Both reading and storing first reduce the connection string
 * to its DSN. Two connection strings with the same DSN therefore share one entry.
 */
using System;
using System.Collections.Concurrent;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Browsing;
using BriveVik.Common.Strings;
using BriveVik.Common.Logging;
using System.Net.Http;
using System.Text.Json;
using BriveVik.Projection;
using BriveVik.Common.Web;
using BriveVik.Common.Graphics;
using BriveVik.Common.Geometry;
using System.Text.Json.Serialization;
using Microsoft.IdentityModel.Tokens;
using BriveVik.Drawing;
using System.Threading;
using CYRINO.OgcApi.Models;

namespace BriveVik.Maps.Providers.MapApi.PhysicalMap.Internal;

internal class BrowseResultCache
{
    // Thread-safe Lazy singleton instance
    private static readonly Lazy<BrowseResultCache> lazy = new Lazy<BrowseResultCache>(() => new BrowseResultCache());

    // Static property to access the single instance
    public static BrowseResultCache Instance => lazy.Value;

    /// <summary>
    /// Scans the entries returned by the helper in order and returns the first DSN found, or null
    /// if none has one.
    /// </summary>
    private static string? ExtractUrl(string connectionString)
    {
        var connectionDictionaries = BrowseResultConnectionStringHelper.ExtractConnectionStrings(connectionString);
        foreach (var connectionDict in connectionDictionaries)
        {
            if (connectionDict.Item2.TryGetFirstValue("DSN", out string? dsn, false))
            {
                return dsn;
            }
        }

        return null;
    }

    /// <summary>
    /// Keyed by DSN; ConcurrentDictionary allows concurrent reads and stores without extra locking.
    /// </summary>
    private ConcurrentDictionary<string, BrowseResult> _browseResults = new ConcurrentDictionary<string, BrowseResult>();

    /// <summary>
    /// Returns null both when the connection string has no DSN and when nothing is cached for it.
    /// </summary>
    public BrowseResult? GetBrowseResult(string connectionString)
    {
        string? url = ExtractUrl(connectionString);
        if (string.IsNullOrEmpty(url))
        {
            return null;
        }

        BrowseResult? br;
        if (_browseResults.TryGetValue(url, out br))
            return br;

        return null;
    }

    /// <summary>
    /// A connection string without a DSN is ignored silently.
    /// </summary>
    public void StoreBrowseResult(string connectionString, BrowseResult results)
    {
        string? url = ExtractUrl(connectionString);

        if (!string.IsNullOrEmpty(url))
        {
            // Overwrites any earlier entry, so the last store wins.
            _browseResults[url] = results;
        }
    }
}
