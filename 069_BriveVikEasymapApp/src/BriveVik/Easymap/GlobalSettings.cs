/*
 * Exposes classification defaults as editable properties for a settings property grid, and keeps
 * each one in two places: a registry value under RegistryPath and a shared in-memory defaults
 * object, either KlassifizierungDefaults.Current or DefaugarlaRio.Instance. Getters call Verify
 * and then read only the in-memory object, never the registry. Setters validate where needed, then
 * write the registry value and only afterwards the in-memory one, so an exception from validation
 * or from WriteValue leaves memory unchanged. Each property has a ShouldSerialize/Reset pair, the
 * naming pattern the .NET component model finds by reflection: ShouldSerialize reports whether the
 * registry holds a user-set value, and Reset removes it and puts the matching default back in
 * memory. Sizes and line widths arrive as MetricFloat, are converted to centimetres and are stored
 * as rounded integers.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Net.Cache;
using C1.Win.C1FlexGrid;
using BriveVik.Classify;

using BriveVik.Common;
using BriveVik.Common.Graphics.Metric;
using BriveVik.Common.Registry;
using BriveVik.Drawing;

using BriveVik.Export.ImageFormats;


using BriveVik.Services.GeoJson;
using BriveVik.WindowlessComponents.Special.Predefined.Table;

#pragma warning disable 0618
namespace BriveVik.Easymap
{
[BriveVik.Common.PropertyGrid.DefaultResourceClass("BriveVik.Easymap.App.GlobalSettings_Resources")]
public partial class GlobalSettings : IDisposable
{
    /// <summary>
    /// Registry value names for the classification properties below. The setter, the
    /// ShouldSerialize method and the Reset method of one property all use the same constant, so
    /// renaming a value here moves all three to a new key, and values stored under the old name are
    /// no longer read by this code.
    /// </summary>
    private const string KeyDefaultWerteklasseBez = "Klassifizierung_DefKlassenname";
    private const string KeyMaxKlassen = "Klassifizierung_MaxKlassen";
    private const string KeyApplySelectedDataMode = "Klassifizierung_ApplySelectedDataMode";
    private const string KeyAutoAnzahlWerteklassen = "Klassifizierung_AutoAnzahlWerteklassen";
    private const string KeyKlassifizierungColorVon = "Klassifizierung_Farbe_Von";
    private const string KeyKlassifizierungColorTo = "Klassifizierung_Farbe_Nach";
    private const string KeyKlassifizierungColorRest = "Klassifizierung_Farbe_Rest";
    private const string KeyKlassifizierungSizeFrom = "Klassifizierung_Groesse_Von";
    private const string KeyKlassifizierungSizeTo = "Klassifizierung_Groesse_Nach";
    private const string KeyKlassifizierungLineWidthFrom = "Klassifizierung_Linienbreite_Von";
    private const string KeyKlassifizierungLineWidthTo = "Klassifizierung_Linienbreite_Nach";
    private const string KeyKlassifizierungSizeRest = "Klassifizierung_Groesse_Rest";
    private const string KeyKlassifizierungDefaultSymbol = "Klassifizierung_DefImage";

    private const string KeyAverageSize = "Charts_DefaultAverageSize";
    private const string KeyBarWidth = "Charts_DefaultBarWidth";
    private const string KeyBarSpace = "Charts_DefaultBarSpace";

    private const string KeyAutoAnzahlChartParts = "Klassifizierung_AutoAnzahlChartParts";

    /// <summary>
    /// Public static switches are shared by every GlobalSettings instance and can be reassigned
    /// from anywhere in the program, because they are neither readonly nor const.
    /// </summary>
    public static BoolRegistrySwitch AutoInsertContentLegendsSwitch;
    private static BriveVik.Easymap.GlobalSettingsClasses.EMVisualStyle _LastVisualStyle;
    /// <summary>
    /// Starts false and, being static, is one flag for the whole process rather than one per
    /// instance.
    /// </summary>
    private static bool _UserPreferenceChangedAttached = false;

    private const string KeyInitialUmkreisRadiusM = "UmkreisanalyseDefaults_InitialUmkreisRadiusM";
    private const string KeyInitialRangeType = "IsolinienanalyseDefaults_InitialRangeType";
    private const string KeyMaxRangeTimeSec = "IsolinienanalyseDefaults_MaxRangeTimeSec";
    private const string KeyInitialRangeTimeSec = "IsolinienanalyseDefaults_InitialRangeTimeSec";
    private const string KeyMaxRangeMeterDistance = "IsolinienanalyseDefaults_MaxRangeMeterDistance";
    private const string KeyMaxIsolineDataSourceCount = "IsolinienanalyseDefaults_MaxDataSourceCount";
    /// <summary>
    /// A count of 50 as default and 1 as lowest value; being const, both are fixed at compile time
    /// and cannot be changed at run time.
    /// </summary>
    private const int DefaultMaxIsolineDataSourceCount = 50;
    private const int MaxIsolineDataSourceCountMinimum = 1;
    private const string RegistryPathAnalysisConstraints = "AnalysisConstraints";
    private const string KeyInitialRangeDistanceM = "IsolinienanalyseDefaults_InitialRangeDistanceM";

    public static BoolRegistrySwitch SendTelemetrySwitch;

    private const string KeyDefaultMapBasedAnalysisUseLayerLabelDefaults = "UseLayerLabelDefaults";
    private const string KeyDefaultAnalysisLabellingFont = "DefaultAnalysisLabellingFont";
    /// <summary>
    /// A nullable field is null until something assigns it, so code reading it has to tell "not
    /// set" apart from a real arrangement value.
    /// </summary>
    private GlobalSettingsClasses.EMStandardAnordnung? m_StandardAnordnung;

    public static EnumRegistrySwitch<PropertiesWindowMode> PropertiesWindowModeSwitch;
    public static StringRegistrySwitch TemplatePathSwitch;
    public static BoolRegistrySwitch ServicesEnabledSwitch;
    private static BoolRegistrySwitch GeocoderEnabledSwtich;
    public static BoolRegistrySwitch ChatEnabledSwitch;
    public static BoolRegistrySwitch  LicenseCheckoutSendUsernameSwitch;

    private static System.Drawing.Font s_defControlFont;
    private static GlobalSettings m_Current;
    /// <summary>
    /// Both nullable flags start as null, which is a third state besides true and false.
    /// </summary>
    private bool? m_EnableExtensions;
    private bool? m_MultilineTabs;
    public static float RandzugabeLayereinpassungDefault;
    private bool _MelraniaDefaultsInitialized;
    /// <summary>
    /// Both limits are 250000; being const, they are inlined wherever this class uses them.
    /// </summary>
    private const int DefShpMaxCachedEntities = 250000;
    private const int DefMaxElementsForAutoProjection = 250000;
    private const bool DefShpCheckProjectionSettings = true;
    public static string EmDefaultShpMapApiAdditionalCategories;
    /// <summary>
    /// With CacheIfAvailable, System.Net.Cache answers a request from the cache when a copy is
    /// there and otherwise goes to the server.
    /// </summary>
    private const RequestCacheLevel DefTileSetRasterProvider_ImageCacheLevel = RequestCacheLevel.CacheIfAvailable;
    /// <summary>
    /// default(...) of an enum is the value 0, whichever member carries that number.
    /// </summary>
    private const MetafileImageFormat.ReferenceDeviceModes DefaultReferenceDeviceMode = default(MetafileImageFormat.ReferenceDeviceModes);
    /// <summary>
    /// Static fields without an initializer start as their type's default (0, false, the zero enum
    /// value or null) until assigned.
    /// </summary>
    private static BriveVik.WindowlessComponents.Special.Special.Zoomautomatik.ScaleCalculationModes DefDefScaleCalculationMode;
    private static bool DefDefEnableZoomDependentVisibilities;
    protected static float DefDefSignatureScaleAdaptionWeight;
    public static StringRegistrySwitch GeocoderProviderSwitch;
    public static StringRegistrySwitch IsolineProviderSwitch;
    public static StringRegistrySwitch RoutingProviderSwitch;
    /// <summary>
    /// A font family name kept as a string; it is not a Font object and creates no resources.
    /// </summary>
    public const string DefaultWindowlessComponentFont = "Segoe UI";
    public static int DefaultWarnIfImageLargerThanKB;
    /// <summary>
    /// Each public value below is followed by a private string field with the same stem; none has
    /// an initializer here, so ints start at 0 and strings, brushes and other references at null.
    /// </summary>
    public static int DefDefaultMaxRows;
    private static string DefaultMaxRowsReg;
    public static int DefDefaultMaxMaxRows;
    private static string DefaultMaxMaxRowsReg;
    public static string DefDefaultMaxRowIndicator;
    private static string DefaultMaxRowIndicatorReg;
    public static int DefDefaultMaxCharsForColumnSizeCalculation;
    private static string DefaultMaxCharsForColumnSizeCalculationReg;
    public static BriveVik.Drawing.Brush DefDefaultColumnHeaderBrush;
    private static string DefaultColumnHeaderBrushReg;
    public static CellColorSchemes DefDefaultCellColorScheme;
    private static string DefaultCellColorSchemeReg;
    public static BriveVik.Drawing.Brush DefDefaultCellBrush;
    private static string DefaultCellBrushReg;
    public static BriveVik.Drawing.Brush DefDefaultCellBrush2;
    private static string DefaultCellBrush2Reg;
    public static BriveVik.Drawing.Brush DefDefaultSumRowBrush;
    private static string DefaultSumRowBrushReg;
    public static string DefSumRowDescription;
    private static string DefSumRowDescriptionReg;
    public static BriveVik.Drawing.Color DefDefaultInnerLineColor;
    private static string DefaultInnerLineColorReg;
    public static float DefDefaultInnerLinePtWidth;
    private static string DefaultInnerLinePtWidthReg;
    public static CellFrameStyles DefDefaultCellFrameStyle;
    private static string DefaultCellFrameStyleReg;

    /// <summary>
    /// The members are numbered by position, so None is 0 and equals default(PropertiesWindowMode);
    /// inserting a member earlier shifts the numbers of all later ones.
    /// </summary>
    public enum PropertiesWindowMode
    {
        None,
        Tiny,
        All,
        Autohide,
    }

    // Analysen-Tab

    [GlobalSettingsTabAttribute(GlobalSettingsTabs.TabAnalysen)]
    [CategoryKlassifizierungDefaults()]
    [BriveVik.Common.PropertyGrid.LTPropertyRes("DefaultWerteklasseBez", Order=600)]
    public string DefaultWerteklasseBez
    {
        // The getter returns the in-memory name held by KlassifizierungDefaults.Current, not the
        // stored registry string.
        get {
            this.Verify();
            return BriveVik.Classify.KlassifizierungDefaults.Current.DefaultWerteklasseBez;
        }
        set {
            // No check is made, so an empty string or null is written to the registry and to
            // memory just as given.
            BriveVik.Common.Registry.Registry.Default.WriteValue(this.RegistryPath, KeyDefaultWerteklasseBez, value);
            BriveVik.Classify.KlassifizierungDefaults.Current.DefaultWerteklasseBez = value;
        }
    }

    /// <summary>
    /// The property grid shows a value in bold when this returns true, and the same check decides
    /// whether the Reset command does anything.
    /// </summary>
    private bool ShouldSerializeDefaultWerteklasseBez()
    {
        return BriveVik.Common.Registry.Registry.Default.IsValueUserSet(this.RegistryPath, KeyDefaultWerteklasseBez);
    }

    private void ResetDefaultWerteklasseBez()
    {
        BriveVik.Common.Registry.Registry.Default.ResetValue(this.RegistryPath, KeyDefaultWerteklasseBez);
        // After the registry value is removed, memory is set back to the class-level default, so
        // the grid shows the default at once without a restart.
        BriveVik.Classify.KlassifizierungDefaults.Current.DefaultWerteklasseBez = BriveVik.Classify.KlassifizierungDefaults._DefaultWerteklassenBez;
    }

    /// <summary>
    /// Accepted range is 10 to 1000, or 10 to 100000 when ShowExtendedProperties is true; values
    /// above 100 also raise a warning.
    /// </summary>
    [GlobalSettingsTabAttribute(GlobalSettingsTabs.TabAnalysen)]
    [CategoryKlassifizierungDefaults()]
    [BriveVik.Common.PropertyGrid.LTPropertyRes("MaxKlassen", Order=601)]
    public int MaxKlassen
    {
        get {
            this.Verify();
            return BriveVik.Classify.KlassifizierungDefaults.Current.MaxKlassen;
        }
        set {
            // minVal serves as the upper limit of the allowed range, not the lower one.
            int minVal = 1000;
            if (this.ShowExtendedProperties)
                minVal = 100000;
            // Examples: 5 throws, 50 is accepted silently, 500 is accepted after the warning, 2000
            // throws unless extended properties are shown. A throw happens before any write, so
            // neither registry nor memory changes.
            if (value < 10 || value > minVal)
                throw new Exception(App.GlobalSettings_Resources.ErrorMaxKlassen);
            // MessageBox.Show is modal, so the setter waits here until the user confirms; the
            // value is stored in any case, because the dialog has only an OK button.
            if (value > 100)
                MessageBox.Show(BriveVik.Easymap.App.GlobalSettings_Resources.WarningMaxKlassen, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            BriveVik.Common.Registry.Registry.Default.WriteValue(this.RegistryPath, KeyMaxKlassen, value);
            BriveVik.Classify.KlassifizierungDefaults.Current.MaxKlassen = value;
        }
    }

    private bool ShouldSerializeMaxKlassen()
    {
        return BriveVik.Common.Registry.Registry.Default.IsValueUserSet(this.RegistryPath, KeyMaxKlassen);
    }

    private void ResetMaxKlassen()
    {
        // Reset skips the range check and the warning that the setter applies.
        BriveVik.Common.Registry.Registry.Default.ResetValue(this.RegistryPath, KeyMaxKlassen);
        BriveVik.Classify.KlassifizierungDefaults.Current.MaxKlassen = BriveVik.Classify.KlassifizierungDefaults._DefaultMaxKlassen;
    }

    /// <summary>
    /// The grid shows the mode through the given TypeConverter, while the registry holds it as an
    /// integer.
    /// </summary>
    [GlobalSettingsTabAttribute(GlobalSettingsTabs.TabAnalysen)]
    [CategoryKlassifizierungDefaults()]
    [BriveVik.Common.PropertyGrid.LTPropertyRes("ApplySelectedDataMode", Order = 602)]
    [TypeConverter(typeof(GlobalSettingsClasses.ApplySelectedDataModesConverter))]
    public GlobalSettingsClasses.ApplySelectedDataModes ApplySelectedDataMode
    {
        get {
            // The mode is not read back from the registry; it is rebuilt from ApplyDataFilter and
            // PreferredGenMode on DefaugarlaRio.Instance, so a change made to those two elsewhere
            // shows up here.
            this.Verify();
            GlobalSettingsClasses.ApplySelectedDataModes tmp = DetectApplySelectedDataMode();
            return tmp;
        }
        set {
            // The enum is cast to int for storage, so reordering the members of
            // ApplySelectedDataModes would change the meaning of values already stored.
            BriveVik.Common.Registry.Registry.Default.WriteValue(this.RegistryPath, KeyApplySelectedDataMode, (int)value);
            SetApplySelectedDataMode(value);
        }
    }

    private bool ShouldSerializeApplySelectedDataMode()
    {
        return Registry.Default.IsValueUserSet(this.RegistryPath, KeyApplySelectedDataMode);
    }

    private void ResetApplySelectedDataMode()
    {
        Registry.Default.ResetValue(this.RegistryPath, KeyApplySelectedDataMode);
        // Goes through SetApplySelectedDataMode, so both DefaugarlaRio.Instance fields are set
        // back, not just the registry.
        SetApplySelectedDataMode(DefaultApplySelectedDataModes);
    }

    /// <summary>
    /// Maps the two stored fields back to one mode. Color with Continuous gives ColorContinous,
    /// Color with any other gen mode gives ColorClassified, Size with Proportional gives
    /// SizeProportional, Size with any other gives SizeClassified, and every other feature gives
    /// DefaultApplySelectedDataModes.
    /// </summary>
    private GlobalSettingsClasses.ApplySelectedDataModes DetectApplySelectedDataMode()
    {
        EditedFeature classificationEditedFeature =
                        BriveVik.Maps.Analysis.PropertyPages.AutomaticInitialization.DefaugarlaRio.Instance.ApplyDataFilter;
        GenModes preferredGenMode = BriveVik.Maps.Analysis.PropertyPages.AutomaticInitialization.DefaugarlaRio.Instance.PreferredGenMode;
        // Without braces, each else binds to the nearest unmatched if, which is the grouping the
        // indentation shows; adding braces must keep that pairing.
        if (classificationEditedFeature == BriveVik.Classify.EditedFeature.Color)
            if (preferredGenMode == BriveVik.Classify.GenModes.Continuous)
                return GlobalSettingsClasses.ApplySelectedDataModes.ColorContinous;
            else
                return GlobalSettingsClasses.ApplySelectedDataModes.ColorClassified;
        else if (classificationEditedFeature == BriveVik.Classify.EditedFeature.Size)
            if (preferredGenMode == BriveVik.Classify.GenModes.Proportional)
                return GlobalSettingsClasses.ApplySelectedDataModes.SizeProportional;
            else
                return GlobalSettingsClasses.ApplySelectedDataModes.SizeClassified;
        else
            return DefaultApplySelectedDataModes;
    }

    /// <summary>
    /// Splits one mode into two independent settings; both switches always assign a value, so a
    /// call never leaves an earlier feature or gen mode in place.
    /// </summary>
    private void SetApplySelectedDataMode(GlobalSettingsClasses.ApplySelectedDataModes applySelectedDataMode)
    {
        // Set editing feature from mode
        switch (applySelectedDataMode)
        {
            case GlobalSettingsClasses.ApplySelectedDataModes.ColorClassified:
            case GlobalSettingsClasses.ApplySelectedDataModes.ColorContinous:
                BriveVik.Maps.Analysis.PropertyPages.AutomaticInitialization.DefaugarlaRio.Instance.ApplyDataFilter = BriveVik.Classify.EditedFeature.Color;
                break;

            case GlobalSettingsClasses.ApplySelectedDataModes.SizeClassified:
            case GlobalSettingsClasses.ApplySelectedDataModes.SizeProportional:
                BriveVik.Maps.Analysis.PropertyPages.AutomaticInitialization.DefaugarlaRio.Instance.ApplyDataFilter = BriveVik.Classify.EditedFeature.Size;
                break;

            // Any mode outside the four named ones sets LabelFont, which
            // DetectApplySelectedDataMode turns into DefaultApplySelectedDataModes when read back.
            default:
                BriveVik.Maps.Analysis.PropertyPages.AutomaticInitialization.DefaugarlaRio.Instance.ApplyDataFilter = BriveVik.Classify.EditedFeature.LabelFont;
                break;
        }

        // Set preferred genmode from mode
        switch (applySelectedDataMode)
        {
            // Both classified modes share the Automatic gen mode; the colour or size choice is
            // carried only by ApplyDataFilter.
            case GlobalSettingsClasses.ApplySelectedDataModes.ColorClassified:
            case GlobalSettingsClasses.ApplySelectedDataModes.SizeClassified:
                BriveVik.Maps.Analysis.PropertyPages.AutomaticInitialization.DefaugarlaRio.Instance.PreferredGenMode = BriveVik.Classify.GenModes.Automatic;
                break;

            case GlobalSettingsClasses.ApplySelectedDataModes.ColorContinous:
                BriveVik.Maps.Analysis.PropertyPages.AutomaticInitialization.DefaugarlaRio.Instance.PreferredGenMode = BriveVik.Classify.GenModes.Continuous;
                break;

            case GlobalSettingsClasses.ApplySelectedDataModes.SizeProportional:
                BriveVik.Maps.Analysis.PropertyPages.AutomaticInitialization.DefaugarlaRio.Instance.PreferredGenMode = BriveVik.Classify.GenModes.Proportional;
                break;

            // Automatic is also used for the label-font fallback, so that case reads back the same
            // way whatever gen mode was set before.
            default:
                BriveVik.Maps.Analysis.PropertyPages.AutomaticInitialization.DefaugarlaRio.Instance.PreferredGenMode = BriveVik.Classify.GenModes.Automatic;
                break;
        }
    }

    /// <summary>
    /// The accepted count runs from 1 up to the current MaxKlassen value.
    /// </summary>
    [GlobalSettingsTabAttribute(GlobalSettingsTabs.TabAnalysen)]
    [CategoryKlassifizierungDefaults()]
    [BriveVik.Common.PropertyGrid.LTPropertyRes("AutoAnzahlWerteklassen", Order=603)]
    public int AutoAnzahlWerteklassen
    {
        get {
            this.Verify();
            return BriveVik.Maps.Analysis.PropertyPages.AutomaticInitialization.DefaugarlaRio.Instance.AnzahlWerteklassen;
        }
        set {
            // The upper bound comes from the MaxKlassen getter, which also calls Verify; with
            // MaxKlassen at 100, 100 is accepted and 101 or 0 throw before anything is written.
            if (value < 1 || value > this.MaxKlassen)
                throw new ArgumentOutOfRangeException();
            BriveVik.Common.Registry.Registry.Default.WriteValue(this.RegistryPath, KeyAutoAnzahlWerteklassen, value);
            BriveVik.Maps.Analysis.PropertyPages.AutomaticInitialization.DefaugarlaRio.Instance.AnzahlWerteklassen = value;
        }
    }

    private bool ShouldSerializeAutoAnzahlWerteklassen()
    {
        return BriveVik.Common.Registry.Registry.Default.IsValueUserSet(this.RegistryPath, KeyAutoAnzahlWerteklassen);
    }

    private void ResetAutoAnzahlWerteklassen()
    {
        BriveVik.Common.Registry.Registry.Default.ResetValue(this.RegistryPath, KeyAutoAnzahlWerteklassen);
        // Resets to 3 classes, written out here instead of taken from a named default.
        BriveVik.Maps.Analysis.PropertyPages.AutomaticInitialization.DefaugarlaRio.Instance.AnzahlWerteklassen = 3;
    }

    /// <summary>
    /// Copies the stored count, or 3 when the user never set one, into DefaugarlaRio.Instance. Both
    /// branches go through the setter, so the value is range-checked and written to the registry
    /// again.
    /// </summary>
    private void InitAutoAnzahlWerteklassen()
    {
        if (this.ShouldSerializeAutoAnzahlWerteklassen()) {
            // 3 is passed as the fallback to ReadValue; a stored value larger than the current
            // MaxKlassen makes the setter throw ArgumentOutOfRangeException out of this method.
            this.AutoAnzahlWerteklassen = BriveVik.Common.Registry.Registry.Default.ReadValue(this.RegistryPath, KeyAutoAnzahlWerteklassen, 3);
        }
        else
            this.AutoAnzahlWerteklassen = 3;
    }


    // Farbverlauf:

    /// <summary>
    /// Farbe am unteren Skalenende
    /// </summary>
    [GlobalSettingsTabAttribute(GlobalSettingsTabs.TabAnalysen)]
    [CategoryFarbverlauf()]
    [BriveVik.Common.PropertyGrid.LTPropertyRes("KlassifizierungColorVon", Order = 602)]
    [Editor(typeof(Drawing.Winforms.Design.Generic.UIOnLTTypeEditor<BriveVik.Common.TypeEditors.ColorDropDownEditor>), typeof(System.Drawing.Design.UITypeEditor))]
    [Editor(typeof(BriveVik.Common.TypeEditors.ColorDropDownEditor), typeof(BriveVik.Drawing.Design.LTTypeEditor))]
    [TypeConverter(typeof(BriveVik.Common.TypeConverter.ColorRGBTypeConverter))]
    public BriveVik.Drawing.Color KlassifizierungColorVon
    {
        // Returns the in-memory colour from KlassifizierungDefaults.Current.
        get {
            this.Verify();
            return BriveVik.Classify.KlassifizierungDefaults.Current.ColorFrom;
        }
        set {
            // The colour is stored as the single integer returned by ToArgb, so alpha and RGB are
            // kept together.
            BriveVik.Common.Registry.Registry.Default.WriteValue(RegistryPath, KeyKlassifizierungColorVon, value.ToArgb());
            BriveVik.Classify.KlassifizierungDefaults.Current.ColorFrom = value;
        }
    }

    private bool ShouldSerializeKlassifizierungColorVon()
    {
        return BriveVik.Common.Registry.Registry.Default.IsValueUserSet(RegistryPath, KeyKlassifizierungColorVon);
    }

    private void ResetKlassifizierungColorVon()
    {
        BriveVik.Common.Registry.Registry.Default.ResetValue(RegistryPath, KeyKlassifizierungColorVon);
        // Memory is set back to the class default right after the registry value is removed, so
        // the grid and the in-memory defaults agree without reloading.
        BriveVik.Classify.KlassifizierungDefaults.Current.ColorFrom = BriveVik.Classify.KlassifizierungDefaults._DefaultColorFrom;
    }

    /// <summary>
    /// Farbe am oberen Skalenende
    /// </summary>
    [GlobalSettingsTabAttribute(GlobalSettingsTabs.TabAnalysen)]
    [CategoryFarbverlauf()]
    [BriveVik.Common.PropertyGrid.LTPropertyRes("KlassifizierungColorTo", Order=603)]
    [Editor(typeof(Drawing.Winforms.Design.Generic.UIOnLTTypeEditor<BriveVik.Common.TypeEditors.ColorDropDownEditor>), typeof(System.Drawing.Design.UITypeEditor))]
    [Editor(typeof(BriveVik.Common.TypeEditors.ColorDropDownEditor), typeof(BriveVik.Drawing.Design.LTTypeEditor))]
    [TypeConverter(typeof(BriveVik.Common.TypeConverter.ColorRGBTypeConverter))]
    public BriveVik.Drawing.Color KlassifizierungColorTo
    {
        // Reads the in-memory colour; the registry is not consulted here.
        get {
            this.Verify();
            return BriveVik.Classify.KlassifizierungDefaults.Current.ColorTo;
        }
        set {
            // Stored as the ToArgb integer, the same way as the lower colour.
            BriveVik.Common.Registry.Registry.Default.WriteValue(RegistryPath, KeyKlassifizierungColorTo, value.ToArgb());
            BriveVik.Classify.KlassifizierungDefaults.Current.ColorTo = value;
        }
    }

    private bool ShouldSerializeKlassifizierungColorTo()
    {
        return BriveVik.Common.Registry.Registry.Default.IsValueUserSet(RegistryPath, KeyKlassifizierungColorTo);
    }

    private void ResetKlassifizierungColorTo()
    {
        BriveVik.Common.Registry.Registry.Default.ResetValue(RegistryPath, KeyKlassifizierungColorTo);
        // Restores the class default in memory after the registry value is cleared.
        BriveVik.Classify.KlassifizierungDefaults.Current.ColorTo = BriveVik.Classify.KlassifizierungDefaults._DefaultColorTo;
    }

    /// <summary>
    /// Farbe, um Rest darzustellen (NULL-Wert und etwaige überstehende)
    /// </summary>
    [GlobalSettingsTabAttribute(GlobalSettingsTabs.TabAnalysen)]
    [CategoryFarbverlauf()]
    [BriveVik.Common.PropertyGrid.LTPropertyRes("KlassifizierungColorRest", Order=604)]
    [Editor(typeof(Drawing.Winforms.Design.Generic.UIOnLTTypeEditor<BriveVik.Common.TypeEditors.ColorDropDownEditor>), typeof(System.Drawing.Design.UITypeEditor))]
    [Editor(typeof(BriveVik.Common.TypeEditors.ColorDropDownEditor), typeof(BriveVik.Drawing.Design.LTTypeEditor))]
    [TypeConverter(typeof(BriveVik.Common.TypeConverter.ColorRGBTypeConverter))]
    public BriveVik.Drawing.Color KlassifizierungColorRest
    {
        // Returns the in-memory colour used for the rest.
        get {
            this.Verify();
            return BriveVik.Classify.KlassifizierungDefaults.Current.ColorRest;
        }
        set {
            // Stored as the ToArgb integer, like the other two colours, so all three keys share
            // one format.
            BriveVik.Common.Registry.Registry.Default.WriteValue(RegistryPath, KeyKlassifizierungColorRest, value.ToArgb());
            BriveVik.Classify.KlassifizierungDefaults.Current.ColorRest = value;
        }
    }

    private bool ShouldSerializeKlassifizierungColorRest()
    {
        return BriveVik.Common.Registry.Registry.Default.IsValueUserSet(RegistryPath, KeyKlassifizierungColorRest);
    }

    private void ResetKlassifizierungColorRest()
    {
        BriveVik.Common.Registry.Registry.Default.ResetValue(RegistryPath, KeyKlassifizierungColorRest);
        // Restores the class default in memory after the registry value is cleared.
        BriveVik.Classify.KlassifizierungDefaults.Current.ColorRest = BriveVik.Classify.KlassifizierungDefaults._DefaultColorRest;
    }

    /// <summary>
    /// Symbolgröße, bei der der niedrigste Wert dargestellt wird.
    /// </summary>
    [GlobalSettingsTabAttribute(GlobalSettingsTabs.TabAnalysen)]
    [CategoryGroessenverlauf()]
    [BriveVik.Common.PropertyGrid.LTPropertyRes("KlassifizierungSizeFrom", Order=605)]
    [TypeConverter(typeof(BriveVik.Common.TypeConverter.MetricFloatConverterCm))]
    public MetricFloat KlassifizierungSizeFrom
    {
        // Always returns centimetres, whatever unit the value was entered in.
        get {
            this.Verify();
            // The in-memory value is cast to float before it is wrapped in a MetricFloat.
            return new MetricFloat((float)BriveVik.Classify.KlassifizierungDefaults.Current.SizeCmFrom, MetricUnit.cm);
        }
        set {
            // ToScalar converts from the unit the user typed; for example 5 mm becomes 0.5 cm,
            // which is then stored as 50.
            float valueCm = value.ToScalar(MetricUnit.cm);
            // The registry keeps hundredths of a centimetre as an integer, rounded to the nearest
            // one. For example, 1.5 cm is stored as 150, and 0.456 cm is stored as 46, which
            // reads back as 0.46 after a restart. The in-memory value keeps the full precision, so
            // it can differ from the stored one within a session.
            BriveVik.Common.Registry.Registry.Default.WriteValue(RegistryPath, KeyKlassifizierungSizeFrom, (int)Math.Round(valueCm * 100));
            // The unrounded centimetre value is kept in memory while the registry holds the
            // rounded integer.
            BriveVik.Classify.KlassifizierungDefaults.Current.SizeCmFrom = valueCm;
        }
    }

    /// <summary>
    /// True only when the registry holds a user-set value, which is when the grid shows this size
    /// in bold.
    /// </summary>
    private bool ShouldSerializeKlassifizierungSizeFrom()
    {
        return BriveVik.Common.Registry.Registry.Default.IsValueUserSet(RegistryPath, KeyKlassifizierungSizeFrom);
    }

    private void ResetKlassifizierungSizeFrom()
    {
        BriveVik.Common.Registry.Registry.Default.ResetValue(RegistryPath, KeyKlassifizierungSizeFrom);
        // Memory gets the unrounded class default, so the rounding in the setter does not apply to
        // reset values.
        BriveVik.Classify.KlassifizierungDefaults.Current.SizeCmFrom = BriveVik.Classify.KlassifizierungDefaults._DefaultSizeCmFrom;
    }

    /// <summary>
    /// Symbolgröße, bei der der höchste Wert dargestellt wird.
    /// </summary>
    [GlobalSettingsTabAttribute(GlobalSettingsTabs.TabAnalysen)]
    [CategoryGroessenverlauf()]
    [BriveVik.Common.PropertyGrid.LTPropertyRes("KlassifizierungSizeTo", Order=606)]
    [TypeConverter(typeof(BriveVik.Common.TypeConverter.MetricFloatConverterCm))]
    public MetricFloat KlassifizierungSizeTo
    {
        get {
            this.Verify();
            // Wraps the in-memory centimetre value; the unit shown is always centimetres.
            return new MetricFloat((float)BriveVik.Classify.KlassifizierungDefaults.Current.SizeCmTo, MetricUnit.cm);
        }
        set {
            // The upper size uses the same hundredths-of-a-centimetre integer encoding as the
            // lower size; for example, 2.349 cm is stored as 235.
            float valueCm = value.ToScalar(MetricUnit.cm);
            // Math.Round rounds a midpoint to the even neighbour by default, so 0.125 cm (12.5
            // hundredths) is stored as 12, not 13.
            BriveVik.Common.Registry.Registry.Default.WriteValue(RegistryPath, KeyKlassifizierungSizeTo, (int)Math.Round(valueCm * 100));
            // Memory keeps the unrounded value, so within a session it can differ from what is
            // reloaded after a restart.
            BriveVik.Classify.KlassifizierungDefaults.Current.SizeCmTo = valueCm;
        }
    }

    private bool ShouldSerializeKlassifizierungSizeTo()
    {
        return BriveVik.Common.Registry.Registry.Default.IsValueUserSet(RegistryPath, KeyKlassifizierungSizeTo);
    }

    private void ResetKlassifizierungSizeTo()
    {
        BriveVik.Common.Registry.Registry.Default.ResetValue(RegistryPath, KeyKlassifizierungSizeTo);
        // Restores the class default in memory after the registry value is cleared.
        BriveVik.Classify.KlassifizierungDefaults.Current.SizeCmTo = BriveVik.Classify.KlassifizierungDefaults._DefaultSizeCmTo;
    }

    /// <summary>
    /// Linienbreite von Symbolen, bei der der niedrigste Wert dargestellt wird.
    /// </summary>
    [GlobalSettingsTabAttribute(GlobalSettingsTabs.TabAnalysen)]
    [CategoryGroessenverlauf()]
    [BriveVik.Common.PropertyGrid.LTPropertyRes("KlassifizierungLineWidthFrom", Order=607)]
    [TypeConverter(typeof(BriveVik.Common.TypeConverter.MetricFloatConverterCm))]
    public MetricFloat KlassifizierungLineWidthFrom
    {
        // Returns the in-memory line width wrapped in centimetres.
        get {
            this.Verify();
            return new MetricFloat((float)BriveVik.Classify.KlassifizierungDefaults.Current.LineWidthCmFrom, MetricUnit.cm);
        }
        set {
            float valueCm = value.ToScalar(MetricUnit.cm);
            // Line widths use the same encoding, so widths below 0.005 cm are stored as 0.
            BriveVik.Common.Registry.Registry.Default.WriteValue(RegistryPath, KeyKlassifizierungLineWidthFrom, (int)Math.Round(valueCm * 100));
            // Memory keeps the exact width, while the registry keeps the rounded integer.
            BriveVik.Classify.KlassifizierungDefaults.Current.LineWidthCmFrom = valueCm;
        }
    }

    private bool ShouldSerializeKlassifizierungLineWidthFrom()
    {
        return BriveVik.Common.Registry.Registry.Default.IsValueUserSet(RegistryPath, KeyKlassifizierungLineWidthFrom);
    }

    private void ResetKlassifizierungLineWidthFrom()
    {
        BriveVik.Common.Registry.Registry.Default.ResetValue(RegistryPath, KeyKlassifizierungLineWidthFrom);
        // Restores the class default in memory after the registry value is cleared.
        BriveVik.Classify.KlassifizierungDefaults.Current.LineWidthCmFrom = BriveVik.Classify.KlassifizierungDefaults._DefaultLineWidthCmFrom;
    }

    /// <summary>
    /// Linienbreite von Symbolen, bei der der höchste Wert dargestellt wird.
    /// </summary>
    [GlobalSettingsTabAttribute(GlobalSettingsTabs.TabAnalysen)]
    [CategoryGroessenverlauf()]
    [BriveVik.Common.PropertyGrid.LTPropertyRes("KlassifizierungLineWidthTo", Order=608)]
    [TypeConverter(typeof(BriveVik.Common.TypeConverter.MetricFloatConverterCm))]
    public MetricFloat KlassifizierungLineWidthTo
    {
        get {
            this.Verify();
            // Wraps the in-memory width in a MetricFloat in centimetres.
            return new MetricFloat((float)BriveVik.Classify.KlassifizierungDefaults.Current.LineWidthCmTo, MetricUnit.cm);
        }
        set {
            float valueCm = value.ToScalar(MetricUnit.cm);
            // The value is rounded, so 0.019 cm is stored as 2 and reads back as 0.02 cm.
            BriveVik.Common.Registry.Registry.Default.WriteValue(RegistryPath, KeyKlassifizierungLineWidthTo, (int)Math.Round(valueCm * 100));
            // The unrounded width stays in memory until the next time the defaults are loaded.
            BriveVik.Classify.KlassifizierungDefaults.Current.LineWidthCmTo = valueCm;
        }
    }

    private bool ShouldSerializeKlassifizierungLineWidthTo()
    {
        return BriveVik.Common.Registry.Registry.Default.IsValueUserSet(RegistryPath, KeyKlassifizierungLineWidthTo);
    }

    private void ResetKlassifizierungLineWidthTo()
    {
        BriveVik.Common.Registry.Registry.Default.ResetValue(RegistryPath, KeyKlassifizierungLineWidthTo);
        // Restores the class default in memory after the registry value is cleared.
        BriveVik.Classify.KlassifizierungDefaults.Current.LineWidthCmTo = BriveVik.Classify.KlassifizierungDefaults._DefaultLineWidthCmTo;
    }

    /// <summary>
    /// Symbolgröße, um Rest darzustellen (NULL-Wert und etwaige überstehende).
    /// </summary>
    [GlobalSettingsTabAttribute(GlobalSettingsTabs.TabAnalysen)]
    [CategoryGroessenverlauf()]
    [BriveVik.Common.PropertyGrid.LTPropertyRes("KlassifizierungSizeRest", Order=609)]
    [TypeConverter(typeof(BriveVik.Common.TypeConverter.MetricFloatConverterCm))]
    public MetricFloat KlassifizierungSizeRest
    {
        // Returns the in-memory rest size in centimetres.
        get {
            this.Verify();
            return new MetricFloat((float)BriveVik.Classify.KlassifizierungDefaults.Current.SizeCmRest, MetricUnit.cm);
        }
        set {
            float valueCm = value.ToScalar(MetricUnit.cm);
            // The rest size is stored in hundredths of a centimetre, like the other sizes, and is
            // rounded the same way.
            BriveVik.Common.Registry.Registry.Default.WriteValue(RegistryPath, KeyKlassifizierungSizeRest, (int)Math.Round(valueCm * 100));
            // As with the other sizes, memory keeps full precision while the registry keeps
            // hundredths.
            BriveVik.Classify.KlassifizierungDefaults.Current.SizeCmRest = valueCm;
        }
    }

    private bool ShouldSerializeKlassifizierungSizeRest()
    {
        return BriveVik.Common.Registry.Registry.Default.IsValueUserSet(RegistryPath, KeyKlassifizierungSizeRest);
    }

    private void ResetKlassifizierungSizeRest()
    {
        BriveVik.Common.Registry.Registry.Default.ResetValue(RegistryPath, KeyKlassifizierungSizeRest);
        // Restores the class default in memory after the registry value is cleared, which ends the
        // pattern used by all sizes and widths above.
        BriveVik.Classify.KlassifizierungDefaults.Current.SizeCmRest = BriveVik.Classify.KlassifizierungDefaults._DefaultSizeCmRest;
    }
}
}
