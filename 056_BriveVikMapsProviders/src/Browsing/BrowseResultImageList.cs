/*
 * Keeps a static registry of XAML icon images keyed by strings, filled in the static constructor
 * with one image per built-in key. GetImage maps a BrowseResultImageTypes value, plus an expanded
 * flag, to a key and renders that entry at the requested size and background. Each entry remembers
 * only its last rendered bitmap. Lookups for keys not in the registry use a separate default entry
 * that shows the line-layer image. AddImage can register further keys, and Clear removes all
 * registered entries, built-in ones included.
 */
using System;
using System.Collections.Generic;
using BriveVik.Common.Graphics;
using BriveVik.Drawing;
using BriveVik.Common;

using BriveVik.Common.Logging;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Providers.Browsing
{
    public static class BrowseResultImageList
    {
        /// <summary>
        /// These strings are the keys of the built-in images; several image types share one key,
        /// for example Text and ShapeFile both use MIXED.
        /// </summary>
        public const string LEER = "LEER";
        public const string FOLDER_OPENED = "FOLDER_OPENED";
        public const string FOLDER_CLOSED = "FOLDER_CLOSED";
        public const string MULTIPLE_LAYERS = "MULTIPLE_LAYERS";
        public const string AREA = "AREA";
        public const string LINE = "LINE";
        public const string POINT = "POINT";
        public const string MIXED = "MIXED";
        public const string TOPOLINE = "TOPOLINE";
        public const string TOPOAREA = "TOPOAREA";
        public const string LTGFREE = "LTGFREE";
        public const string DATENBANK = "DATENBANK";
        public const string DATENBANKEN = "DATENBANKEN";
        public const string SERVER = "SERVER";
        public const string INTERNETKARTE = "INTERNETKARTE";
        public const string RASTERKARTE = "RASTERKARTE";
        public const string STYLE = "STYLE";
        public const string VEKTORKACHELN = "VEKTORKACHELN";

        /// <summary>
        /// Holds one XAML image and a one-slot cache of the bitmap last rendered from it.
        /// </summary>
        private class ImageEntry
        {
            public ImageEntry(string key, string xamlContent)
            {
                Key = key;
                XamlImage = new XamlImage(xamlContent);
            }

            public string Key { get; set; }
            public XamlImage XamlImage { get; set; }

            /// <summary>
            /// The cached bitmap is reused only when both this color and the bitmap's size match
            /// the request.
            /// </summary>
            public Color LastBackgroundColor { get; set; }
            public IBitmap LastBitmap { get; set; }
        }

        /// <summary>
        /// Static and shared by all callers; no locking is done around reads, additions, cache
        /// updates or Clear.
        /// </summary>
        private static Dictionary<string, ImageEntry> s_imageList;
        /// <summary>
        /// A separate object from the LINE entry in the dictionary, so it has its own cache and is
        /// kept after Clear.
        /// </summary>
        private static ImageEntry s_defEntry;
        private static void Add(string key, string xamlResource)
        {
            // Dictionary.Add throws on a duplicate key, which is why AddImage checks for the key
            // first.
            s_imageList.Add(key, new ImageEntry(key, xamlResource));
        }
        
        static BrowseResultImageList()
        {
            s_imageList = new Dictionary<string, ImageEntry>();
            s_defEntry = new ImageEntry(LINE, Properties.Resources.Typ_Linienlayer);
            
            Add(LEER, Properties.Resources.Typ_Leer);
            Add(FOLDER_OPENED, Properties.Resources.Typ_Folder_Opened);
            Add(FOLDER_CLOSED, Properties.Resources.Typ_Folder_Closed);
            Add(MULTIPLE_LAYERS, Properties.Resources.Typ_Multiple_Layers);
            Add(AREA, Properties.Resources.Typ_Flachenlayer);
            Add(LINE, Properties.Resources.Typ_Linienlayer);
            Add(POINT, Properties.Resources.Typ_Punktlayer);
            Add(MIXED, Properties.Resources.Typ_Mixedlayer);
            Add(TOPOLINE, Properties.Resources.Typ_TopoLinienlayer);
            Add(TOPOAREA, Properties.Resources.Typ_TopoFlachenlayer);
            Add(LTGFREE, Properties.Resources.Typ_Dekolayer);
            Add(DATENBANK, Properties.Resources.Typ_Datenbank);
            Add(DATENBANKEN, Properties.Resources.Typ_Datenbanken);
            Add(SERVER, Properties.Resources.Typ_Server);
            Add(INTERNETKARTE, Properties.Resources.Typ_Internetkarte);
            Add(RASTERKARTE, Properties.Resources.Typ_Rasterkarte);
            Add(STYLE, Properties.Resources.Typ_Style);
            Add(VEKTORKACHELN, Properties.Resources.Typ_Vektorkacheln);
        }

        /// <summary>
        /// Folder and StyleDirectory choose the opened or closed folder image from expanded; every
        /// other type ignores it.
        /// </summary>
        private static string ToImageKey(BrowseResultImageTypes it, bool expanded)
        {
            switch (it)
            {
                case BrowseResultImageTypes.Empty:        return LEER;
                case BrowseResultImageTypes.Folder:       return expanded ? FOLDER_OPENED : FOLDER_CLOSED;
                case BrowseResultImageTypes.Area:         return AREA;
                case BrowseResultImageTypes.Line:         return LINE;
                case BrowseResultImageTypes.Point:        return POINT;
                case BrowseResultImageTypes.Mixed:        return MIXED;
                case BrowseResultImageTypes.TopoLinear:   return TOPOLINE;
                case BrowseResultImageTypes.TopoAreal:    return TOPOAREA;
                case BrowseResultImageTypes.MelraniaFree:      return LTGFREE;
                case BrowseResultImageTypes.Database:     return DATENBANK;
                case BrowseResultImageTypes.Databases:    return DATENBANKEN;
                case BrowseResultImageTypes.Server:       return SERVER;
                case BrowseResultImageTypes.InternetMap:  return INTERNETKARTE;
                case BrowseResultImageTypes.RasterMap:    return RASTERKARTE;
                case BrowseResultImageTypes.LayerCollection: return MULTIPLE_LAYERS;
                case BrowseResultImageTypes.Style:        return STYLE;
                case BrowseResultImageTypes.VectorTile:   return VEKTORKACHELN;
                case BrowseResultImageTypes.Text:         return MIXED;
                case BrowseResultImageTypes.ShapeFile:    return MIXED;
                case BrowseResultImageTypes.StyleDirectory: return expanded ? FOLDER_OPENED : FOLDER_CLOSED;
                case BrowseResultImageTypes.Raumbezugsstruktur: return AREA;
                case BrowseResultImageTypes.Sachdatenstruktur:  return DATENBANK;
            }

            // Reached for any enum value without a case above.
            throw new ArgumentOutOfRangeException();
        }

        public static IImage GetImage(BrowseResultImageTypes it, bool expanded, Size s, Color backColor)
        {
            string key = ToImageKey(it, expanded);
            return GetImageByKey(key, s, backColor);
        }

        private static IImage GetImageByKey(string key, Size s, Color backColor)
        {
            if (key == null)
                throw new ArgumentNullException("key");

            ImageEntry xi;
            // A key that is not registered, or any key after Clear, falls back to the default
            // line-layer entry.
            if (!s_imageList.TryGetValue(key, out xi) || xi == null)
                xi = s_defEntry;

            if (xi == null || xi.XamlImage == null)
            {
                // Asserts and returns null when no image is available.
                TraceHelper.Assert(false);
                return null;
            }
            // Example: two requests for 16x16 on white return the same bitmap object; a 24x24
            // request then replaces the cache, so alternating sizes render again on every call.
            if (xi.LastBitmap != null && xi.LastBitmap.Size == s && xi.LastBackgroundColor == backColor)
                return xi.LastBitmap;
            xi.LastBackgroundColor = backColor;
            // The background color is stored first, then the new bitmap replaces the cached one.
            xi.LastBitmap = (IBitmap)xi.XamlImage.GetBitmap(s, backColor, false);
            TraceHelper.Assert(xi.LastBitmap != null);
            return (xi.LastBitmap);
        }

        /// <summary>
        /// The image registered under key (see AddImage), drawn at size s on backColor.
        /// </summary>
        public static IImage GetImage(string key, Size s, Color backColor)
        {
            // A null key throws ArgumentNullException, and a key that is not registered renders
            // the default line-layer image.
            return GetImageByKey(key, s, backColor);
        }

        /// <summary>
        /// Returns the XAML image itself, not a rendered bitmap; a key that is not registered falls
        /// back to the default entry, and a null key makes TryGetValue throw.
        /// </summary>
        public static XamlImage GetXamlImage(string key)
        {
            ImageEntry xi;
            if (!s_imageList.TryGetValue(key, out xi) || xi == null)
                xi = s_defEntry;

            return xi?.XamlImage;
        }

        public static void AddImage(string key, string xamlContent)
        {
            // The first image registered under a key wins; a later call with the same key is
            // ignored without notice.
            if (s_imageList.ContainsKey(key))
                return;

            Add(key, xamlContent);
        }

        /// <summary>
        /// Built-in images are removed too and not added back, but AddImage can register keys
        /// again.
        /// </summary>
        public static void Clear()
        {
            s_imageList.Clear();
        }
    }
}
