/*
 * Maps the process-wide drawing implementation stored in Module1.g_GeoDrawingImplTex to and from
 * the public WindowsDrawingTechnologies values, so all callers share one setting.
 */
using System;

namespace BriveVik.OGRWrapper
{
    using BriveVik.Drawing.Interop;

    public class MOGRWrapper
    {
        /// <summary>
        /// Static with no locking; reads and writes go straight to the shared global.
        /// </summary>
        public static WindowsDrawingTechnologies WindowsDrawingTechnology
        {
            get
            {
                // A stored value outside the four known ones maps to Unknown instead of throwing.
                switch (Module1.g_GeoDrawingImplTex)
                {
                    case ogrGeoDrawingImplTex.ogrGeoDrawingImplTex0:
                        return WindowsDrawingTechnologies.Gdip;
                    case ogrGeoDrawingImplTex.ogrGeoDrawingImplTex1:
                        return WindowsDrawingTechnologies.Gdi;
                    case ogrGeoDrawingImplTex.ogrGeoDrawingImplTex2:
                        return WindowsDrawingTechnologies.MixedGdiGdiPlus;
                    case ogrGeoDrawingImplTex.ogrGeoDrawingImplTex3:
                        return WindowsDrawingTechnologies.GDIPlusEx;
                    default:
                        return WindowsDrawingTechnologies.Unknown;
                }
            }
            set
            {
                ogrGeoDrawingImplTex geoDrawingTex;

                // Only the four known technologies map; Unknown or any other value throws
                // ArgumentException and leaves the global unchanged.
                switch (value)
                {
                    case WindowsDrawingTechnologies.Gdip:
                        geoDrawingTex = ogrGeoDrawingImplTex.ogrGeoDrawingImplTex0;
                        break;
                    case WindowsDrawingTechnologies.Gdi:
                        geoDrawingTex = ogrGeoDrawingImplTex.ogrGeoDrawingImplTex1;
                        break;
                    case WindowsDrawingTechnologies.MixedGdiGdiPlus:
                        geoDrawingTex = ogrGeoDrawingImplTex.ogrGeoDrawingImplTex2;
                        break;
                    case WindowsDrawingTechnologies.GDIPlusEx:
                        geoDrawingTex = ogrGeoDrawingImplTex.ogrGeoDrawingImplTex3;
                        break;
                    default:
                        throw new ArgumentException();
                }

                // Writes only on change; a round trip such as setting Gdi stores
                // ogrGeoDrawingImplTex1, which the getter maps back to Gdi.
                if (Module1.g_GeoDrawingImplTex != geoDrawingTex)
                {
                    Module1.g_GeoDrawingImplTex = geoDrawingTex;
                }
            }
        }
    }
}
