/*
 * Holds one process-wide dictionary of images keyed by lower-cased path, so lookups ignore case.
 * GetImage returns a cached entry or, when asked, loads the file and caches the result or a
 * placeholder. PutImage and RemoveImage edit entries directly. GetAsEmfPlus builds on GetImage and
 * caches each converted metafile under a derived key, so a path is converted only once.
 */
using BriveVik.Drawing;
using BriveVik.Drawing.Imaging;
using System;
using System.Collections.Generic;
using System.IO;

namespace BriveVik.Common.Graphics.TransparentImage
{
    public static class GlobalImageCache
    {
        private struct _StringColor
        {
            public string s;
            public BriveVik.Drawing.Color c;
            public _StringColor(string s, BriveVik.Drawing.Color c) { this.s = s; this.c = c; }
        }

        static Dictionary<string, IImage> m_images;

        static GlobalImageCache()
        {
            m_images = new Dictionary<string, IImage>();
        }

        public static IImage GetImage(string path)
        {
            return GetImage(path, true);
        }

        /// <summary>
        /// Null or empty paths give null. With loadImageIfMissing false, a cache miss gives null
        /// without touching the disk.
        /// </summary>
        public static IImage GetImage(string path, bool loadImageIfMissing)
        {
            if (string.IsNullOrEmpty(path))
                return null;
            // Every method lower-cases the key the same way, so "A.EMF" and "a.emf" share one
            // entry.
            path = path.ToLowerInvariant();
            IImage img;
            if (!m_images.TryGetValue(path, out img))
            {
                if (loadImageIfMissing)
                {
                    // A missing file is not cached, so every later call checks the disk again.
                    if (!File.Exists(path))
                        return null;
                    try
                    {
                        img = Drawing.Factories.Instance.CreateImage(path);
                    }
                    catch (Exception ex)
                    {
                        Logging.TraceHelper.TraceError(ex, true);
                        img = null;
                    }
                    if (img == null)
                    {
                        img = Utilities.ResourceLoader.LoadBitmap("Resources/missing.png", typeof(GlobalImageCache), Drawing.Factories.Instance) as IImage;
                    }
                    // A failed load is stored as the placeholder and returned on later calls without
                    // another attempt at loading.
                    m_images[path] = img;
                    return img;
                }
            }
            return img;
        }

        public static void PutImage(string path, IImage img)
        {
            // Null images and empty paths are ignored. An existing entry for the same key is
            // overwritten.
            if (img == null)
                return;
            if (string.IsNullOrEmpty(path))
                return;
            path = path.ToLowerInvariant();
            m_images[path] = img;
        }

        public static void RemoveImage(string path)
        {
            if (string.IsNullOrEmpty(path))
                return;
            path = path.ToLowerInvariant();
            m_images.Remove(path);
        }

        private static string GetEmfPlusPseudoPath(string path)
        {
            // For "a.emf" this gives "a.emf.emfplus_x", a key distinct from the source image's
            // entry.
            return path + ".emfplus_x";
        }

        public static IImage GetAsEmfPlus(string path)
        {
            // Missing files and images that are not metafiles give null.
            IImage im = GetImage(path);
            IMetafile meta = im as IMetafile;
            if (meta == null)
                return null;
            var h = meta.GetMetafileHeader();
            // A metafile that is already EMF+ is returned unchanged and needs no extra cache
            // entry.
            if (h.IsEmfPlus())
                return im;
            if (!meta.IsConvertToEmfPlusSupported)
                return null;
            string strEmfPlus = GetEmfPlusPseudoPath(path);
            // Passing false keeps the pseudo path from ever being looked up on disk.
            im = GetImage(strEmfPlus, false) as IMetafile;
            if (im != null)
                return im;
            IMetafile imMeta = meta.ConvertToEmfPlus();
            // A failed conversion is not cached, so the next call tries converting again.
            if (imMeta == null)
                return null;
            PutImage(strEmfPlus, imMeta);
            return imMeta;
        }
    }
}
