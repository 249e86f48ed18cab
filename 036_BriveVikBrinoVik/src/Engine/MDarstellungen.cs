using System;
using System.ComponentModel;
using System.Diagnostics;
using BriveVik.Drawing;

namespace BriveVik.BrinoVik
{
    /// <summary>A border style of a template: line pen (and desel pen), fill of double lines, highway type.</summary>
    [DebuggerDisplay("Id = {m_wID}, Name = {m_strLegendentext}, Type = {GetType()}")]
    public class MGrenzdarstellung : ICloneable, IDarstellung
    {
        public ushort m_wID;
        public string m_strLegendentext = "";
        public string m_strComment = "";
        public float m_wVisibleFrom;
        public float m_wVisibleTo = SpecialVisibilities.Unlimited;
        public bool m_bInvisible;
        public Pen m_pLineStyle = new Pen(Color.Black, 0f);
        public Pen m_pLineStyleDesel = new Pen(Color.Gray, 0f);
        public Brush m_pFillStyle;
        public Brush m_pFillStyleDesel;
        public byte m_bHighway;
        public MStyleUnits m_styleUnit = MStyleUnits.fatType_geo;

        [Description("ID der Darstellung")]
        public virtual ushort ID { get { return m_wID; } set { m_wID = value; } }

        [Description("Text für die Verwendung in Legenden")]
        public virtual string Legendentext { get { return m_strLegendentext; } set { m_strLegendentext = value; } }

        [Description("Kommentar (nicht verwendet)")]
        public virtual string Comment { get { return m_strComment; } set { m_strComment = value; } }

        [Description("Untere Grenze der Sichtbarkeit")]
        public virtual float VisibleFrom { get { return m_wVisibleFrom; } set { m_wVisibleFrom = value; } }

        [Description("Obere Grenze der Sichtbarkeit")]
        public virtual float VisibleTo { get { return m_wVisibleTo; } set { m_wVisibleTo = value; } }

        [Description("Unsichtbar schalten")]
        public virtual bool Invisible { get { return m_bInvisible; } set { m_bInvisible = value; } }

        [Description("Linie der Grenze")]
        public Pen LineStyle { get { return m_pLineStyle; } set { m_pLineStyle = value; } }

        [Description("Linie der Grenze für den deselektierten Fall")]
        public Pen LineStyleDesel { get { return m_pLineStyleDesel; } set { m_pLineStyleDesel = value; } }

        [Description("Füllung (Innenlinie) einer Doppellinie")]
        public Brush FillStyle { get { return m_pFillStyle; } set { m_pFillStyle = value; } }

        [Description("Füllung (Innenlinie) einer Doppellinie für den deselektierten Fall")]
        public Brush FillStyleDesel { get { return m_pFillStyleDesel; } set { m_pFillStyleDesel = value; } }

        [Description("Art der Doppellinie (0 = einfache Linie)")]
        public byte Highway { get { return m_bHighway; } set { m_bHighway = value; } }

        [Description("Einheit der Linienbreite")]
        public MStyleUnits StyleUnit { get { return m_styleUnit; } set { m_styleUnit = value; } }

        public virtual object Clone()
        {
            MGrenzdarstellung gd = (MGrenzdarstellung)MemberwiseClone();
            gd.m_pLineStyle = m_pLineStyle == null ? null : (Pen)((ICloneable)m_pLineStyle).Clone();
            gd.m_pLineStyleDesel = m_pLineStyleDesel == null ? null : (Pen)((ICloneable)m_pLineStyleDesel).Clone();
            gd.m_pFillStyle = m_pFillStyle == null ? null : (Brush)((ICloneable)m_pFillStyle).Clone();
            gd.m_pFillStyleDesel = m_pFillStyleDesel == null ? null : (Brush)((ICloneable)m_pFillStyleDesel).Clone();
            return gd;
        }

        /// <summary>Rounds the pen widths to what the geography can store.</summary>
        public void AdjustSizesToRaster(MGeographie pGeo)
        {
            if (pGeo == null)
            {
                return;
            }
            if (m_pLineStyle != null)
            {
                m_pLineStyle.Width = (float)pGeo.GetStorableDarstellungSize(m_pLineStyle.Width);
            }
            if (m_pLineStyleDesel != null)
            {
                m_pLineStyleDesel.Width = (float)pGeo.GetStorableDarstellungSize(m_pLineStyleDesel.Width);
            }
        }

