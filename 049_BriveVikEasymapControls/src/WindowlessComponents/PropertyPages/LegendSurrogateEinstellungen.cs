/*
 * Exposes the header, content, background, border, shadow, column and sort settings of a headered
 * grid legend to the property grid, and writes each change straight to the wrapped grid. Fonts and
 * widths are shown to the user in points and stored in the grid's coordinates, converted through
 * LayoutMetricHelper and distance extension methods. Border and shadow are Pens that are rebuilt
 * on every change, carrying over whichever part was not edited. Several boolean properties serve
 * as the Condition named in LTPropertyRes attributes and hide entries that do not apply to the
 * concrete legend type.
 */
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.TypeEditors;
using BriveVik.Data.Common.Scripting;
using BriveVik.Data.Common.Scripting.UI;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.LegendEinstellungen;
using BriveVik.Easymap.Controls.WindowlessComponents.GridHeaderElements;
using BriveVik.Maps.Analysis.LegendComponents;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using System;
using System.ComponentModel;
using BriveVik.Data.Common.TypeEditors;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages
{
    /// <summary>
    /// Dieser Surrogate wird benutzt, um den Kopf einer Legende über das Eigenschaftenfenster zu fomatieren.
    /// </summary>
    [DefaultResourceClass(typeof(PropertyPages_Resources))]
    public class LegendSurrogateEinstellungen : BaseLegendSurrogate
    {
        #region Constructor

        /// <summary>
        /// Erstellt einen Surrogate und initialisiert ihn für die übergebenen Legende.
        /// </summary>
        /// <param name="legende">Eine Legende deren Kopf formatiert werden soll.</param>
        public LegendSurrogateEinstellungen(global::BriveVik.WindowlessComponents.Special.Predefined.HeaderedGrid legende) : base(legende)
        {
        }
        #endregion

        #region CTor

        /// <summary>
        /// initialize
        /// </summary>
        static LegendSurrogateEinstellungen()
        {
            // Registers the description provider for this type once, before the first instance is
            // created.
            LtPropertySpecTypeDescriptionProvider.Register(typeof(LegendSurrogateEinstellungen));
        }
        #endregion

        #region Properties

        /// <summary>
        /// Visibility condition for the content font and text color, and, together with the grid's
        /// own flag, for line spacing; setting it false hides those entries.
        /// </summary>
        public bool ShowInhaltProperties { get; set; } = true;

        #region Header

        /// <summary>
        /// Der Titel der Legende.
        /// </summary>
        [CategoryUeberschrift]
        [LTPropertyRes("Inhalt", Order = 10)]
        [Editor(typeof(ScriptingMultilineTextEditor), typeof(LTTypeEditor))]
        [TypeConverter(typeof(MultilineTextConverter))]
        [ScriptingContextProviderProperty(nameof(HeaderScriptingContextProvider))]
        public string Header
        {
            get
            {
                // Reads and writes go straight to the grid with no conversion or validation;
                // m_gridControl must not be null here, unlike the base class's BeginInit and
                // EndInit, which guard against null.
                return m_gridControl.Header;
            }
            set
            {
                m_gridControl.Header = value;
            }
        }


        /// <summary>
        /// Scripting context for the header editor; null when the header component is not an
        /// EMGridHeaderTextElement.
        /// </summary>
        private IScriptingContextProvider HeaderScriptingContextProvider
        {
            get { return (m_gridControl.HeaderComponent as EMGridHeaderTextElement)?.ScriptingContextProvider; }
        }

        /// <summary>
        /// Legt die Ausrichtung im Legendenkopf fest.
        /// </summary>
        [CategoryUeberschrift]
        [LTPropertyRes("Ausrichtung", Order = 11)]
        [TypeConverter(typeof(HorizontalStringAlignmentTypeConverter))]
        public StringAlignment HeaderHorizontalAlignment
        {
            get
            {
                return m_gridControl.HeaderHorizontalAlignment;
            }
            set
            {
                m_gridControl.HeaderHorizontalAlignment = value;
            }
        }

        /// <summary>
        /// Legt den Font für den Kopf fest.
        /// </summary>
        [CategoryUeberschrift]
        [LTPropertyRes("SchriftartDesTitels", Order = 12)]
        [Editor(typeof(FontEditor), typeof(LTTypeEditor))]
        [TypeConverter(typeof(FontTypeConverter))]
        public BriveVik.Drawing.Font HeaderFont
        {
            get
            {
                // The grid stores the header font in its own coordinate units; the getter presents
                // it in points, and the setter converts back, both relative to the grid itself.
                return LayoutMetricHelper.GetCoordsFontInPoints(m_gridControl.FontHeader, m_gridControl);
            }
            set
            {
                m_gridControl.FontHeader = LayoutMetricHelper.GetPointFontInCoords(value, m_gridControl);
            }
        }

        /// <summary>
        /// Legt die Schriftfarbe für den Kopf fest.
        /// </summary>
        [CategoryUeberschrift]
        [LTPropertyRes("SchriftfarbeDesTitels", Order = 13)]
        [Editor(typeof(ColorDropDownEditor), typeof(LTTypeEditor))]
        [TypeConverter(typeof(ColorRGBTypeConverter))]
        public Color HeaderFontColor
        {
            get
            {
                return m_gridControl.ColorHeader;
            }
            set
            {
                m_gridControl.ColorHeader = value;
            }
        }
        #endregion

        #region Inhalt

        /// <summary>
        /// Legt die Schriftart für den Inhalt fest.
        /// </summary>
        [CategoryInhalt]
        [LTPropertyRes("SchriftartDesLegendentextes", Order = 13, Condition = nameof(ShowInhaltProperties))]
        [Editor(typeof(FontEditor), typeof(LTTypeEditor))]
        [TypeConverter(typeof(FontTypeConverter))]
        public BriveVik.Drawing.Font Font
        {
            get
            {
                // Uses the same point and coordinate conversion as the header font, applied to the
                // content font.
                return LayoutMetricHelper.GetCoordsFontInPoints(m_gridControl.Font, m_gridControl);
            }
            set
            {
                m_gridControl.Font = LayoutMetricHelper.GetPointFontInCoords(value, m_gridControl);
            }
        }

        /// <summary>
        /// Legt die Schriftfarbe für den Inhalt fest.
        /// </summary>
        [CategoryInhalt]
        [LTPropertyRes("SchriftfarbeDesLegendentextes", Order = 14, Condition = nameof(ShowInhaltProperties))]
        [Editor(typeof(ColorDropDownEditor), typeof(LTTypeEditor))]
        [TypeConverter(typeof(ColorRGBTypeConverter))]
        public Color TextColor
        {
            get
            {
                return m_gridControl.TextColor;
            }
            set
            {
                m_gridControl.TextColor = value;
            }
        }

        /// <summary>
        /// Line spacing is offered only when content properties are enabled and the grid itself
        /// reports that it shows line spacing.
        /// </summary>
        bool ShowLineSpacing
        {
            get { return ShowInhaltProperties && m_gridControl.ShowLineSpacing; }
        }

        /// <summary>
        /// Legt den Zeilenabstand fest
        /// </summary>
        [CategoryInhalt]
        [LTPropertyRes("Zeilenabstand", Order = 15, Condition = nameof(ShowLineSpacing))]
        [TypeConverter(typeof(BriveVik.WindowlessComponents.Special.Predefined.LineSpacingTypeConverter))]
        public float LineSpacing
        {
            // Line spacing is passed through unchanged, without the point conversion used for
            // fonts and widths.
            get { return m_gridControl.LineSpacing; }
            set { m_gridControl.LineSpacing = value; }
        }
        #endregion

        #region Hintergrund

        /// <summary>
        /// Legt den Hintergrund der Legende durch einen BriveVik.Drawing.Brush fest.
        /// </summary>
        [CategoryHintergrund]
        [LTPropertyRes("Fuellung", Order = 20)]
        [Editor(typeof(BrushDropDownEditor), typeof(LTTypeEditor))]
        [TypeConverter(typeof(BrushRGBTypeConverter))]
        public virtual BriveVik.Drawing.Brush Fill
        {
            get
            {
                return m_gridControl.Fill;
            }
            set
            {
                m_gridControl.Fill = value;
            }
        }
        #endregion

        #region Rahmen

        /// <summary>
        /// Legt die Rahmenfarbe der Legende fest.
        /// </summary>
        [CategoryRahmen]
        [LTPropertyRes("Farbe", Order = 21)]
        [Editor(typeof(ColorDropDownEditor), typeof(LTTypeEditor))]
        [TypeConverter(typeof(ColorRGBTypeConverter))]
        public virtual Color BorderColor
        {
            get
            {
                return m_gridControl.Border.Color;
            }
            set
            {
                // Changing the color builds a new Pen that keeps the current border width.
                m_gridControl.Border = new Pen(value, m_gridControl.Border.Width);
            }
        }

        /// <summary>
        /// Die Dicke des Legendenrahmens.
        /// </summary>
        [CategoryRahmen]
        [LTPropertyRes("Breite", Order = 22)]
        [TypeConverter(typeof(SizeFloatConverterPt0AsHaarlinie))]
        [Editor(typeof(LineWidthEditorPt0AsHaarlinie), typeof(LTTypeEditor))]
        public virtual float BorderWidth
        {
            get
            {
                // The width is stored in coordinates and shown in points, converted relative to
                // the grid's Parent rather than to the grid itself as the fonts are.
                return m_gridControl.Border.Width.GetCoordsDistanceInPoints(m_gridControl.Parent);
            }
            set
            {
                // Negative widths throw before the pen is rebuilt; zero is accepted.
                if (value < 0)
                    throw new ArgumentOutOfRangeException();
                // The new pen keeps the current color; the point value is converted to coordinates
                // of the parent.
                m_gridControl.Border = new Pen(m_gridControl.Border.Color, value.GetPointDistanceInCoords(m_gridControl.Parent));
            }
        }
        #endregion

        #region Schatten

        /// <summary>
        /// Legt die Schattenfarbe fest.
        /// </summary>
        [CategoryRahmen]
        [LTPropertyRes("Schattenfarbe", Order = 31)]
        [Editor(typeof(ColorDropDownEditor), typeof(LTTypeEditor))]
        [TypeConverter(typeof(ColorRGBTypeConverter))]
        public virtual Color ShadowColor
        {
            get
            {
                return m_gridControl.Shadow.Color;
            }
            set
            {
                // Rebuilds the shadow pen with the new color and keeps its current width.
                m_gridControl.Shadow = new Pen(value, m_gridControl.Shadow.Width);
            }
        }

        /// <summary>
        /// Die Breite des Legendenschattens.
        /// </summary>
        [CategoryRahmen]
        [LTPropertyRes("Schattenabstand", Order = 32)]
        [TypeConverter(typeof(SizeFloatConverterPt))]
        [Editor(typeof(LineWidthEditorPt), typeof(LTTypeEditor))]
        public virtual float ShadowWidth
        {
            get
            {
                return m_gridControl.Shadow.Width.GetCoordsDistanceInPoints(m_gridControl.Parent);
            }
            set
            {
                // Follows the same rule as the border: negative values throw, and the rebuilt pen
                // keeps the shadow color while the value is converted relative to the parent.
                if (value < 0)
                    throw new ArgumentOutOfRangeException();
                m_gridControl.Shadow = new Pen(m_gridControl.Shadow.Color, value.GetPointDistanceInCoords(m_gridControl.Parent));
            }
        }
        #endregion

        #region Anzahl der Spalten

        /// <summary>
        /// The column count is shown for a classified legend only when it is discrete, for a
        /// BaseMapLegend always, and otherwise not at all. LegendKlassifizierung is tested first,
        /// so its Diskret result decides for any grid that matches both types.
        /// </summary>
        public virtual bool ShowSpalten
        {
            get
            {
                if (m_gridControl is LegendKlassifizierung)
                {
                    return (m_gridControl as LegendKlassifizierung).Diskret;
                }
                if (m_gridControl is BaseMapLegend)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Legt die Anzahl der Blöcke bzw. Spalten fest, in der die Legende untergliedert ist.
        /// </summary>
        [CategorySpalten]
        [LTPropertyRes("Anzahl", Condition = nameof(ShowSpalten), Order = 40)]
        public uint Blocks
        {
            get
            {
                return m_gridControl.Blocks;
            }
            set
            {
                // Blocks is unsigned, so the grid never receives a negative count, but zero is
                // passed on unchecked.
                m_gridControl.Blocks = value;
            }
        }
        #endregion

        #region Sortierrichtung

        /// <summary>
        /// Sort order is offered for classified legends and BaseMapLegend instances regardless of
        /// the discrete flag, unlike the column count.
        /// </summary>
        public virtual bool ShowSortierrichtung
        {
            get
            {
                return m_gridControl is LegendKlassifizierung || m_gridControl is BaseMapLegend;
            }
        }

        /// <summary>
        /// Legt die Reihenfolge der Legendeneinträge fest.
        /// </summary>
        [CategorySpalten]
        [LTPropertyRes("Sortierrichtung", Condition = nameof(ShowSortierrichtung), Order = 41)]
        [TypeConverter(typeof(SortOrderTypeConverter))]
        public BriveVik.Common.SortOrder SortOrder
        {
            get
            {
                return m_gridControl.SortOrder;
            }
            set
            {
                m_gridControl.SortOrder = value;
            }
        }
        #endregion
        #endregion
    }
}
