/*
 * Caches replacement-bitmap entries for images that are not bitmaps, keyed on file name, draw
 * attributes and output size, newest first and capped at MaxCachedItems. An entry returned for the
 * first time has no bitmap yet (IsCreated is false), and filling it is left to the caller.
 */
using System;
using System.Collections.Generic;
using BriveVik.Drawing;

namespace BriveVik.Common.Graphics.TransparentImage.Internal
{
    static internal class BitmapReplacementCache
    {
        /// <summary>
        /// Checked only when an entry is added, so lowering it trims at most one entry per later
        /// insertion.
        /// </summary>
        public static int MaxCachedItems = 5;

        private static LinkedList<_ReplacementBitmap> bitmapReplacementCache = new LinkedList<_ReplacementBitmap>();


        public static void Clear()
        {
            foreach (var b in bitmapReplacementCache)
            {
                if (b != null)
                    b.Dispose();
            }
            bitmapReplacementCache.Clear();
        }

        public static _ReplacementBitmap GetReplacementBitmap(string filename, Size outputSize, TransparentImageDrawAttributesSrc tida)
        {
            var img = GlobalImageCache.GetImage(filename);
            // Bitmaps get no replacement; callers receive null and draw the image directly.
            if (img is IBitmap)
                return null;


            _ReplacementBitmap search = new _ReplacementBitmap();
            search.filename = filename;
            search.tida = tida;
            search.outputSize = outputSize;

            // Linear search with _ReplacementBitmap.Equals; lineStyleHash stays 0 in the probe. A
            // hit is not moved to the front, so eviction follows insertion order.
            for (var node = bitmapReplacementCache.First; node != null; node = node.Next)
            {
                if (object.Equals(node.Value, search))
                {
                    return node.Value;
                }
            }
            //else Not FOUND:
            bitmapReplacementCache.AddFirst(search);
            // The evicted entry is removed and disposed, so its bitmap is released here.
            if (bitmapReplacementCache.Count > MaxCachedItems)
            {
                var evicted = bitmapReplacementCache.Last.Value;
                bitmapReplacementCache.RemoveLast();
                evicted.Dispose();
            }

            return search;
        }
    }
}
