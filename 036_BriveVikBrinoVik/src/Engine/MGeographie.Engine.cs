using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using BriveVik.Drawing;
using MelraniaEngine;

namespace BriveVik.BrinoVik
{
    /// <summary>
    /// The rest of MGeographie: opening, closing, layers and the map's facts, on the native
    /// geography (the engine's GeoMap behind CGeographie).
    /// </summary>
    public partial class MGeographie
    {
        private static readonly List<string> s_geoPaths = new List<string>();

        public MGeographie()
        {
            Init();
        }

        internal unsafe GeoMap Map
        {
            get { return GetCGeographie(true)->Map; }
        }

        /// <summary>Map units a point takes on the sheet for the drawing to come (0 if not known): a text in points is that size there.</summary>
        public static float UnitsPerPoint
        {
            get { return MelraniaRenderer.SheetUnitsPerPoint; }
            set { MelraniaRenderer.SheetUnitsPerPoint = value; }
        }

        /// <summary>Drawing techniques the engine offers here.</summary>
        public static MGeoDrawingImplTex[] AvailableDrawingImplTexs
        {
            get { return new MGeoDrawingImplTex[] { MGeoDrawingImplTex.GDIplus }; }
        }

        /// <summary>Closes the geography and releases the native object.</summary>
        protected virtual unsafe void OnDispose()
        {
            lock (m_disposeLock)
            {
                if (m_pGeo != null)
                {
                    Close();
                    MelraniaEngine.NativeObjects.Detach(&m_pGeo->m_handle);
                    Module1.delete(m_pGeo, 0x49c);
                    m_pGeo = null;
                }
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool IsClosed()
        {
            CGeographie* p = GetCGeographie(false);
            return p == null || p->Map == null || p->Map.Closed;
        }

        /// <summary>Opens a MELRANIA file; throws MMelraniaException when it cannot be read.</summary>
        public virtual void Open(string lpszFileName, OpenFlags OpenFlags, ushort wFeinsteEbene, string lpszTemplate, string lpszLicenseKey, string lpszProjectionSettings)
        {
            GeoMap map = Map;
            MelraniaFile.Read(map, lpszFileName, OpenFlags);
            if (!string.IsNullOrEmpty(lpszProjectionSettings))
            {
                map.Proj4 = lpszProjectionSettings;
            }
            if (wFeinsteEbene != 0)
            {
                map.FeinsteEbene = wFeinsteEbene;
            }
            if (!string.IsNullOrEmpty(lpszTemplate))
            {
                MelraniaFile.ReadTemplate(map.StandardTemplate, lpszTemplate);
            }
            raise_GeopathChanged();
        }

        public void Open(string lpszFileName, OpenFlags OpenFlags)
        {
            Open(lpszFileName, OpenFlags, 0, null, null, null);
        }

        public virtual void Close()
        {
            GeoMap map = GetCGeographieMapOrNull();
            if (map != null)
            {
                map.Closed = true;
            }
        }

        private unsafe GeoMap GetCGeographieMapOrNull()
        {
            CGeographie* p = GetCGeographie(false);
            return p == null ? null : p->Map;
        }

        /// <summary>The standard template of the map (the styles stored in the map file).</summary>
        public MGeoTemplate GetStandardTemplate()
        {
            if (IsClosed())
            {
                return null;
            }
            if (m_pInternTemplate == null)
            {
                m_pInternTemplate = new MGeoTemplate(this, true);
            }
            return m_pInternTemplate;
        }

        /// <summary>Search folders for base geographies (index 0 is the program's own map folder).</summary>
        public static string GetGeoPath(int index)
        {
            lock (s_geoPaths)
            {
                return index >= 0 && index < s_geoPaths.Count ? s_geoPaths[index] : null;
            }
        }

        public static void SetGeoPath(int index, string path)
        {
            lock (s_geoPaths)
            {
                while (s_geoPaths.Count <= index)
                {
                    s_geoPaths.Add(null);
                }
                s_geoPaths[index] = path;
            }
            raise_GeopathChanged();
        }

        /// <summary>
        /// Makes the folder the current one (index 0); the folders used before move down the recent
        /// list, which keeps MaxRecentGeoPath earlier folders.
        /// </summary>
        public static void SetGeoPath(string path)
        {
            lock (s_geoPaths)
            {
                s_geoPaths.RemoveAll(p => p != null && string.Equals(p, path, StringComparison.OrdinalIgnoreCase));
                s_geoPaths.Insert(0, path);
                while (s_geoPaths.Count > MaxRecentGeoPath + 1)
                {
                    s_geoPaths.RemoveAt(s_geoPaths.Count - 1);
                }
            }
            raise_GeopathChanged();
        }

        /// <summary>The engine stores style sizes as whole steps of the map's Darstellungsmapping (steps per map unit): the nearest storable size.</summary>
        public double GetStorableDarstellungSize(double size)
        {
            return Math.Round(size * Map.SourceMappingScale) / Map.SourceMappingScale;
        }

        /// <summary>The smallest style size the engine can store (one step of the Darstellungsmapping).</summary>
        public double GetMinimumStorableDarstellungSize()
        {
            return 1.0 / Map.SourceMappingScale;
        }

        public MGeoProgress SetProgressObject(MGeoProgress progress)
        {
            MGeoProgress old = m_pProgress;
            m_pProgress = progress;
            return old;
        }
    }
}
