/*
 * Keeps one shared cache that maps string keys to entries, each holding a XamlImage built from
 * XAML content and the bitmaps already rendered from it. GetBitmap resolves a key, hashing the
 * content when none is given, and puts inverted renderings under a suffixed key. It then reuses a
 * cached bitmap of the same size or renders and stores a new one through XamlImage. GetXamlImage
 * works on the same entries, so both paths share one parsed image per key.
 */
using System.Collections.Generic;
using System.Diagnostics;
using BriveVik.Drawing;

namespace BriveVik.Common.Graphics
{
    /// <summary>
    /// Erzeugt und caches XamlImages für Anwendungszwecke.
    /// Singleton in Verwendung.
    /// </summary>
    public class XamlImageCache
    {
        /// <summary>
        /// One cache slot. Its XamlImage is created lazily, and through GetBitmap its list gains a
        /// bitmap only for a size not already present.
        /// </summary>
        [DebuggerDisplay("Key={Key}, CreatedBitmaps={CreatedBitmaps.Count}")]
        private class Entry
        {
            public string Key { get; set; }

            public XamlImage XamlImage { get; set; }

            public List<IBitmap> CreatedBitmaps { get; set; }
        }

        [DebuggerDisplay("Count={Count}, Bitmaps={CountCacheItems()}, Abrufe={CountAbrufe()}")]
        private class ItemCache : Dictionary<string, Entry>
        {
            private int CountCacheItems()
            {
                int reval = 0;
                foreach (KeyValuePair<string, Entry> kv in this)
                {
                    reval += kv.Value.CreatedBitmaps.Count;
                }
                return reval;
            }

            private int CountAbrufe()
            {
                int reval = 0;
                return reval;
            }

        }

        private static XamlImageCache s_instance;

        private readonly ItemCache m_cache = new ItemCache();

        public static XamlImageCache Instance
        {
            get
            {
                if (s_instance == null) s_instance = new XamlImageCache();
                return s_instance;
            }
        }

        public static string GetXamlImageKey(string content)
        {
            // Null or empty content gives a null key. Other content gives its hash code in
            // hexadecimal, e.g. a hash of 255 gives FF.
            if (string.IsNullOrEmpty(content)) return null;

            return string.Format("{0:X}", content.GetHashCode());
        }

        private Entry GetEntry(string key, bool addIfMissing)
        {
            Entry reval;

            if (!m_cache.TryGetValue(key, out reval))
            {
                // With addIfMissing false, a missing key returns null and the cache is left
                // unchanged.
                if (!addIfMissing) return null;

                reval = new Entry();

                reval.Key = key;
                m_cache[key] = reval;
            }

            return reval;
        }

        public XamlImage GetXamlImage(string key, string content)
        {
            if (key == null) throw new System.ArgumentNullException("key");

            if (content == null) throw new System.ArgumentNullException("content");

            Entry e = GetEntry(key, true);

            // An existing image is returned as is, so content passed with a key already in the
            // cache is ignored.
            if (e.XamlImage != null) return e.XamlImage;

            e.XamlImage = new XamlImage(content);

            return e.XamlImage;
        }

        public IBitmap GetBitmap(string content, Size s)
        {
            if (content == null) throw new System.ArgumentNullException("content");

            // The key here is the content's hash code written in decimal.
            return GetBitmap(content.GetHashCode().ToString(), content, s, Color.Empty);
        }

        public IBitmap GetBitmap(string content, Size s, Color backColor)
        {
            if (content == null) throw new System.ArgumentNullException("content");

            return GetBitmap(content.GetHashCode().ToString(), content, s, backColor);
        }

        public IBitmap GetBitmap(string key, string content, Size s)
        {
            return GetBitmap(key, content, s, Color.Empty);
        }

        /// <summary>
        /// Gets an bitmap from specified XAML content, or returns an already created - if any.
        /// </summary>
        /// <param name="key">The key, or a string representing the key to return a cached bitmap. If key == null, a generated key based on content.hashcode is used.</param>
        /// <param name="content">The XAML content to turn into a XAML.</param>
        /// <param name="s">Size of the bitmap.</param>
        /// <param name="backColor">Background color for this icon.</param>
        /// <returns>An IBitmap on success, on failure null.</returns>
        public IBitmap GetBitmap(string key, string content, Size s, Color backColor)
        {
            if (content == null) throw new System.ArgumentNullException("content");

            if (key == null)
            {
                key = string.Format("{0:X}", content.GetHashCode());
            }

            if (backColor.IsEmpty)
            {
                // An empty background becomes black when DefaultAutoInvert is set and white
                // otherwise, and that colour then decides inversion.
                backColor = XamlImage.DefaultAutoInvert ? Color.Black : Color.White;
            }

            bool invert = backColor.ShouldInvert();

            // Inverted and normal renderings of one key go to separate entries, e.g. 1A2B and
            // 1A2B_inverted, and each entry builds its own XamlImage.
            if (invert) key += "_inverted";

            Entry e = GetEntry(key, true);

            if (e.CreatedBitmaps == null) e.CreatedBitmaps = new List<IBitmap>(3);

            // Bitmaps are matched by exact size only. The background colour counts only through
            // the inverted suffix.
            foreach (IBitmap b in e.CreatedBitmaps)
            {
                if (b.Size == s)
                {
                    return b;
                }
            }

            if (e.XamlImage == null) e.XamlImage = new XamlImage(content);

            IBitmap reval = e.XamlImage.GetBitmap(s, backColor, true);

            // A null render is not stored, so the next call for that size tries again.
            if (reval != null)
                e.CreatedBitmaps.Add(reval);

            return reval;
        }

        public void Clear()
        {
            // Removes all entries. Later calls rebuild images and bitmaps from the content they
            // pass.
            m_cache.Clear();
        }

        public void ClearXamlImages()
        {
            foreach (KeyValuePair<string, Entry> kv in m_cache)
            {
                // Only the parsed images are dropped. Cached bitmaps stay and are still returned,
                // and an image is rebuilt from the next caller's content when one is needed again.
                kv.Value.XamlImage = null;
            }
        }

        public void Remove(string key)
        {
            // A key not in the cache is ignored. Inverted renderings live under the key with the
            // _inverted suffix and are not removed by the plain key.
            m_cache.Remove(key);
        }
    }
}
