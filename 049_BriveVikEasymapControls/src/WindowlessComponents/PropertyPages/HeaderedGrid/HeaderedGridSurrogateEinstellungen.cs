/*
 * Settings property page for a HeaderedGrid that groups its header, body text, background, border,
 * shadow and column options into grid categories. Every property reads and writes straight through
 * to the wrapped grid; the only state stored here is ShowInhaltProperties. Fonts and widths are
 * converted between the grid's coordinate units and points on every get and set, so users see
 * points while the grid keeps coordinates. Border and shadow are set as whole colour-and-width
 * values, so changing one half rebuilds the value from the other half's current setting.
 * Overriding the two virtual predicates hides the column entries.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;

using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.TypeEditors;
using BriveVik.Data.Common.Scripting;
using BriveVik.Data.Common.Scripting.UI;
using BriveVik.Data.Common.Winforms.TypeEditors;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.Easymap.Controls.WindowlessComponents.GridHeaderElements;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.TypeEditor;

using LgSpecial = BriveVik.WindowlessComponents.Special.Predefined;
using CategoryUeberschrift = BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.LegendEinstellungen.CategoryUeberschrift;
using CategoryInhalt = BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.LegendEinstellungen.CategoryInhalt;
using CategoryHintergrund = BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.LegendEinstellungen.CategoryHintergrund;
using CategoryRahmen = BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.LegendEinstellungen.CategoryRahmen;
using CategorySpalten = BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.LegendEinstellungen.CategorySpalten;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.HeaderedGrid;

[DefaultResourceClass(typeof(PropertyPages_Resources)), ContentLegendUsage(ContentLegendUsages.Filter)]
public class HeaderedGridSurrogateEinstellungen : BaseHeaderedGridSurrogate
{
    public HeaderedGridSurrogateEinstellungen(LgSpecial.HeaderedGrid legende) : base(legende)
    {
    }// public HeaderedGridSurrogateEinstellungen(HeaderedGrid legende) : base(legende)

    static HeaderedGridSurrogateEinstellungen()
    {
        LtPropertySpecTypeDescriptionProvider.Register(typeof(HeaderedGridSurrogateEinstellungen));
    }// static HeaderedGridSurrogateEinstellungen()

    #region Property: Ueberschrift

    [Editor(typeof(ScriptingMultilineTextEditorWinforms), typeof(LTTypeEditor)),
     TypeConverter(typeof(MultilineTextConverter)),
     CategoryUeberschrift,
     LTPropertyRes("Inhalt", Order = 10),
     ScriptingContextProviderProperty(nameof(HeaderScriptingContextProvider)),
     ContentLegendUsage]
    public string Header
    {
        get => this.HeaderedGrid.Header;
        set => this.HeaderedGrid.Header = value;
    }// public string Header
    /// <summary>
    /// Named by the ScriptingContextProviderProperty attribute on Header. It returns null when the
    /// header component is not an EMGridHeaderTextElement, and the editor then has no scripting
    /// context.
    /// </summary>
    private IScriptingContextProvider HeaderScriptingContextProvider
    {
        get
        {
            EMGridHeaderTextElement e = this.HeaderedGrid.HeaderComponent as EMGridHeaderTextElement;
            return e?.ScriptingContextProvider;
        }
    }


    [TypeConverter(typeof(HorizontalStringAlignmentTypeConverter)), CategoryUeberschrift, LTPropertyRes("Ausrichtung", Order = 11)]
    public BriveVik.Drawing.StringAlignment HeaderHorizontalAlignment
    {
        get => this.HeaderedGrid.HeaderHorizontalAlignment;
        set => this.HeaderedGrid.HeaderHorizontalAlignment = value;
    }// public StringAlignment HeaderHorizontalAlignment

    [TypeConverter(typeof(FontTypeConverter)), Editor(typeof(FontEditor), typeof(LTTypeEditor)), CategoryUeberschrift, LTPropertyRes("SchriftartDesTitels", Order = 12)]
    public Font HeaderFont
    {
        // The grid stores the font in its coordinate units. The getter converts it to points
        // relative to this grid, and the setter converts the chosen point font back into
        // coordinates.
        get => this.HeaderedGrid.FontHeader.GetCoordsFontInPoints(this.HeaderedGrid);
        set => this.HeaderedGrid.FontHeader = value.GetPointFontInCoords(this.HeaderedGrid);
    }// public Font HeaderFont

    [TypeConverter(typeof(ColorRGBTypeConverter)), Editor(typeof(ColorDropDownEditor), typeof(LTTypeEditor)), CategoryUeberschrift, LTPropertyRes("SchriftfarbeDesTitels", Order = 13)]
    public BriveVik.Drawing.Color HeaderFontColor
    {
        get => this.HeaderedGrid.ColorHeader;
        set => this.HeaderedGrid.ColorHeader = value;
    }// public Color HeaderFontColor

    #endregion Property: Ueberschrift

    #region Property: Inhalt

    #region ShowInhaltProperties

    /// <summary>
    /// Used here only as the Condition of Font and TextColor and as part of ShowLineSpacing, so
    /// setting it to false hides all three entries.
    /// </summary>
    public bool ShowInhaltProperties { get; set; } = true;

    #endregion ShowInhaltProperties

    [TypeConverter(typeof(FontTypeConverter)), Editor(typeof(FontEditor), typeof(LTTypeEditor)), CategoryInhalt, LTPropertyRes("SchriftartDesLegendentextes", Order = 13, Condition = nameof(ShowInhaltProperties))]
    public Font Font
    {
        get => this.HeaderedGrid.Font.GetCoordsFontInPoints(this.HeaderedGrid);
        set => this.HeaderedGrid.Font = value.GetPointFontInCoords(this.HeaderedGrid);
    }// public Font Font

    [TypeConverter(typeof(ColorRGBTypeConverter)), Editor(typeof(ColorDropDownEditor), typeof(LTTypeEditor)), CategoryInhalt, LTPropertyRes("SchriftfarbeDesLegendentextes", Order = 14, Condition = nameof(ShowInhaltProperties))]
    public BriveVik.Drawing.Color TextColor
    {
        get => this.HeaderedGrid.TextColor;
        set => this.HeaderedGrid.TextColor = value;
    }// public Color TextColor

    /// <summary>
    /// LineSpacing needs both switches. For example, if ShowInhaltProperties is true but the grid's
    /// ShowLineSpacing is false, LineSpacing stays hidden.
    /// </summary>
    private bool ShowLineSpacing => ShowInhaltProperties && this.HeaderedGrid.ShowLineSpacing;

    [TypeConverter(typeof(LineSpacingTypeConverter)), CategoryInhalt, LTPropertyRes("Zeilenabstand", Order = 15, Condition = nameof(ShowLineSpacing))]
    public float LineSpacing
    {
        get => this.HeaderedGrid.LineSpacing;
        set => this.HeaderedGrid.LineSpacing = value;
    }// public float LineSpacing

    #endregion Property: Inhalt

    #region Property: Hintergrund

    [TypeConverter(typeof(BrushRGBTypeConverter)), Editor(typeof(BrushDropDownEditor), typeof(LTTypeEditor)), CategoryHintergrund, LTPropertyRes("Fuellung", Order = 20)]
    public virtual Brush Fill
    {
        get => this.HeaderedGrid.Fill;
        set => this.HeaderedGrid.Fill = value;
    }// public Brush Fill

    #endregion Property: Hintergrund

    #region Property: Rahmen

    [TypeConverter(typeof(ColorRGBTypeConverter)), Editor(typeof(ColorDropDownEditor), typeof(LTTypeEditor)), CategoryRahmen, LTPropertyRes("Farbe", Order = 21)]
    public virtual BriveVik.Drawing.Color BorderColor
    {
        get => this.HeaderedGrid.Border.Color;
        // Builds a new border from the new colour and the current width, so the width does not
        // change.
        set => this.HeaderedGrid.Border = new(value, this.HeaderedGrid.Border.Width);
    }// public Color BorderColor

    [TypeConverter(typeof(SizeFloatConverterPt0AsHaarlinie)), Editor(typeof(LineWidthEditorPt0AsHaarlinie), typeof(LTTypeEditor)), CategoryRahmen, LTPropertyRes("Breite", Order = 22)]
    public virtual float BorderWidth
    {
        // Unlike the fonts, which convert relative to the grid, widths are converted relative to
        // the grid's Parent.
        get => this.HeaderedGrid.Border.Width.GetCoordsDistanceInPoints(this.HeaderedGrid.Parent);
        set
        {
            // A negative width throws before the border is touched, so the old border stays in
            // place. Zero is accepted.
            if (value < 0)
            {
                throw new ArgumentOutOfRangeException();
            }

            // Keeps the current colour and stores the width converted from points back into the
            // parent's coordinates.
            this.HeaderedGrid.Border = new(this.HeaderedGrid.Border.Color, value.GetPointDistanceInCoords(this.HeaderedGrid.Parent));
        }
    }// public float BorderWidth

    #endregion Property: Rahmen

    #region Property: SHADOW

    [TypeConverter(typeof(ColorRGBTypeConverter)), Editor(typeof(ColorDropDownEditor), typeof(LTTypeEditor)), CategoryRahmen, LTPropertyRes("Schattenfarbe", Order = 31)]
    public virtual BriveVik.Drawing.Color ShadowColor
    {
        get => this.HeaderedGrid.Shadow.Color;
        // Rebuilds the shadow from the new colour and the current width, which stays unchanged.
        set => this.HeaderedGrid.Shadow = new(value, this.HeaderedGrid.Shadow.Width);
    }// public Color ShadowColor

    [TypeConverter(typeof(SizeFloatConverterPt)), Editor(typeof(LineWidthEditorPt), typeof(LTTypeEditor)), CategoryRahmen, LTPropertyRes("Schattenabstand", Order = 32)]
    public virtual float ShadowWidth
    {
        // Uses the same Parent-relative point conversion as BorderWidth.
        get => this.HeaderedGrid.Shadow.Width.GetCoordsDistanceInPoints(this.HeaderedGrid.Parent);
        set
        {
            // A negative distance throws and leaves the shadow unchanged. Zero is accepted.
            if (value < 0)
            {
                throw new ArgumentOutOfRangeException();
            }

            this.HeaderedGrid.Shadow = new(this.HeaderedGrid.Shadow.Color, value.GetPointDistanceInCoords(this.HeaderedGrid.Parent));
        }
    }// public float ShadowWidth

    #endregion Property: SHADOW

    #region Spalten

    /// <summary>
    /// The default returns true. Overriding it to return false hides Blocks through ShowSpalten,
    /// which is that entry's Condition.
    /// </summary>
    protected virtual bool InternalShowSpaltenProperty() => true;

    public bool ShowSpalten => InternalShowSpaltenProperty();

    [CategorySpalten, LTPropertyRes("Anzahl", Condition = nameof(ShowSpalten), Order = 40), ContentLegendUsage]
    public uint Blocks
    {
        // The type is unsigned, so negative counts cannot be entered. Zero is passed to the grid
        // without a check here.
        get => this.HeaderedGrid.Blocks;
        set => this.HeaderedGrid.Blocks = value;
    }

    /// <summary>
    /// Works the same way as InternalShowSpaltenProperty, but feeds SortOrder's Condition through
    /// ShowSortierrichtung.
    /// </summary>
    protected virtual bool InternalShowSortierrichtungProperty() => true;

    public bool ShowSortierrichtung => InternalShowSortierrichtungProperty();

    [CategorySpalten, LTPropertyRes("Sortierrichtung", Condition = nameof(ShowSortierrichtung), Order = 41), TypeConverter(typeof(SortOrderTypeConverter)), ContentLegendUsage]
    public SortOrder SortOrder
    {
        get => this.HeaderedGrid.SortOrder;
        set => this.HeaderedGrid.SortOrder = value;
    }// public SortOrder SortOrder

    #endregion Spalten
}// public class HeaderedGridSurrogateEinstellungen : BaseHeaderedGridSurrogate
