using System;
using System.Windows.Forms;


using BriveVik.GDI;
using BriveVik.Geometry;
using BriveVik.Projection;
using BriveVik.Common;
using BriveVik.Maps;

namespace BriveVik.WindowlessComponents.Special.Predefined.Raster
{
	/// <summary>
    /// Rasterprovider der kostenlose Karten von www.maps-for-free.com bietet
	/// </summary>
	public class MapsForFreeRasterProvider : MercatorWorldDividedRasterProvider
	{		
        /// <summary>
        /// Verfügbarer Typen
        /// </summary>
        public enum TopoTypes
        {
            /// <summary>
            /// User defined
            /// </summary>
            Userdefined = 0,
            /// <summary>
            /// Relief
            /// </summary>
            Relief = 1,
            /// <summary>
            /// Relief and Water
            /// </summary>
            ReliefWater = 2,
            /// <summary>
            /// Water
            /// </summary>
            Water=3,
            /// <summary>
            /// Administration
            /// </summary>
            Admin=4,
            /// <summary>
            /// Streets
            /// </summary>
            Streets=5,
            /// <summary>
            /// OpenStreetMaps
            /// </summary>
            OpenStreetMaps=25            
        }

        string m_formatString=Raster_Resources.URL_Relief;
        TopoTypes m_topoType;

        /// <summary>
        /// Konstruktor.
        /// </summary>
        public MapsForFreeRasterProvider():base()
        {
            // Starts at 12 although the initial pattern is the relief one, whose TopoType setting
            // uses 11; the limit only follows the theme once TopoType is assigned.
            m_nMaxZoomLevel=12;
        }

        /// <summary>
        /// Gibt den verwendeten Maxzoomlevel an. Ein Wert höher als MaxZoom ist nicht sinnvoll.
        /// MaxZoom:
        /// Relief = 11
        /// ReliefWater = 10
        /// Water = 10
        /// Admin = 8
        /// Streets = 11
        /// 
        /// </summary>
        public int MaxZoomlevel
        {
            set
            {
                // Not validated and not tied to the theme; a later TopoType assignment overwrites
                // it.
                m_nMaxZoomLevel=value;
            }
            get
            {
                return m_nMaxZoomLevel;
            }
        }

        /// <summary>
        /// Gibt den Format-String an, der fuer die URLs verwendet wird. Dabei steht {0} fuer den Zoomlevel,
        /// {1} fuer die y-Komponente und {2} fuer die x-Komponente in Tilekoordinaten.
        /// </summary>
        public string FormatString
        {
            set
            {
                if(value==null)
                    throw new System.ArgumentNullException();

                // The pattern must contain {0}, {1} and {2} because GetUrl always passes zoom
                // level, y and x in that order; {3} is rejected since no fourth argument is
                // supplied and string.Format would throw.
                if(!value.Contains("{0}") || !value.Contains("{1}") || !value.Contains("{2}") || value.Contains("{3}"))
                    throw new System.ArgumentException("Ungültiger Formatstring");

                m_formatString=value;
                // Tiles cached under the old pattern would otherwise still be shown.
                ClearCache();
            }
            get
            {
                return m_formatString;
            }
        }

        /// <summary>
        /// Gibt den Karteninhalt an
        /// </summary>
        public TopoTypes TopoType
        {
            set
            {
                m_topoType=value;
                switch(value)
                {
                    case TopoTypes.ReliefWater:
                        m_formatString=Raster_Resources.URL_ReliefWater;
                        m_nMaxZoomLevel=10;
                        break;
                    case TopoTypes.Water:
                        m_formatString=Raster_Resources.URL_Water;
                        m_nMaxZoomLevel=10;
                        break;
                    case TopoTypes.Admin:
                        m_formatString=Raster_Resources.URL_Administrativ;
                        m_nMaxZoomLevel=8;
                        break;
                    case TopoTypes.Streets:
                        m_formatString=Raster_Resources.URL_Strassen;
                        m_nMaxZoomLevel=11;
                        break;
                    case TopoTypes.Relief:
                        m_formatString=Raster_Resources.URL_Relief;
                        m_nMaxZoomLevel=11;
                        break;
                    case TopoTypes.OpenStreetMaps:
                        m_formatString=Raster_Resources.URL_OpenStreetMaps;
                        m_nMaxZoomLevel=18;                        
                        break;
                    // Userdefined and any undefined enum value keep the current format string and
                    // only reset the zoom limit to 11.
                    default:
                        m_nMaxZoomLevel=11;
                        break;
                }
                // Cached tiles were fetched with the previous address pattern, so they are dropped
                // whenever the theme changes.
                ClearCache();
            }
            get
            {
                return m_topoType;
            }
        }


		/// <summary>
		/// Gibt die URL für die gegebenen Map-Koordinaten an
		/// </summary>
        /// <param name="tx">Die X-Komponente in Tilekoordinaten</param>
        /// <param name="ty">Die Y-Komponente in Tilekoordinaten</param>
        /// <returns></returns>        
        public override string GetUrl(int tx, int ty)
        {
            try
            {
                // Example: zoom 5, ty 12, tx 17 fill {0}=5, {1}=12, {2}=17, so y precedes x in the
                // argument list.
                string result = string.Format(FormatString,
                    ZoomLevel, ty, tx);
                return result;
            }
            catch
            {
                // Any formatting failure yields null instead of an exception, so callers must
                // handle a null address.
                return null;
            }
        }
	}
}
