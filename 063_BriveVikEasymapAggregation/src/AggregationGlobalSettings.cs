/*
 * Exposes the aggregation map settings as properties on one shared instance for a property grid,
 * keeping no state of its own: every getter reads one value from the "Settings" section of
 * Registry.Default, and every setter writes it back. Each property converts between its typed
 * value and a stored form: a centimetre float, a colour string, an invariant font string, an enum
 * name or integer, a brush string or an image. The static defaults below are the fallbacks handed
 * to ReadValue when nothing is stored. Each editable property has a ShouldSerializeX/ResetX pair,
 * which System.ComponentModel finds by name; these ask IsValueUserSet whether a value was stored
 * and call ResetValue to drop it, so the getter returns to its default. The attributes place each
 * property on the Aggregation tab and give it a category, an order, an editor and a converter.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using BriveVik.Common;
using BriveVik.Common.Graphics.Metric;
using BriveVik.Common.Graphics.TransparentImage;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Registry;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.TypeEditors;
using BriveVik.Common.Xml.Special;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.Drawing.Winforms.Design.Generic;
using BriveVik.Easymap.Aggregation.Assignment.DragDrop;
using BriveVik.Easymap.Aggregation.Factories;
using BriveVik.Easymap.Aggregation.Factories.PointStructures;
using BriveVik.Maps.Aggregation.Layer.DistrictLocations.Layout;
using BriveVik.Maps.Layout.Styles.Special;
using Color = BriveVik.Drawing.Color;
using Font = BriveVik.Drawing.Font;

namespace BriveVik.Easymap.Aggregation
{
	/// <summary>
	/// The class has no instance fields, so every instance, including Instance, sees the same
	/// registry-backed values.
	/// </summary>
	[DefaultResourceClass("BriveVik.Easymap.Aggregation.Properties.AggregationGlobalSettings_Resources")]
	public class AggregationGlobalSettings
	{
		/// <summary>
		/// Centimetre fallback for the border width; the getter wraps it as a MetricFloat in
		/// MetricUnit.CentiMetres.
		/// </summary>
		private static float DefaultAggBorderSizeInCm = 0.01058f;
		/// <summary>
		/// The border colour getter turns this default into a colour string first, because the
		/// registry fallback must have the same string type as the stored value.
		/// </summary>
		public static Color DefaultAggLayerBorderColor = Color.FromArgb(51, 51, 51);
		/// <summary>
		/// Parsed by FontConverter in the AggLayerFont getter when no font string is stored.
		/// </summary>
		public static string DefaultAggLayerFontString = "Segoe UI, 8pt";
		private static float DefaultAggLayerPointSizeInCm = 0.5291f;
		/// <summary>
		/// default() yields the enum's zero member. It is stored and read back by name through
		/// ToString and Enum.Parse.
		/// </summary>
		public static FillTypeOnlyStyle.Styles DefaultStyleForDistrictAreas = default(FillTypeOnlyStyle.Styles);
		public static FillTypeOnlyStyle.Styles DefaultStyleForPointBasedDistrictAreas = FillTypeOnlyStyle.Styles.Randfaerbung;
		private static float DefaultAggLayerRandfaerbungSizeInCm = 0.6f;
		/// <summary>
		/// Zero member of ColorModes. Unlike the area styles, this enum is stored as an int.
		/// </summary>
		public static PunctiformStyleWithLocationOptions.ColorModes DefaultLocAggLocLayerColorMode = default(PunctiformStyleWithLocationOptions.ColorModes);
		/// <summary>
		/// One shared brush object is returned by the AggLocLayerBrush getter whenever nothing is
		/// stored or the stored text cannot be turned into a brush.
		/// </summary>
		public static Brush DefaultLocAggLayerBrush = new SolidBrush(Color.Red);
		private static float DefaultLocAggLayerPointSizeInCm = 0.5291f;
		private static float DefaultPointLayerPointSizeInCm = 0.1763888f;

		/// <summary>
		/// The single shared instance that callers read the settings through; the static
		/// constructor sets it and only this class can set it.
		/// </summary>
		public static AggregationGlobalSettings Instance { get; private set; }

		/// <summary>
		/// C# runs the static field initializers above before this body, so the defaults exist
		/// before Instance is created.
		/// </summary>
		static AggregationGlobalSettings()
		{
			Instance = new AggregationGlobalSettings();
			// Runs once per type, because a static constructor runs only once, so the provider
			// registration is not repeated.
			LtPropertySpecTypeDescriptionProvider.Register(typeof(AggregationGlobalSettings));
		}

        #region Distriktebenen

		[GlobalSettingsTabAttribute(GlobalSettingsTabs.Aggregation)]
		[CategoryRes("Distriktebenen", 8)]
		[LTPropertyRes("BreiteDistriktgrenzen", Order = 10)]
        [TypeConverter(typeof(MetricFloatConverterLineWidth0AsHaarlinie))]
		[Editor(typeof(UIOnLTTypeEditor<MetricFloatLineWidthEditor0AsHaarlinie>), typeof(UITypeEditor))]
		[Editor(typeof(MetricFloatLineWidthEditor0AsHaarlinie), typeof(LTTypeEditor))]
		public MetricFloat AggLayerBorderSize
		{
			// Reads a float in centimetres; the default applies when no value is stored. With
			// nothing stored, the result is MetricFloat(0.01058, CentiMetres).
			get { return new MetricFloat( Registry.Default.ReadValue("Settings", "AggLayerBorderSize", DefaultAggBorderSizeInCm), MetricUnit.CentiMetres ); }
			set 
			{
				// Normalises any unit to centimetres before storing, so the stored float always
				// means centimetres; for example, 1 mm is stored as 0.1.
				float val = value.ToScalar( MetricUnit.CentiMetres );
				Registry.Default.WriteValue("Settings", "AggLayerBorderSize", val); 
			}
		}

        /// <summary>
        /// Lets the grid treat the property as changed only when the user has stored a value under
        /// this key.
        /// </summary>
        private bool ShouldSerializeAggLayerBorderSize()
        {
			return Registry.Default.IsValueUserSet("Settings", "AggLayerBorderSize");
        }

        /// <summary>
        /// Removes the stored value, so the getter falls back to DefaultAggBorderSizeInCm.
        /// </summary>
        private void ResetAggLayerBorderSize()
        {
			Registry.Default.ResetValue("Settings", "AggLayerBorderSize");
		}

		[GlobalSettingsTabAttribute(GlobalSettingsTabs.Aggregation)]
		[CategoryRes("Distriktebenen", 8)]
		[LTPropertyRes("Farbe_Grenzen", Order = 11)]
		[Editor(typeof(ColorDropDownNoTransparencyEditor), typeof(LTTypeEditor))]
		[Editor(typeof(UIOnLTTypeEditor<ColorDropDownNoTransparencyEditor>), typeof(UITypeEditor))]
		[TypeConverter(typeof(ColorRGBTypeConverter))]
		public Color AggLayerBorderColor
		{
			get 
			{
				// Converts the default to the same string form that the setter writes, so
				// ReadValue returns a string in either case.
				string defFarbe = ColorTranslator.ToHtml(DefaultAggLayerBorderColor);

				string InHTML = Registry.Default.ReadValue("Settings", "AggLayerBorderColor", defFarbe);
				// Parses the stored or default string back into a Color; the round trip depends on
				// FromHtml accepting what ToHtml produced.
				return ColorTranslator.FromHtml(InHTML); 
			}
			set 
			{
				// Stores the colour as the translator's HTML string rather than as an ARGB value.
				string farbe_in_html = ColorTranslator.ToHtml(value);
				Registry.Default.WriteValue("Settings", "AggLayerBorderColor", farbe_in_html); 
			}
		}

        private bool ShouldSerializeAggLayerBorderColor()
        {
			return Registry.Default.IsValueUserSet("Settings", "AggLayerBorderColor");
		}

        private void ResetAggLayerBorderColor()
        {
			Registry.Default.ResetValue("Settings", "AggLayerBorderColor");
		}

		[GlobalSettingsTabAttribute(GlobalSettingsTabs.Aggregation)]
		[CategoryRes("Distriktebenen", 8)]
		[LTPropertyRes("Beschriftung_Schriftart","", Order=20)]
        [Editor(typeof(UIOnLTTypeEditor<FontEditor>), typeof(UITypeEditor))]
        [Editor(typeof(FontEditor), typeof(LTTypeEditor))]
		[TypeConverter(typeof(FontTypeConverter))]
		public Font AggLayerFont
		{
            get
            {
                // A new converter is made on every read. The stored text is the converter's
                // invariant string, so reading and writing use the same culture-independent
                // format.
                FontConverter fc = new FontConverter();
                return (Font)fc.ConvertFromInvariantString(Registry.Default.ReadValue("Settings", "AggLayerFont", DefaultAggLayerFontString));
            }
            set
            {
                FontConverter fc = new FontConverter();
                // Writes the invariant string form that the getter parses back.
                Registry.Default.WriteValue("Settings", "AggLayerFont", fc.ConvertToInvariantString(value));
            }
		}

        private bool ShouldSerializeAggLayerFont()
        {
            return Registry.Default.IsValueUserSet("Settings", "AggLayerFont");
        }

        private void ResetAggLayerFont()
        {
            Registry.Default.ResetValue("Settings", "AggLayerFont");
        }

        /// <summary>
        /// A fixed value that is never stored, so it has no ShouldSerialize/Reset pair and no
        /// attributes.
        /// </summary>
        public float AggLayerTextSizeOffset { get { return 0.1411f; } }

		[GlobalSettingsTabAttribute(GlobalSettingsTabs.Aggregation)]
		[CategoryRes("Distriktebenen", 8)]
		[LTPropertyRes("Farbe_Texte", Order = 21)]
		[Editor(typeof(ColorDropDownNoTransparencyEditor), typeof(LTTypeEditor))]
		[Editor(typeof(UIOnLTTypeEditor<ColorDropDownNoTransparencyEditor>), typeof(UITypeEditor))]
		[TypeConverter(typeof(ColorRGBTypeConverter))] 
		public Color AggLayerTextColor
		{
			// The black default is an inline literal rather than a static field, so
			// ResetAggLayerTextColor returns to "#000000".
			get { return ColorTranslator.FromHtml(Registry.Default.ReadValue("Settings", "AggLayerTextColor", "#000000")); }
			set { Registry.Default.WriteValue("Settings", "AggLayerTextColor", ColorTranslator.ToHtml(value)); }
		}

        private bool ShouldSerializeAggLayerTextColor()
        {
			return Registry.Default.IsValueUserSet("Settings", "AggLayerTextColor");
		}

        private void ResetAggLayerTextColor()
        {
            Registry.Default.ResetValue("Settings", "AggLayerTextColor");
        }

		[GlobalSettingsTabAttribute(GlobalSettingsTabs.Aggregation)]
		[CategoryRes("Distriktebenen", 8)]
		[LTPropertyRes("Punktgroesse_Max", Order = 30)]
        [TypeConverter(typeof(MetricFloatConverterLineWidth0AsHaarlinie))]
		public MetricFloat AggLayerPointSize
		{
			// The registry key is "DefaultAggLayerPointSize", not the property name.
			// ShouldSerialize and Reset use the same key, and stored values live under it, so all
			// three must change together.
			get { return new MetricFloat(Registry.Default.ReadValue("Settings", "DefaultAggLayerPointSize", DefaultAggLayerPointSizeInCm), MetricUnit.CentiMetres); }
			set 
			{
				float val = value.ToScalar( MetricUnit.CentiMetres );
				Registry.Default.WriteValue("Settings", "DefaultAggLayerPointSize", val); 
			}
		}

        private bool ShouldSerializeAggLayerPointSize()
        {
			return Registry.Default.IsValueUserSet("Settings", "DefaultAggLayerPointSize");
		}

        private void ResetAggLayerPointSize()
        {
			Registry.Default.ResetValue("Settings", "DefaultAggLayerPointSize");
		}

		/// <summary>
		/// A fixed unitless offset that is not read from the registry.
		/// </summary>
		public float AggLayerPointSizeStufeOffset { get { return 0.1f; } }

		[GlobalSettingsTabAttribute(GlobalSettingsTabs.Aggregation)]
		[CategoryRes("Distriktebenen", 8)]
		[LTPropertyRes("AreaStyle", Order = 40)]
		[TypeConverter(typeof(FillTypeOnlyStyle.StylesTypeConverter))][RefreshProperties(RefreshProperties.All)]
		public FillTypeOnlyStyle.Styles StyleForDistrictAreas
		{
			// Stored as the enum member's name. Enum.Parse throws if the stored text names no
			// member of FillTypeOnlyStyle.Styles.
			get { return (FillTypeOnlyStyle.Styles)Enum.Parse(typeof(FillTypeOnlyStyle.Styles), Registry.Default.ReadValue("Settings", "StyleForDistrictAreas", DefaultStyleForDistrictAreas.ToString())); }
			set { Registry.Default.WriteValue("Settings", "StyleForDistrictAreas", value.ToString()); }
		}

        private bool ShouldSerializeStyleForDistrictAreas()
        {
			return Registry.Default.IsValueUserSet("Settings", "StyleForDistrictAreas");
		}

        private void ResetStyleForDistrictAreas()
        {
			Registry.Default.ResetValue("Settings", "StyleForDistrictAreas");
		}

		[GlobalSettingsTabAttribute(GlobalSettingsTabs.Aggregation)]
		[CategoryRes("Distriktebenen", 8)]
		[LTPropertyRes("AreaStyleMultiPoint", Order = 41)]
		[TypeConverter(typeof(FillTypeOnlyStyle.StylesTypeConverter))]
		[RefreshProperties(RefreshProperties.All)]
		public FillTypeOnlyStyle.Styles StyleForPointBasedDistrictAreas
		{
			// Same name-based storage as StyleForDistrictAreas, but the default is Randfaerbung
			// rather than the zero member.
			get { return (FillTypeOnlyStyle.Styles)Enum.Parse(typeof(FillTypeOnlyStyle.Styles), Registry.Default.ReadValue("Settings", "StyleForPointBasedDistrictAreas", DefaultStyleForPointBasedDistrictAreas.ToString())); }
			set { Registry.Default.WriteValue("Settings", "StyleForPointBasedDistrictAreas", value.ToString()); }
		}

        private bool ShouldSerializeStyleForPointBasedDistrictAreas()
        {
			return Registry.Default.IsValueUserSet("Settings", "StyleForPointBasedDistrictAreas");
		}

        private void ResetStyleForPointBasedDistrictAreas()
        {
			Registry.Default.ResetValue("Settings", "StyleForPointBasedDistrictAreas");
		}

		[GlobalSettingsTabAttribute(GlobalSettingsTabs.Aggregation)]
		[CategoryRes("Distriktebenen", 8)]
		[LTPropertyRes("BreiteRandfaerbung", Order = 42)]
		[TypeConverter(typeof(MetricFloatConverter))]
		public MetricFloat AggLayerRandfaerbungSize
		{
			// Stored in centimetres. With nothing stored, the result is MetricFloat(0.6,
			// CentiMetres).
			get { return new MetricFloat(Registry.Default.ReadValue("Settings", "AggLayerRandfaerbungSize", DefaultAggLayerRandfaerbungSizeInCm), MetricUnit.CentiMetres); }
			set 
			{
				float val = value.ToScalar( MetricUnit.CentiMetres );
				Registry.Default.WriteValue("Settings", "AggLayerRandfaerbungSize", val); 
			}
		}

        private bool ShouldSerializeAggLayerRandfaerbungSize()
        {
			return Registry.Default.IsValueUserSet("Settings", "AggLayerRandfaerbungSize");
		}

        private void ResetAggLayerRandfaerbungSize()
        {
			Registry.Default.ResetValue("Settings", "AggLayerRandfaerbungSize");
		}

		/// <summary>
		/// A fixed 0.2 cm offset, built fresh on each read and not stored.
		/// </summary>
		public MetricFloat AggLayerRandfaerbungOffset { get { return new MetricFloat(0.2f, MetricUnit.CentiMetres); } }

        #endregion
		#region Distriktstandortebenen

		[GlobalSettingsTabAttribute(GlobalSettingsTabs.Aggregation)]
		[CategoryRes("Distriktstandortebenen", 6)]
		[LTPropertyRes("Farbsystem", Order = 50)]
		[TypeConverter(typeof(PunctiformStyleWithLocationOptions.ColorModesTypeConverter))]
		[RefreshProperties(RefreshProperties.All)]
		public PunctiformStyleWithLocationOptions.ColorModes AggLocLayerColorMode
		{
			// Read as an int and cast to the enum. A cast from int does not check the value, so an
			// int that matches no member comes back unchanged.
			get { return (PunctiformStyleWithLocationOptions.ColorModes)Registry.Default.ReadValue("Settings", "AggLocLayerColorMode", (int)DefaultLocAggLocLayerColorMode); }
			// Stored as the underlying int, matching the cast in the getter.
			set { Registry.Default.WriteValue("Settings", "AggLocLayerColorMode", (int)value); }
		}

        private bool ShouldSerializeAggLocLayerColorMode()
        {
			return Registry.Default.IsValueUserSet("Settings", "AggLocLayerColorMode");
		}

        private void ResetAggLocLayerColorMode()
        {
			Registry.Default.ResetValue("Settings", "AggLocLayerColorMode");
		}

		[GlobalSettingsTabAttribute(GlobalSettingsTabs.Aggregation)]
		[CategoryRes("Distriktstandortebenen", 6)]
		[LTPropertyRes("Farbe", Order = 51)]
        [Editor(typeof(UIOnLTTypeEditor<BrushDropDownEditor>), typeof(UITypeEditor))]
        [Editor(typeof(BrushDropDownEditor), typeof(LTTypeEditor))]
		[TypeConverter(typeof(BrushRGBTypeConverter))]
		public Brush AggLocLayerBrush
		{
			get
			{
				// An empty-string fallback marks "nothing stored" and is told apart from real text
				// below.
				string inHTML = Registry.Default.ReadValue("Settings", "AggLocLayerBrush", string.Empty);
				if (inHTML == string.Empty)
				{
					return DefaultLocAggLayerBrush;
				}
				// Converts the stored text with the string extension; a null result also falls
				// back to the shared default brush.
				Brush f = inHTML.StringRepresentationToBrush();
				if(f != null)
                {
					return f;
                }
				else
                {
					return DefaultLocAggLayerBrush;
				}
			}
			set
			{
				// Writes the brush's string form, which the getter converts back through
				// StringRepresentationToBrush.
				Registry.Default.WriteValue("Settings", "AggLocLayerBrush", value.BrushToStringRepresentation());
			}
		}

        private bool ShouldSerializeAggLocLayerBrush()
        {
			return Registry.Default.IsValueUserSet("Settings", "AggLocLayerBrush");
		}

        private void ResetAggLocLayerBrush()
        {
			Registry.Default.ResetValue("Settings", "AggLocLayerBrush");
		}

		[GlobalSettingsTabAttribute(GlobalSettingsTabs.Aggregation)]
		[CategoryRes("Distriktstandortebenen", 6)]
		[LTPropertyRes("Punktgroesse", Order = 52)]
		[TypeConverter(typeof(MetricFloatConverterLineWidth))]
		public MetricFloat AggLocLayerPointSize
		{
			// Stored in centimetres; with nothing stored, the result is MetricFloat(0.5291,
			// CentiMetres).
			get { return new MetricFloat(Registry.Default.ReadValue("Settings", "AggLocLayerPointSize", DefaultLocAggLayerPointSizeInCm), MetricUnit.CentiMetres); }
			set 
			{
				float val = value.ToScalar( MetricUnit.CentiMetres );
				Registry.Default.WriteValue("Settings", "AggLocLayerPointSize", val); 
			}
		}

        private bool ShouldSerializeAggLocLayerPointSize()
        {
			return Registry.Default.IsValueUserSet("Settings", "AggLocLayerPointSize");
		}

        private void ResetAggLocLayerPointSize() 
		{
			Registry.Default.ResetValue("Settings", "AggLocLayerPointSize");
		}

		/// <summary>
		/// Unlike AggLayerPointSizeStufeOffset, this offset is a MetricFloat of 1 pixel.
		/// </summary>
		public MetricFloat AggLocLayerPointSizeStufeOffset { get { return new MetricFloat(1f, MetricUnit.Pixels); } }

		[GlobalSettingsTabAttribute(GlobalSettingsTabs.Aggregation)]
		[CategoryRes("Distriktstandortebenen", 6)]
		[LTPropertyRes("FeinsteDistriktstandorteSymbol", Order = 53)]
		[Editor(typeof(UIOnLTTypeEditor<TransparentImageFlexiEditor>), typeof(UITypeEditor))]
		public TransparentImage AggLocSymbol1
		{
			get
			{
				// The typed ReadValue overload takes no default; a null result means no usable
				// image and leads to the factory symbol.
				var f = Registry.Default.ReadValue<TransparentImage>("Settings", "AggLocSymbol1");
				if (f != null)
				{
					return f;
				}
				// The factory symbol is fetched on every read while nothing is stored; it is never
				// written back to the registry.
				return AggregationLayerFactory.GetSufe1DefaultLocationSymbol();
			}
			set
			{
				Registry.Default.WriteValue("Settings", "AggLocSymbol1", value);
			}
		}

        private bool ShouldSerializeAggLocSymbol1()
        {
			return Registry.Default.IsValueUserSet("Settings", "AggLocSymbol1");
		}

        private void ResetAggLocSymbol1()
        {
			Registry.Default.ResetValue("Settings", "AggLocSymbol1");
		}

		[GlobalSettingsTabAttribute(GlobalSettingsTabs.Aggregation)]
		[CategoryRes("Distriktstandortebenen", 6)]
		[LTPropertyRes("ZweitfeinsteDistriktstandorteSymbol", Order = 54)]
		[Editor(typeof(UIOnLTTypeEditor<TransparentImageFlexiEditor>), typeof(UITypeEditor))]
		public TransparentImage AggLocSymbol2
		{
			get
			{
				var f = Registry.Default.ReadValue<TransparentImage>("Settings", "AggLocSymbol2");
				if (f != null)
				{
					return f;
				}
				// Same fallback pattern as AggLocSymbol1, but it uses the factory's second default
				// symbol.
				return AggregationLayerFactory.GetSufe2DefaultLocationSymbol();
			}
			set
			{
				Registry.Default.WriteValue("Settings", "AggLocSymbol2", value);
			}
		}

        private bool ShouldSerializeAggLocSymbol2()
        {
			return Registry.Default.IsValueUserSet("Settings", "AggLocSymbol2");
		}

        private void ResetAggLocSymbol2()
        {
			Registry.Default.ResetValue("Settings", "AggLocSymbol2");
		}

        #endregion
        #region Punktebenen Settings

		[GlobalSettingsTabAttribute(GlobalSettingsTabs.Aggregation)]
		[CategoryRes("Punktebenen", 4)]
		[LTPropertyRes("Punktgroesse", Order = 60)]
		[TypeConverter(typeof(MetricFloatConverterLineWidth))]
		public MetricFloat PointLayerPointSize
		{
			// With nothing stored, the result is MetricFloat(0.1763888, CentiMetres).
			get { return new MetricFloat(Registry.Default.ReadValue("Settings", "PointLayerPointSize", DefaultPointLayerPointSizeInCm), MetricUnit.CentiMetres); }
			set 
			{
				// Normalised to centimetres, as in the other size setters.
				float val = value.ToScalar( MetricUnit.CentiMetres );
				Registry.Default.WriteValue("Settings", "PointLayerPointSize", val); 
			}
		}

        private bool ShouldSerializePointLayerPointSize()
        {
			return Registry.Default.IsValueUserSet("Settings", "PointLayerPointSize");
		}

        private void ResetPointLayerPointSize()
        {
			Registry.Default.ResetValue("Settings", "PointLayerPointSize");
		}

		[GlobalSettingsTabAttribute(GlobalSettingsTabs.Aggregation)]
		[CategoryRes("Punktebenen", 4)]
		[LTPropertyRes("Farbe", Order = 61)]
		[Editor(typeof(UIOnLTTypeEditor<ColorDropDownNoTransparencyEditor>), typeof(UITypeEditor))]
		[Editor(typeof(ColorDropDownNoTransparencyEditor), typeof(LTTypeEditor))]
		[TypeConverter(typeof(ColorRGBTypeConverter))]
		public Color PointLayerColor
		{
			// The default is an inline HTML hex string passed straight to ReadValue.
			get { return ColorTranslator.FromHtml(Registry.Default.ReadValue("Settings", "PointLayerColor", "#4A684A")); }
			set { Registry.Default.WriteValue("Settings", "PointLayerColor", ColorTranslator.ToHtml(value)); }
		}

        private bool ShouldSerializePointLayerColor()
        {
			return Registry.Default.IsValueUserSet("Settings", "PointLayerColor");
		}

        private void ResetPointLayerColor()
        {
			Registry.Default.ResetValue("Settings", "PointLayerColor");
		}

		[GlobalSettingsTabAttribute(GlobalSettingsTabs.Aggregation)]
		[CategoryRes("Punktebenen", 4)]
		[LTPropertyRes("Beschriftung","", Order=62)]
		[Editor(typeof(UIOnLTTypeEditor<FontEditor>), typeof(UITypeEditor))]
		[Editor(typeof(FontEditor), typeof(LTTypeEditor))]
		[TypeConverter(typeof(FontTypeConverter))]
		public Font PointTextLayerFont
		{
            get
            {
                FontConverter fc = new FontConverter();
                // The default font string is inline. It is parsed through the same invariant
                // format that the setter writes.
                return (Font)fc.ConvertFromInvariantString(Registry.Default.ReadValue("Settings", "PointTextLayerFont","Segoe UI, 2pt"));
            }
			set
			{
				FontConverter fc = new FontConverter();
				Registry.Default.WriteValue("Settings", "PointTextLayerFont", fc.ConvertToInvariantString(value));
			}
		}

        private bool ShouldSerializePointTextLayerFont()
        {
			return Registry.Default.IsValueUserSet("Settings", "PointTextLayerFont");
		}

        private void ResetPointTextLayerFont()
        {
			Registry.Default.ResetValue("Settings", "PointTextLayerFont");
		}

		[GlobalSettingsTabAttribute(GlobalSettingsTabs.Aggregation)]
		[CategoryRes("Punktebenen", 4)]
		[LTPropertyRes("Beschriftung_Sichtbar", Order = 63)]
		[TypeConverter(typeof(BoolDefaultTypeConverter))]
		public bool PointTextLayerVisible
		{
			// Stored as a bool, and visible by default when no value exists.
			get { return Registry.Default.ReadValue("Settings", "PointTextLayerVisible", true); }
			set { Registry.Default.WriteValue("Settings", "PointTextLayerVisible", value); }
		}

        private bool ShouldSerializePointTextLayerVisible()
        {
			return Registry.Default.IsValueUserSet("Settings", "PointTextLayerVisible");
		}

        private void ResetPointTextLayerVisible()
        {
			Registry.Default.ResetValue("Settings", "PointTextLayerVisible");
		}

		[GlobalSettingsTabAttribute(GlobalSettingsTabs.Aggregation)]
		[CategoryRes("Punktebenen", 4)]
		[LTPropertyRes("Symbol", Order = 60)]
		[Editor(typeof(UIOnLTTypeEditor<TransparentImageFlexiEditor>), typeof(UITypeEditor))]
		public TransparentImage PointLayerSymbol
		{
			get
			{
				var f = Registry.Default.ReadValue<TransparentImage>("Settings", "PointLayerSymbol");
				if(f != null)
                {
					return f;
                }
				// With no stored image, this falls back to the point-structure factory's image
				// instead of the aggregation factory's symbols.
				return EMPointStructureLogicalLayerFactory.GetKundenstandortImage();
			}
			set
			{
				Registry.Default.WriteValue("Settings", "PointLayerSymbol", value);
			}
		}

        private bool ShouldSerializePointLayerSymbol()
        {
			return Registry.Default.IsValueUserSet("Settings", "PointLayerSymbol");
		}

        private void ResetPointLayerSymbol()
        {
			Registry.Default.ResetValue("Settings", "PointLayerSymbol");
		}

		#endregion
		#region Zuordnungsmodus

		[GlobalSettingsTabAttribute(GlobalSettingsTabs.Aggregation)]
		[CategoryRes("Zuordnungsmodus", 2)]
		[LTPropertyRes("ZuordnungenInTabellen", Order = 61)]
		[TypeConverter(typeof(AllowDragFromTableByMaskTransferConverter))]
		public bool AllowDragFromTableByMaskTransfer
		{
			// The registry key "DragDropAssignmentFromAllTables" differs from the property name.
			// The default is false.
			get { return Registry.Default.ReadValue("Settings", "DragDropAssignmentFromAllTables", false); }
			set
			{
				Registry.Default.WriteValue("Settings", "DragDropAssignmentFromAllTables", value);
				// The setter also pushes the value to DragDropZuordnungsmanager's static flag, so
				// the change takes effect at once; the getter still reads only the registry.
				DragDropZuordnungsmanager.AllowDragFromTableByMaskTransfer = value;
			}
		}

        private bool ShouldSerializeAllowDragFromTableByMaskTransfer()
        {
			return Registry.Default.IsValueUserSet("Settings", "DragDropAssignmentFromAllTables");
		}

        /// <summary>
        /// Unlike the other resets, this one goes through the property setter instead of
        /// ResetValue, so the drag-drop manager's flag is also set to false.
        /// </summary>
        private void ResetAllowDragFromTableByMaskTransfer()
        {
			AllowDragFromTableByMaskTransfer = false;
		}

		/// <summary>
		/// Passes the two localized resource texts for true and false to BoolTypeConverter, so the
		/// grid shows those texts for this bool.
		/// </summary>
		public class AllowDragFromTableByMaskTransferConverter : BoolTypeConverter
		{
			public AllowDragFromTableByMaskTransferConverter()
				: base(Properties.AggregationGlobalSettings_Resources.AllowDragFromTableByMaskTransferConverter_True,
					Properties.AggregationGlobalSettings_Resources.AllowDragFromTableByMaskTransferConverter_False)
			{
			}
		}
		#endregion
	}
}
