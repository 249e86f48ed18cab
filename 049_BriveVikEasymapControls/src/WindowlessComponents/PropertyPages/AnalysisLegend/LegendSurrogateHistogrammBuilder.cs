/*
 * Exposes the settings of a histogram legend builder to a property grid. Each public property
 * reads and writes straight through to the HistogrammBuilder on the wrapped legend component.
 * Attributes choose each property's category, order, converter and editor, and the static
 * constructor registers the type with a type description provider. Some properties are shown only
 * under named conditions that depend on the feature being edited, which comes from the
 * description. ThrowIfInvalidSettings rejects legends whose builder is not a histogram builder.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using BriveVik.Classify;
using BriveVik.Common;
using BriveVik.Common.Controls.TypeEditors;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.TypeEditors;
using BriveVik.Data.Common.Scripting.UI;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.Maps.Analysis.LegendComponents.Internal;
using BriveVik.Maps.Analysis.LegendComponents.LegendBuilders;
using BriveVik.Maps.Analysis.LegendComponents.LegendBuilders.Internal;
using BriveVik.Maps.Analysis.LegendComponents.LegendBuilders.Scripting;
using BriveVik.Maps.Analysis.LegendComponents.LegendBuilders.Scripting.Editors;
using BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.DefaultImplementations.Scripting;
using LTPropertyResAttribute = BriveVik.Common.PropertyGrid.LTPropertyResAttribute;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.AnalysisLegend;
using BrushDropDownEditor = BriveVik.Common.Controls.TypeEditors.BrushDropDownEditor;

[DefaultResourceClass(typeof(PropertyPages_Resources))]
public class LegendSurrogateHistogrammBuilder : BaseLegendBuilderSurrogate
{
    public LegendSurrogateHistogrammBuilder(BriveVik.Maps.Analysis.LegendComponents.AnalysisLegendComponent legende) : base(legende)
    {
    }

    protected override void ThrowIfInvalidSettings()
    {
        // HistogrammBuilder yields null when the legend has no builder or a builder of another
        // type, so both cases end up here.
        if (HistogrammBuilder == null) throw new ArgumentException("LegendSurrogateHistogrammBuilder darf nur mit einem HistogrammBuilder verwendet werden!");
    }

    static LegendSurrogateHistogrammBuilder()
    {
        // Runs once, when the class is first used, before any instance is described to the grid.
        LtPropertySpecTypeDescriptionProvider.Register(typeof(LegendSurrogateHistogrammBuilder));
    }

    /// <summary>
    /// The null-conditional covers a null m_legende. The cast to LegendComponent throws if
    /// m_legende is some other type. The as-cast turns a non-histogram builder into null.
    /// </summary>
    private HistogrammBuilder HistogrammBuilder => ((LegendComponent)m_legende)?.LegendBuilder as HistogrammBuilder;

    [LegendInhalt.CategoryHistogrammBalken]
    [TypeConverter(typeof(OrientationTypeTypeConverter))]
    [LTPropertyRes("Orientierung", Order = 1)]
    public Orientation Orientation
    {
        // This and the other pass-through accessors dereference HistogrammBuilder without a null
        // check. They throw NullReferenceException when no histogram builder is present, so they
        // rely on ThrowIfInvalidSettings having accepted the legend.
        get => HistogrammBuilder.Orientation;
        set => HistogrammBuilder.Orientation = value;
    }

    [LegendInhalt.CategoryHistogrammBalken]
    [LTPropertyRes("Balkenbreite", Order = 2)]
    [TypeConverter(typeof(PercentConverter))]
    [Editor(typeof(BarScaleEditor), typeof(LTTypeEditor))]
    public float BarScale
    {
        get => HistogrammBuilder.BarScale;
        set => HistogrammBuilder.BarScale = value;
    }

    [LegendInhalt.CategoryHistogrammBalken]
    [LTPropertyRes("Balkenabstand", Order = 3)]
    [TypeConverter(typeof(BoolDefaultTypeConverter))]
    public bool BarPadding
    {
        get => HistogrammBuilder.BarPadding;
        set => HistogrammBuilder.BarPadding = value;
    }

    /// <summary>
    /// With no description, or a null result, this falls back to the enum's default value, so the
    /// conditions below still evaluate.
    /// </summary>
    private EditedFeature EditedFeature => m_description?.GetEditedFeature(default) ?? default;
    /// <summary>
    /// Named in the Condition of BarFill and CustomSymbolPlacement. Both rows are hidden while
    /// Standorte is the edited feature.
    /// </summary>
    private bool ShowNeutralBrush => EditedFeature != EditedFeature.Standorte;


    [LegendInhalt.CategoryHistogrammBalken]
    [LTPropertyRes("BarFill", Condition = "ShowNeutralBrush", Order = 5)]
    [Editor(typeof(BrushDropDownEditor), typeof(LTTypeEditor))]
    [TypeConverter(typeof(BrushRGBTypeConverter))]
    public Brush BarFill
    {
        get => HistogrammBuilder.NeutralBrush;
        set => HistogrammBuilder.NeutralBrush = value;
    }

    [LegendInhalt.CategoryHistogrammBalken]
    [LTPropertyRes("CustomSymbolPlacement", Condition = "ShowNeutralBrush", Order = 6)]
    [TypeConverter(typeof(CustomSymbolPlacementConverter))]
    public CustomSymbolPlacement CustomSymbolPlacement
    {
        get => HistogrammBuilder.CustomSymbolPlacement;
        set => HistogrammBuilder.CustomSymbolPlacement = value;
    }

    /// <summary>
    /// Named in the Condition of SymbolSizeMode. That row appears only when Symbol is the edited
    /// feature.
    /// </summary>
    public bool ShowSymbolSizeMode => EditedFeature == EditedFeature.Symbol;

    [LegendInhalt.CategoryHistogrammBalken]
    [LTPropertyRes("Musterfeld_DummySymbolgroesse", Condition = "ShowSymbolSizeMode", Order = 10)]
    [TypeConverter(typeof(SymbolSizeModesConverter))]
    public SymbolSizeModes SymbolSizeMode => SymbolSizeModes.EinheitlicheGroesse;


    [LegendInhalt.CategoryAchsenskalierung]
    [LTPropertyRes("Beschriftungsintervall", Order = 10)]
    public uint Intervall
    {
        get => HistogrammBuilder.Intervall;
        set => HistogrammBuilder.Intervall = value;
    }

    [LegendInhalt.CategoryAchsenskalierung]
    [LTPropertyRes("Linienabstand", Order = 12)]
    [TypeConverter(typeof(PercentConverter))]
    [Editor(typeof(LineScaleEditor), typeof(LTTypeEditor))]
    public float LineScale
    {
        get => HistogrammBuilder.LineScale;
        set => HistogrammBuilder.LineScale = value;
    }

    /// <summary>
    /// Order 11 places this row between Intervall (10) and LineScale (12) in the axis-scaling
    /// category, although it is declared after them.
    /// </summary>
    [LTPropertyRes("IntervallMax", Order = 11)]
    [LegendInhalt.CategoryAchsenskalierung]
    public int? ForcedMaxBelegung
    {
        get => HistogrammBuilder.ForcedMaxBelegung;
        set => HistogrammBuilder.ForcedMaxBelegung = value;
    }

    /// <summary>
    /// Named by ScriptingContextProviderProperty on LabelsAbove and LabelsBelow. It uses a
    /// null-conditional, so it returns null instead of throwing when there is no histogram builder.
    /// </summary>
    private BriveVik.Data.Common.Scripting.IScriptingContextProvider WerteklasseScriptingContextProvider => HistogrammBuilder?.WerteklasseScriptingContextProvider;

    [TypeConverter(typeof(MultiColumnLegendRowConverter))]
    [LegendInhalt.CategoryBeschriftung]
    [LTPropertyRes("LabelsAbove", Order = 20)]
    [ScriptingContextProviderProperty("WerteklasseScriptingContextProvider")]
    [Editor(typeof(DefaultClassLabelEditor), typeof(LTTypeEditor))]
    public string LabelsAbove
    {
        get => HistogrammBuilder.LabelsAbove;
        set => HistogrammBuilder.LabelsAbove = value;
    }

    [LegendInhalt.CategoryBeschriftung]
    [LTPropertyRes("LabelsAboveAngle", Order = 21)]
    [TypeConverter(typeof(TextAngleEnumConverter))]
    [Editor(typeof(TextAngleEditor), typeof(LTTypeEditor))]
    public float LabelsAboveAngle
    {
        get => HistogrammBuilder.LabelsAboveAngle;
        set => HistogrammBuilder.LabelsAboveAngle = value;
    }

    [TypeConverter(typeof(MultiColumnLegendRowConverter))]
    [LegendInhalt.CategoryBeschriftung]
    [LTPropertyRes("LabelsBelow", Order = 22)]
    [ScriptingContextProviderProperty("WerteklasseScriptingContextProvider")]
    [Editor(typeof(DefaultClassLabelEditor), typeof(LTTypeEditor))]
    public string LabelsBelow
    {
        get => HistogrammBuilder.LabelsBelow;
        set => HistogrammBuilder.LabelsBelow = value;
    }

    [LegendInhalt.CategoryBeschriftung]
    [LTPropertyRes("LabelsBelowAngle", Order = 23)]
    [TypeConverter(typeof(TextAngleEnumConverter))]
    [Editor(typeof(TextAngleEditor), typeof(LTTypeEditor))]
    public float LabelsBelowAngle
    {
        get => HistogrammBuilder.LabelsBelowAngle;
        set => HistogrammBuilder.LabelsBelowAngle = value;
    }


    /// <summary>
    /// Shares Order 20 with LabelsAbove, but the two sit in different categories.
    /// </summary>
    [LegendInhalt.CategoryFilterZeilen]
    [TypeConverter(typeof(ShowRestklasseModesConverter))]
    [LTPropertyRes("AnzeigeNichtKlassifizierte", Order = 20)]
    public ShowRestklasseModes ShowRestklasse
    {
        get => HistogrammBuilder.ShowRestklasse;
        set => HistogrammBuilder.ShowRestklasse = value;
    }


    /// <summary>
    /// Limits the BarScale editor to values from 0.1 to 10, set in the constructor before the
    /// editor is used.
    /// </summary>
    private class BarScaleEditor : PercentEditorWinforms
    {
        public BarScaleEditor()
        {
            MinimumValue = 0.1f;
            MaximumValue = 10f;
        }
    }

    /// <summary>
    /// Gives LineScale the same 0.1 to 10 range as BarScale through its own editor type. This keeps
    /// the two bounds independent if one range changes.
    /// </summary>
    private class LineScaleEditor : PercentEditorWinforms
    {
        public LineScaleEditor()
        {
            MinimumValue = 0.1f;
            MaximumValue = 10f;
        }
    }
}
