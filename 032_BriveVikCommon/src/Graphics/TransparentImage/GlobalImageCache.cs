/*
 * Keeps one process-wide dictionary of loaded images, keyed by lower-cased path and shared by all
 * callers. GetImage returns cached entries, loads local existing files on a miss, and stores a
 * bundled placeholder bitmap when loading throws or yields null. PutImage and RemoveImage edit the
 * same dictionary using the same key form. GetAsEmfPlus builds on GetImage: it returns an EMF+
 * metafile as is, or converts another metafile once and caches the result under a suffixed pseudo
 * path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using BriveVik.Common.IO;
using BriveVik.Common.Logging;
using BriveVik.Common.Configuration;
using BriveVik.Common.Utilities;
using BriveVik.Drawing;
using BriveVik.Drawing.Imaging;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Common.Graphics.TransparentImage
{
    public static class GlobalImageCache
    {
        private static Dictionary<String, IImage> m_images;

        static GlobalImageCache()
        {
            m_images = new Dictionary<string, IImage>();
        }
        public static IImage GetImage(String path)
        {
            return GetImage(path, true);
        }
        public static IImage GetImage(String path, Boolean loadImageIfMissing)
        {
            if (string.IsNullOrEmpty(path))
                return null;

            // Lower-casing makes keys match regardless of case, so "A.EMF" and "a.emf" share one
            // entry; PutImage and RemoveImage apply the same rule.
            path = path.ToLowerInvariant();
            IImage res;
            // A stored entry counts as a hit, so a path that once failed to load keeps
            // returning the placeholder until RemoveImage clears it.
            if (m_images.TryGetValue(path, out res))
                return res;
            if (!loadImageIfMissing) return null; //silent

            try
            {
                // These returns leave the try block before the placeholder step, so a non-local or
                // absent path yields null and nothing is cached; the next call tries again.
                if (!UrlPath.IsLocal(path))
                    return null; // load a file only
                if (!File.Exists(path))
                    return null;

                res = Factories.Instance.CreateImage(path);

            }
            catch(Exception ex)
            {
                TraceHelper.TraceError(ex, true);
                res = null;
            }
            if (res == null)
                res = ResourceLoader.LoadBitmap("Resources/missing.png", typeof(GlobalImageCache), BriveVik.Drawing.Factories.Instance);
            
            // The placeholder is stored, so a failed path is not loaded again on later calls.
            m_images[path] = res;
            return res;
        }

        public static void PutImage(string path, IImage img)
        {
            if (img == null) return;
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
        /// <summary>
        /// The suffix gives the converted copy its own key beside the original, e.g. "logo.emf" and
        /// "logo.emf.emfplus_x".
        /// </summary>
        private static String GetEmfPlusPseudoPath(String path)
        {
            return path + ".emfplus_x";
        }
        public static IImage GetAsEmfPlus(string path)
        {
            // A placeholder bitmap is not an IMetafile, so a path whose load failed ends here with
            // null.
            IImage img = GetImage(path);
            IMetafile mf = img as IMetafile;
            if (mf == null)
                return null;

            IMetafileHeader mfh = mf.GetMetafileHeader();
            if (mfh.IsEmfPlus())
                return img;

            if (!mf.IsConvertSupported) //greater performance then try-catch
                return null;

            String pseudoPath = GetEmfPlusPseudoPath(path);
            // Loading is disabled because the pseudo path names no file; a cached entry that is
            // not a metafile counts as absent.
            img = GetImage(pseudoPath, false) as IMetafile;

            if (img != null)
                return img;

            // Conversion runs only on the first request; later calls find the copy through the
            // pseudo path.
            IMetafile convimg = mf.Convert(EmfType.EmfPlusOnly); //convert emf+dual to emf+only
            if (convimg == null)
                return null;

            PutImage(pseudoPath, convimg);
            return convimg;
        }

        struct _StringColor
        {
            public Color c;
            public string s;

            public _StringColor(String s, Color c)
            {
                this.c = c;
                this.s = s;
            }
        }
    }
}
