using BriveVik.Maps.Providers.OgcApi.Tiles.ImageSources;
using BriveVik.Maps.Providers.OgcApi.Tiles.VectorTiles;
using BriveVik.WindowlessComponents.Events;
using System;
using System.Collections.Generic;
using System.Runtime.Caching;
using BriveVik.Common.Collections;

namespace BriveVik.Easymap.Controls.WindowlessComponents.VectorTiles
{
    internal class MemoryTileCache
    {
        /// <summary>
        /// Should tiles be cached in a memory cache with one item for each tile source
        /// or in a weak reference that is kept as long as the tiles are displayed.
        /// </summary>
        /// <remarks>
        /// When no other than the current map displays these tiles, 
        /// using the weak references uses a bit less memory. So that might be preferrable
        /// depending on the application's environment.
        /// </remarks>
        public bool UseMemoryCache { get; set; } = true;

        public MemoryTileCache()
        {
        }

        public MemoryTileCache(bool useMemoryCache) : this()
        {
            UseMemoryCache = useMemoryCache;
        }

        /// <summary>
        /// Provide the VectorTile based on the FileTileSource.
        /// This method tries to provide the object mainly from a static memory cache.
        /// As a fallback, it uses the PaintState's memory cache. However this is discarded
        /// when the paint state is invalidated (i.e. after zooming the map).
        /// </summary>
        public IVectorTile GetVectorTileLayers(FileTileSource fis, PaintState paintState, Func<FileTileSource, IVectorTile> tileCreationCore)
        {
            if (fis == null)
            {
                throw new ArgumentNullException(nameof(fis));
            }

            if (tileCreationCore == null)
            {
                throw new ArgumentNullException(nameof(tileCreationCore));
            }

            string filename = fis.Filename;

            if (UseMemoryCache)
            {
                // The static cache is keyed by file name only, so two tile sources with the same
                // file name share one entry across all maps.
                var tilesInCache = (IVectorTile)_cache[filename];
                if (tilesInCache == null)
                {
                    tilesInCache = tileCreationCore(fis);
                    // Sliding expiration keeps a tile alive while it is still requested; it drops
                    // five minutes after the last access.
                    var policy = new CacheItemPolicy { SlidingExpiration = TimeSpan.FromMinutes(5) };
                    // A null result is never stored, so a failed creation is retried on the next
                    // request instead of being cached.
                    if (tilesInCache != null)
                    {
                        _cache.Set(filename, tilesInCache, policy);
                    }
                }

                return tilesInCache;
            }
            else
            {
                // Without a paint state there is nowhere to keep the parsed tiles, so the method
                // returns null even if creation would succeed.
                if (paintState != null)
                {
                    ParsedVectorTileCache cache = GetParsedVectorTiles(paintState);

                    // Tiles parsed here live only as long as this paint state; after the map is
                    // invalidated they are parsed again.
                    var tilesInCache = cache.ParsedTiles.GetValueOrCreateAndAdd(
                        filename,
                        () => {
                            return tileCreationCore(fis);
                        }
                    );
                    return tilesInCache;
                }
            }
            // Only reached when the memory cache is off and no paint state was given.
            return null;
        }

        private ParsedVectorTileCache GetParsedVectorTiles(PaintState paintState)
        {
            // One ParsedVectorTileCache per paint state, stored under a fixed item key so every
            // call in the same pass finds it.
            object v = paintState.Items.GetOrCreateItem(nameof(ParsedVectorTileCache), () => {
                return new ParsedVectorTileCache();
            });
            return (ParsedVectorTileCache)v;
        }

        // Obtain a reference to the default object:

        private static ObjectCache _cache = MemoryCache.Default;

        class ParsedVectorTileCache
        {
            public Dictionary<string, IVectorTile> ParsedTiles { get; } = new Dictionary<string, IVectorTile>();
        }
    }
}
