/*
 * Holds the border and symbol styles of a template as objects whose public fields sit behind
 * property wrappers, plus the abstract style that border drawing implements. Both style classes
 * start with VisibleTo set to SpecialVisibilities.Unlimited and copy themselves with Clone. The
 * border style also clones its pens and brushes, while the symbol style is copied only with
 * MemberwiseClone. AdjustSizesToRaster rounds widths or sizes through the geography to storable
 * values, and Clone(MGeographie) joins copying and rounding for symbols. MGeoDrawBorderStyle
 * declares Begin, a per-border PrepareFor and End for a subclass to implement, together with the
 * level the borders are drawn at.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using BriveVik.Drawing;

namespace BriveVik.BrinoVik
{
    /// <summary>A border style of a template: line pen (and desel pen), fill of double lines, highway type.</summary>
    [DebuggerDisplay("Id = {m_wID}, Name = {m_strLegendentext}, Type = {GetType()}")]
    public class MGrenzdarstellung : ICloneable, IDarstellung, IComparable
    {
        /// <summary>
        /// ID within the template, and also the only sort key used by CompareTo.
        /// </summary>
        public ushort m_wID;
        public string m_strLegendentext = "";
        public string m_strComment = "";
        /// <summary>
        /// The visibility range runs from 0 up to SpecialVisibilities.Unlimited by default, so a
        /// new style has no upper limit.
        /// </summary>
        public float m_wVisibleFrom;
        public float m_wVisibleTo = SpecialVisibilities.Unlimited;
        public bool m_bInvisible;
        /// <summary>
        /// Each new style gets its own black pen, and a gray one for the deselected state, so no
        /// two instances share a pen unless one is assigned.
        /// </summary>
        public Pen m_penLineStyle = new Pen(Color.Black, 0f);
        public Pen m_penLineStyleDesel = new Pen(Color.Gray, 0f);
        /// <summary>
        /// The fill brushes start as null; Clone and the drawing code must allow for that.
        /// </summary>
        public Brush m_brFillStyle;
        public Brush m_brFillStyleDesel;
        /// <summary>
        /// By its Description, 0 means a single line and no double line.
        /// </summary>
        public byte m_btHighway;
        /// <summary>
        /// Widths are in map units by default; fatType_geo is the same value as MStyleUnits.Map.
        /// </summary>
        public MStyleUnits m_styleUnit = MStyleUnits.fatType_geo;

        /// <summary>
        /// The properties are virtual thin wrappers over the public fields, so code that writes a
        /// field directly bypasses any override.
        /// </summary>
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

        /// <summary>
        /// The getters hand out the stored Pen itself, so changing its Width through LineStyle
        /// changes this style.
        /// </summary>
        [Description("Linie der Grenze")]
        public Pen LineStyle { get { return m_penLineStyle; } set { m_penLineStyle = value; } }

        [Description("Linie der Grenze für den deselektierten Fall")]
        public Pen LineStyleDesel { get { return m_penLineStyleDesel; } set { m_penLineStyleDesel = value; } }

        [Description("Füllung (Innenlinie) einer Doppellinie")]
        public Brush FillStyle { get { return m_brFillStyle; } set { m_brFillStyle = value; } }

        [Description("Füllung (Innenlinie) einer Doppellinie für den deselektierten Fall")]
        public Brush FillStyleDesel { get { return m_brFillStyleDesel; } set { m_brFillStyleDesel = value; } }

        [Description("Art der Doppellinie (0 = einfache Linie)")]
        public byte Highway { get { return m_btHighway; } set { m_btHighway = value; } }

        [Description("Einheit der Linienbreite")]
        public MStyleUnits StyleUnit { get { return m_styleUnit; } set { m_styleUnit = value; } }

        /// <summary>
        /// MemberwiseClone copies the field references, so each pen and brush is cloned through
        /// ICloneable to keep the copy from sharing them. A null stays null.
        /// </summary>
        public virtual object Clone()
        {
            MGrenzdarstellung gd = (MGrenzdarstellung)MemberwiseClone();
            gd.m_penLineStyle = m_penLineStyle == null ? null : (Pen)((ICloneable)m_penLineStyle).Clone();
            gd.m_penLineStyleDesel = m_penLineStyleDesel == null ? null : (Pen)((ICloneable)m_penLineStyleDesel).Clone();
            gd.m_brFillStyle = m_brFillStyle == null ? null : (Brush)((ICloneable)m_brFillStyle).Clone();
            gd.m_brFillStyleDesel = m_brFillStyleDesel == null ? null : (Brush)((ICloneable)m_brFillStyleDesel).Clone();
            return gd;
        }

        /// <summary>Rounds the pen widths to what the geography can store.</summary>
        public void AdjustSizesToRaster(MGeographie pGeo)
        {
            // Without a geography the widths stay as they are.
            if (pGeo == null)
            {
                return;
            }
            // Only the two pen widths are rounded; the brushes are left untouched.
            if (m_penLineStyle != null)
            {
                // GetStorableDarstellungSize returns a double, hence the cast back to float.
                m_penLineStyle.Width = (float)pGeo.GetStorableDarstellungSize(m_penLineStyle.Width);
            }
            if (m_penLineStyleDesel != null)
            {
                m_penLineStyleDesel.Width = (float)pGeo.GetStorableDarstellungSize(m_penLineStyleDesel.Width);
            }
        }

        /// <summary>
        /// Returns the legend text, which starts as an empty string.
        /// </summary>
        public override string ToString()
        {
            return m_strLegendentext;
        }

        /// <summary>Border styles sort by ID (Array.Sort of a layer's border styles).</summary>
        public int CompareTo(object obj)
        {
            // Anything that is not a border style, null included, yields 1, so it sorts before
            // this one. For IDs 3 and 7 the result is negative, so 3 sorts first.
            return obj is MGrenzdarstellung other ? m_wID.CompareTo(other.m_wID) : 1;
        }
    }

    /// <summary>A symbol style of a template: symbol number (hard-coded form), size, line and fill colours.</summary>
    [DebuggerDisplay("Id = {m_wID}, Name = {m_strLegendentext}, Type = {GetType()}")]
    public class MSymboldarstellung : ICloneable, IDarstellung
    {
        public ushort m_wID;
        public string m_strLegendentext = "";
        public string m_strComment = "";
        public float m_wVisibleFrom;
        public float m_wVisibleTo = SpecialVisibilities.Unlimited;
        public bool m_bInvisible;
        /// <summary>
        /// Defaults are symbol 1 at size 1000, a black outline and a red fill.
        /// </summary>
        public ushort m_wSymbolNumber = 1;
        public float m_fSize = 1000f;
        public Color m_crVg = Color.Black;
        public Color m_crHg = Color.Red;
        /// <summary>
        /// The locked pair is the gray colouring used for the deselected state.
        /// </summary>
        public Color m_crVgLocked = Color.Gray;
        public Color m_crHgLocked = Color.LightGray;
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

        [Description("Vordergrundfarbe (Umrandung) des Symbols")]
        public Color Vg { get { return m_crVg; } set { m_crVg = value; } }

        [Description("Hintergrundfarbe (Füllung) des Symbols")]
        public Color Hg { get { return m_crHg; } set { m_crHg = value; } }

        [Description("Vordergrundfarbe für den deselektierten Fall")]
        public Color VgLocked { get { return m_crVgLocked; } set { m_crVgLocked = value; } }

        [Description("Hintergrundfarbe für den deselektierten Fall")]
        public Color HgLocked { get { return m_crHgLocked; } set { m_crHgLocked = value; } }

        [Description("Schatten zeichnen")]
        public bool Shadow { get { return m_bShadow; } set { m_bShadow = value; } }

        /// <summary>
        /// Unlike the border style, no field is copied separately; MemberwiseClone takes each field
        /// as it is.
        /// </summary>
        public virtual object Clone()
        {
            return MemberwiseClone();
        }

        /// <summary>A copy whose sizes are rounded to what the geography can store.</summary>
        public object Clone(MGeographie pGeo)
        {
            // Goes through the virtual Clone, so an override still makes the copy, and only the
            // copy's size is rounded while this instance keeps its own.
            MSymboldarstellung sd = (MSymboldarstellung)Clone();
            sd.AdjustSizesToRaster(pGeo);
            return sd;
        }

        public void AdjustSizesToRaster(MGeographie pGeo)
        {
            // A null geography leaves the size unchanged.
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
        /// <summary>
        /// MarshalAs U1 makes the bool returns marshal as one byte; this matters only when the
        /// methods are called across the native boundary.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public abstract bool Begin(MGeoEbene pEbene, MGeoTemplate pTemplate);

        /// <summary>
        /// Receives a border index and hands back, through out parameters, the pen and brush to
        /// draw that border with.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public abstract bool PrepareFor(uint grenze, out Pen pPen, out Brush pBrush);

        /// <summary>The visibility level the borders are drawn at (set by the drawing before Begin).</summary>
        public float VisibilityLevel { get; set; } = SpecialVisibilities.Always;

        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public abstract bool End();
    }
}