        public override string ToString()
        {
            return m_strLegendentext;
        }
    }

    /// <summary>A symbol style of a template: symbol number (hard-coded form), size, pen and fill.</summary>
    [DebuggerDisplay("Id = {m_wID}, Name = {m_strLegendentext}, Type = {GetType()}")]
    public class MSymboldarstellung : ICloneable, IDarstellung
    {
        public ushort m_wID;
        public string m_strLegendentext = "";
        public string m_strComment = "";
        public float m_wVisibleFrom;
        public float m_wVisibleTo = SpecialVisibilities.Unlimited;
        public bool m_bInvisible;
        public ushort m_wSymbolNumber = 1;
        public float m_fSize = 1000f;
        public Pen m_pPen = new Pen(Color.Black, 0f);
        public Brush m_pBrush = new SolidBrush(Color.Red);
        public bool m_bShadow;

        [Description("ID der Darstellung")]
        public virtual ushort ID { get { return m_wID; } set { m_wID = value; } }

        [Description("Text für die Verwendung in Legenden")]
        public virtual string Legendentext { get { return m_strLegendentext; } set { m_strLegendentext = value; } }

        [Description("Kommentar (nicht verwendet)")]
        public virtual string Comment { get { return m_strComment; } set { m_strComment = value; } }

        [Description("Untere Grenze der Sichtbarkeit")]
        public virtual float VisibleFrom { get { return m_wVisibleFrom; } set { m_wVisibleFrom = value; } }

        [Description("Obere Grenze der Sichtbarkeit")]
        public virtual float VisibleTo { get { return m_wVisibleTo; } set { m_wVisibleTo = value; } }

        [Description("Unsichtbar schalten")]
        public virtual bool Invisible { get { return m_bInvisible; } set { m_bInvisible = value; } }

        [Description("Nummer des (fest eingebauten) Symbols")]
        public ushort SymbolNumber { get { return m_wSymbolNumber; } set { m_wSymbolNumber = value; } }

        [Description("Größe des Symbols in MELRANIA-Koordinaten")]
        public float Size { get { return m_fSize; } set { m_fSize = value; } }

        [Description("Umrandung des Symbols")]
        public Pen Pen { get { return m_pPen; } set { m_pPen = value; } }

        [Description("Füllung des Symbols")]
        public Brush Brush { get { return m_pBrush; } set { m_pBrush = value; } }

        [Description("Schatten zeichnen")]
        public bool Shadow { get { return m_bShadow; } set { m_bShadow = value; } }

        public virtual object Clone()
        {
            MSymboldarstellung sd = (MSymboldarstellung)MemberwiseClone();
            sd.m_pPen = m_pPen == null ? null : (Pen)((ICloneable)m_pPen).Clone();
            sd.m_pBrush = m_pBrush == null ? null : (Brush)((ICloneable)m_pBrush).Clone();
            return sd;
        }

        /// <summary>A copy whose sizes are rounded to what the geography can store.</summary>
        public object Clone(MGeographie pGeo)
        {
            MSymboldarstellung sd = (MSymboldarstellung)Clone();
            sd.AdjustSizesToRaster(pGeo);
            return sd;
        }

        public void AdjustSizesToRaster(MGeographie pGeo)
        {
            if (pGeo != null)
            {
                m_fSize = (float)pGeo.GetStorableDarstellungSize(m_fSize);
            }
        }

        public override string ToString()
        {
            return m_strLegendentext;
        }
    }
}

namespace BriveVik.BrinoVik.GeoStyles
{
    /// <summary>Style for drawing the borders of a layer: pen (and brush for double lines) per border.</summary>
    public abstract class MGeoDrawBorderStyle : MGeoEbeneBasedDrawStyle
    {
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public abstract bool Begin(MGeoEbene pEbene, MGeoTemplate pTemplate);

        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public abstract bool PrepareFor(uint grenze, out Pen pPen, out Brush pBrush);

        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public abstract bool End();
    }
}
