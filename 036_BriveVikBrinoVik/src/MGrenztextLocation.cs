using System;
using BriveVik.GDI;
using BriveVik.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace BriveVik.BrinoVik
{
   /// <summary>
   /// Ort einer Grenzbeschriftung
   /// </summary>
    public class MGrenztextLocation
    {
        /// <summary>
        /// Stelle, wo der Grenztext erscheint
        /// </summary>
        public PointF m_fPoint;
        /// <summary>
        /// Grenzsegment, dem der Text zugeordnet ist
        /// </summary>
        public UInt32 m_dwGrenzsegment;
        /// <summary>
        /// Winkel des Textes
        /// </summary>
        public UInt16 m_wWinkel;
        /// <summary>
        /// Text an Grenzsegment anschmiegen
        /// </summary>
        public Boolean m_bAnschmiegen;

        /// <summary>
        /// Stelle, wo der Grenztext erscheint
        /// </summary>
        [Description("Stelle, wo der Grenztext erscheint")]
        public PointF Point
        {
            get {
                // A plain public field with no checks; the property only exists so designers and
                // property grids can show it.
                return m_fPoint;
            }
            set {
                m_fPoint = value;
            }
        }
        /// <summary>
        /// Grenzsegment, dem der Text zugeordnet ist
        /// </summary>
        [Description("Grenzsegment, dem der Text zugeordnet ist")]
        public UInt32 Grenzsegment
        {
            get {
                // No check against the real segment count; an out-of-range segment is passed on
                // unchanged.
                return m_dwGrenzsegment;
            }
            set {
                m_dwGrenzsegment = value;
            }
        }
        /// <summary>
        /// Winkel des Textes
        /// </summary>
        [Description("Winkel des Textes")]
        public UInt16 Winkel
        {
            get {
                // Unsigned 16-bit, so negative angles cannot be stored.
                return m_wWinkel;
            }
            set {
                m_wWinkel = value;
            }
        }
        /// <summary>
        /// Text an Grenzsegment anschmiegen
        /// </summary>
        [Description("Text an Grenzsegment anschmiegen")]
        public Boolean Anschmiegen
        {
            get {
                return m_bAnschmiegen;
            }
            set {
                m_bAnschmiegen = value;
            }
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        public MGrenztextLocation()
        {
        }
    }
}
