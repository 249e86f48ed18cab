/*
 * Adapts a user-defined Mercator raster layer to a property grid, so that each public property
 * reads or writes the matching setting on the wrapped layer. Many properties carry a Condition
 * naming a sibling member, which returns a bool or a 0/1/2 level built from the layer's edit
 * options, its predefined-service choice and debug flags. The constructor adds designer verbs for
 * the connection test, provider links and WMTS/WMS import. Those verb handlers call back into the
 * layer or run import commands and then raise PropertyChanged. Credentials are held until
 * ICommitablePage.Commit, which clears them if authentication was unticked.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Interfaces;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.TypeEditors;
using BriveVik.Common.UIElements;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Layout.Styles.Editors;
using BriveVik.Maps.Layout.Styles.StyleSet;
using BriveVik.Maps.Providers.OgcApi.ComponentModel;
using BriveVik.Maps.Providers.OgcApi.Tiles;
using BriveVik.Maps.Providers.OgcApi.Tiles.PredefinedRasterSystems;
using BriveVik.Maps.Providers.OgcApi.Tiles.Provider;
using BriveVik.Projection;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.GenericDarstellung;
using WindowlessComponents_Resources = BriveVik.Easymap.Controls.WindowlessComponents.WindowlessComponents_Resources;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Raster;
using BriveVik.WindowlessComponents.Special.Predefined.Raster.Commands;
using BriveVik.WindowlessComponents.Special.Predefined.Raster.PredefinedRasterSystems;
using static BriveVik.WindowlessComponents.Special.Predefined.Raster.RasterLayer;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages
{
	using ZoomlevelConverter = BriveVik.WindowlessComponents.Special.Predefined.Raster.ZoomlevelConverter;
	using PredefinedWmtsService = BriveVik.Maps.Providers.OgcApi.Tiles.PredefinedRasterSystems.PredefinedWmtsService;
	using Keys = System.Windows.Forms.Keys;
	using LocalizedResources = BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages;
	[DefaultResourceClass(typeof(LocalizedResources.PropertyPages_Resources))]
	public class UserDefinedMercatorRasterLayerSurrogates : GenericSurrogateDarstellung, INotifyPropertyChanged, ICommitablePage
	{
		/// <summary>
		/// Registers the type with LtPropertySpecTypeDescriptionProvider; as a static constructor
		/// this runs once, before the first instance is built.
		/// </summary>
		static UserDefinedMercatorRasterLayerSurrogates() { LtPropertySpecTypeDescriptionProvider.Register(typeof(UserDefinedMercatorRasterLayerSurrogates)); }

		/// <summary>
		/// Each verb is added only when its gate holds at construction, so a verb's presence is
		/// fixed for the page's lifetime even if the layer's URLs change later.
		/// </summary>
		public UserDefinedMercatorRasterLayerSurrogates(UserDefinedMercatorRasterLayer element) : base(element)
		{
			if (!(element is EMMapApiTilesRasterLayer))
				AddVerb(new DesignerVerb(LocalizedResources.PropertyPages_Resources.VerbindungTesten + "...", OnCheckConnection));
			if (CanShowNutzungsbedingungen())
				AddVerb(new DesignerVerb(WindowlessComponents_Resources.CmdNutzungsbedingungen, OnShowNutzungsbedingungen));
			if (CanShowWebsite())
				AddVerb(new DesignerVerb(WindowlessComponents_Resources.CmdProviderWebsite, OnShowWebsite));
			if (EMUserDefinedMercatorRasterLayer.AllowWMTSImport && !(element is EMMapApiTilesRasterLayer))
				AddVerb(new DesignerVerb(CommandAppendWMTSLayers.DefaultText + "...", OnAddLayersFromWmtsDef));
			if (EMUserDefinedMercatorRasterLayer.AllowWMSImport && !(element is EMMapApiTilesRasterLayer))
				AddVerb(new DesignerVerb(CommandAppendWMSLayers.DefaultText + "...", OnAddLayersFromWmsDef));

			// Seeds the page-local flag from stored credentials: user name "x" with an empty
			// password still gives true.
			AuthenticationRequired = !string.IsNullOrEmpty(element.UserName) || !string.IsNullOrEmpty(element.Password);
		}

		/// <summary>
		/// Hides the base member with a typed view of m_wc; the cast throws InvalidCastException if
		/// m_wc holds another layer type.
		/// </summary>
		protected new EMUserDefinedMercatorRasterLayer RasterLayer { get { return (EMUserDefinedMercatorRasterLayer)m_wc; } }


		/// <summary>
		/// Static, so the latch is shared by every instance for the whole process.
		/// </summary>
		private static bool _ShowDebug { get; set; }

		/// <summary>
		/// Latches on: once Shift is held during any call, later calls return true even after Shift
		/// is released, and nothing resets it.
		/// </summary>
		public bool ShowDebug()
		{
			if (Control.ModifierKeys == Keys.Shift)
			{
				_ShowDebug = true;
			}
			return _ShowDebug;
		}
		/// <summary>
		/// Falls back to EditOptions.Default when m_wc is null, since the as-style null propagation
		/// yields null there.
		/// </summary>
		protected EMUserDefinedMercatorRasterLayer.EditOptions EditOptions => RasterLayer?.GetEditOptions() ?? EMUserDefinedMercatorRasterLayer.EditOptions.Default;
		/// <summary>
		/// Calls ShowDebug for its side effect, so any permission check can latch the debug flag
		/// when Shift is held.
		/// </summary>
		private bool AllowEdit(EMUserDefinedMercatorRasterLayer.EditOptions option)
		{
			ShowDebug();
			// Requires every bit of option to be set: an option made of two flags fails if
			// EditOptions holds only one of them.
			return (EditOptions & option) == option;
		}



		#region ExampleRasterSystem

		public bool ShowPredefinedService => AllowEdit(EMUserDefinedMercatorRasterLayer.EditOptions.AllowChangeProvider);

		[CategoryService]
		[LTPropertyRes(nameof(LocalizedResources.PropertyPages_Resources.Tileserver), Order = 10, Condition = nameof(ShowPredefinedService))]
		[TypeConverter(typeof(PredefinedWmtsServicesConverter))]
		[RefreshProperties(RefreshProperties.All)]
		public PredefinedWmtsService PredefinedService
		{
			get
			{
				return RasterLayer.PredefinedService;
			}
			set
			{
				RasterLayer.PredefinedService = value;
			}
		}

		/// <summary>
		/// True when no predefined service is chosen, meaning the provider settings below come from
		/// the user's own entries.
		/// </summary>
		private bool IsUserdefinedConfig => RasterLayer.PredefinedService == null;

		/// <summary>
		/// Level used by FormatString's Condition: 0 when the layer hides the URL format and debug
		/// features are off, 2 when it hides it but debug features are on, or when provider changes
		/// are not allowed, else 1.
		/// </summary>
		public int ShowFormatString
		{
			get
			{
				if (!RasterLayer.ShowUrlFormat)
				{
					if (!GlobalConfig.DebugFeatures)
						return 0;
					else
						return 2;
				}
				if (!AllowEdit(EMUserDefinedMercatorRasterLayer.EditOptions.AllowChangeProvider))
					return 2;
				return 1;
			}
		}
		[CategoryService]
		[LTPropertyRes(nameof(LocalizedResources.PropertyPages_Resources.URLFormat), Order = 12, Condition = nameof(ShowFormatString))]
		public string FormatString
		{
			get
			{
				return RasterLayer.FormatString;
			}
			set
			{
				// Trims surrounding whitespace; a null value stays null through the ?. operator.
				string formatString = value?.Trim();
				RasterLayer.FormatString = formatString;
			}
		}

		/// <summary>
		/// True only for an EMMapApiTilesRasterLayer whose caption is a non-empty string; any other
		/// layer type yields null and so false.
		/// </summary>
		private bool ShowLayerCaption => ((RasterLayer as EMMapApiTilesRasterLayer)?.LayerCaption) is string s && !String.IsNullOrEmpty(s);
		[CategoryService]
		[LTPropertyRes(nameof(LocalizedResources.PropertyPages_Resources.Dienst), Order = 12, Condition = nameof(ShowLayerCaption))]
		public string LayerCaption => (RasterLayer as EMMapApiTilesRasterLayer)?.LayerCaption;



		/// <summary>
		/// Level for provider-specific settings: 0 for a predefined service, 2 when the edit
		/// options forbid provider-setting changes, 1 otherwise.
		/// </summary>
		public int ShowProviderSettings
		{
			get
			{
				if (!IsUserdefinedConfig)
					return 0;
				if (!AllowEdit(EMUserDefinedMercatorRasterLayer.EditOptions.AllowChangeProviderSettings))
					return 2;
				return 1;
			}
		}
		/// <summary>
		/// Returns 1 whenever the base level is 1; otherwise 0 unless extended properties are
		/// shown, in which case the base level (0 or 2) passes through.
		/// </summary>
		public int ShowExtendedProviderSettings
		{
			get
			{
				if (this.ShowProviderSettings == 1)
				{
					return 1;
				}
				if (!ShowExtendedProperties)
					return 0;
				return ShowProviderSettings;
			}
		}

		[CategoryService]
		[LTPropertyRes(nameof(LocalizedResources.PropertyPages_Resources.TileFormat), Order = 12, Condition = nameof(ShowTileFormat))]
		[TypeConverter(typeof(TileFormatsConverter))]
		public BriveVik.Maps.Providers.OgcApi.Tiles.Provider.TileFormats TileFormat
		{
			get
			{
				return RasterLayer.TileFormat;
			}
			set
			{
				RasterLayer.TileFormat = value;
			}
		}

		/// <summary>
		/// Downgrades level 1 to 2 unless the debug latch is set; levels 0 and 2 pass unchanged.
		/// </summary>
		private int ShowTileFormat
		{
			get
			{
				int showProviderSettings = ShowProviderSettings;
				if (showProviderSettings == 1 && !ShowDebug())
					showProviderSettings = 2;
				return showProviderSettings;
			}
		}

		/// <summary>
		/// Needs both an editable provider level and the layer's own ShowAccessKey flag.
		/// </summary>
		public bool ShowAccessKey => this.ShowProviderSettings == 1 && RasterLayer.ShowAccessKey;
		[CategoryService]
		[LTPropertyRes(nameof(LocalizedResources.PropertyPages_Resources.Zugangsschluessel), Order = 13, Condition = nameof(ShowAccessKey))]
		public string AccessKey
		{
			get
			{
				return RasterLayer.AccessKey;
			}
			set
			{
				// Trims like FormatString so pasted keys lose stray spaces.
				string accessKey = value?.Trim();
				RasterLayer.AccessKey = accessKey;
			}
		}
		/// <summary>
		/// Tied to AuthenticationRequired, whose RefreshProperties.All makes the grid re-evaluate
		/// this when the box is toggled.
		/// </summary>
		public bool ShowCredentialSettings => GlobalConfig.DebugFeatures ? AuthenticationRequired : false;
		/// <summary>
		/// False unless debug features are on and provider settings are at level 1; then the layer
		/// decides.
		/// </summary>
		public bool ShowAuthenticationRequired
		{
			get
			{
				if (!GlobalConfig.DebugFeatures)
					return false;
				if (this.ShowProviderSettings != 1)
					return false;
				return RasterLayer.ShowCredentialSettings;
			}
		}
		[CategoryService]
		[LTPropertyRes(nameof(LocalizedResources.PropertyPages_Resources.AuthenticationRequired), Order = 14, Condition = nameof(ShowAuthenticationRequired))]
		[RefreshProperties(RefreshProperties.All)]
		[TypeConverter(typeof(BoolDefaultTypeConverter))]
		public bool AuthenticationRequired { get; set; }
		[CategoryService]
		[LTPropertyRes(nameof(LocalizedResources.PropertyPages_Resources.UserName), Order = 15, Condition = nameof(ShowCredentialSettings))]
		public string UserName
		{
			get
			{
				return RasterLayer.UserName;
			}
			set
			{
				RasterLayer.UserName = value;
				// HasModifications depends on UserName, so listeners are told to re-query it.
				RaiseHasModificationsChanged();
			}
		}
		[CategoryService]
		[LTPropertyRes(nameof(LocalizedResources.PropertyPages_Resources.Password), Order = 16, Condition = nameof(ShowCredentialSettings))]
		public string Password
		{
			get
			{
				return RasterLayer.Password;
			}
			set
			{
				// Warns only when a non-empty value differs from the stored one; clearing the
				// field or re-entering the same password shows nothing, and the value is stored in
				// every case.
				if (!string.IsNullOrEmpty(value) && !object.Equals(value, RasterLayer.Password))
				{
					MessageBox.Show(
						text: LocalizedResources.PropertyPages_Resources.Passwort_Hint,
						caption: LocalizedResources.PropertyPages_Resources.Passwort_Hint_Title,
						MessageBoxButtons.OK,
						MessageBoxIcon.Warning
						);
				}
				RasterLayer.Password = value;
				RaiseHasModificationsChanged();
			}
		}
		#endregion TileSystem

		#region TileSet
		[CategoryKachelsystem]
		[LTPropertyRes(nameof(LocalizedResources.PropertyPages_Resources.Koordinatensystem), Order = 1, Condition = nameof(ShowProviderSettings))]
		[TypeConverter(typeof(ProjectionConverter))]
		public SpatialReference TileSystem_ProjectionSettings
		{
			// Reads through TileSystem with no null check, so the layer is expected to always have
			// one.
			get { return RasterLayer.TileSystem.ProjectionSettings; }
			set { RasterLayer.TileSystem.ProjectionSettings = value; }
		}

		[CategoryKachelsystem]
		[LTPropertyRes(nameof(LocalizedResources.PropertyPages_Resources.KachelgrößeInPixeln), Order = 2, Condition = nameof(ShowExtendedProviderSettings))] // Kachelgröße in Pixeln
		public int TileSystem_TileSize
		{
			get { return RasterLayer.TileSystem.TilePixelSize; }
			set { RasterLayer.TileSystem.TilePixelSize = value; }
		}

		[CategoryKachelsystem]
		[LTPropertyRes(nameof(LocalizedResources.PropertyPages_Resources.RechteckX0Y0X1Y1), Order = 3, Condition = nameof(ShowExtendedProviderSettings))] // Rechteck X0,Y0/X1,Y1
		public string TileSystem_Bounds
		{
			get
			{
				// "F" formats with the current culture, and the setter parses with it too, so the
				// text round-trips; the semicolon separator keeps working where the decimal
				// separator is a comma.
				return string.Format("{0:F}; {1:F}; {2:F}; {3:F}", RasterLayer.TileSystem.Bounds.Left, RasterLayer.TileSystem.Bounds.Top, RasterLayer.TileSystem.Bounds.Right, RasterLayer.TileSystem.Bounds.Bottom);
			}
			set
			{
				// Any malformed input throws, letting the grid reject the edit and keep the old
				// bounds.
				if (value == null) throw new ArgumentNullException();
				string[] parts = value.Split(';');
				// Exactly four parts are required; "0; 10; 100" fails here.
				if (parts.Length != 4) throw new ArgumentException();
				float left, top, right, bottom;
				// Parts are read in the getter's order, so "0; 10; 100; -5" becomes
				// RectangleF.FromLTRB(0, 10, 100, -5).
				if (!float.TryParse(parts[0].Trim(), out left)) throw new ArgumentException();
				if (!float.TryParse(parts[1].Trim(), out top)) throw new ArgumentException();
				if (!float.TryParse(parts[2].Trim(), out right)) throw new ArgumentException();
				if (!float.TryParse(parts[3].Trim(), out bottom)) throw new ArgumentException();
				RasterLayer.TileSystem.Bounds = RectangleF.FromLTRB(left, top, right, bottom);
			}
		}
		/// <summary>
		/// Same 0/1/2 scheme as ShowProviderSettings, but gated by AllowChangeZoomRange.
		/// </summary>
		public int ShowZoomRangeSettings
		{
			get
			{
				if (!IsUserdefinedConfig)
					return 0;
				if (!AllowEdit(EMUserDefinedMercatorRasterLayer.EditOptions.AllowChangeZoomRange))
					return 2;
				return 1;
			}
		}
		[CategoryKachelsystem]
		[LTPropertyRes(nameof(LocalizedResources.PropertyPages_Resources.MinZoomlevel), Order = 20, Condition = nameof(ShowZoomRangeSettings))]
		[TypeConverter(typeof(ZoomlevelConverter))]
		public int MinZoomlevel
		{
			get
			{
				return RasterLayer.MinZoomlevel;
			}
			set
			{
				RasterLayer.MinZoomlevel = value;
			}
		}
		[CategoryKachelsystem]
		[LTPropertyRes(nameof(LocalizedResources.PropertyPages_Resources.MaxZoomlevel), Order = 21, Condition = nameof(ShowZoomRangeSettings))]
		[TypeConverter(typeof(ZoomlevelConverter))]
		public int MaxZoomlevel
		{
			get
			{
				return RasterLayer.MaxZoomlevel;
			}
			set
			{
				RasterLayer.MaxZoomlevel = value;
			}
		}
		#endregion TileSet

		#region OutputTiles
		/// <summary>
		/// Shown only for non-vector tile layers via DontShowVectorTileProperties.
		/// </summary>
		[CategoryAusgabeDerKacheln]
		[LTPropertyRes(nameof(LocalizedResources.PropertyPages_Resources.Projektionsmodus), Order = 99, Condition = nameof(DontShowVectorTileProperties))]
		[TypeConverter(typeof(DrawReferencedImageModeConverter))]
		public DrawReferencedImageModes DrawReferencedImageMode
		{
			get
			{
				return RasterLayer.DrawReferencedImageMode;
			}
			set
			{
				RasterLayer.DrawReferencedImageMode = value;
			}
		}

		[CategoryAusgabeDerKacheln]
		[LTPropertyRes(nameof(LocalizedResources.PropertyPages_Resources.CopyrightString), Order = 98, Condition = nameof(ShowProviderSettings))]
		public string CopyrightString
		{
			get
			{
				return RasterLayer.CopyrightString;
			}
			set
			{
				RasterLayer.CopyrightString = value;
			}
		}
		/// <summary>
		/// Has no Condition, so it is listed for every layer.
		/// </summary>
		[CategoryAusgabeDerKacheln]
		[LTPropertyRes(nameof(LocalizedResources.PropertyPages_Resources.Kachelgröße), Order = 100)]
		[TypeConverter(typeof(ZoomShiftConverter))]
		public int AutomaticZoomShift
		{
			get
			{
				return RasterLayer.AutomaticZoomShift;
			}
			set
			{
				RasterLayer.AutomaticZoomShift = value;
			}
		}
		#endregion OutputTiles
		#region AdvancedConfig
		[CategoryErweiterteEinstellungen]
		[LTPropertyRes(nameof(LocalizedResources.PropertyPages_Resources.KachelinfosAusgeben), Order = 101, Condition = nameof(ShowExtendedProperties))]
		[TypeConverter(typeof(BoolDefaultTypeConverter))]
		public bool OutputTileInfos
		{
			get
			{
				return RasterLayer.OutputTileInfos;
			}
			set
			{
				RasterLayer.OutputTileInfos = value;
			}
		}
		[CategoryErweiterteEinstellungen]
		[LTPropertyRes(nameof(UseCache), Condition = nameof(ShowExtendedProperties), Order = 103)]
		[TypeConverter(typeof(BoolDefaultTypeConverter))]
		public bool UseCache
		{
			get
			{
				return RasterLayer.UseCache;
			}
			set
			{
				RasterLayer.UseCache = value;
			}
		}
		#endregion AdvancedConfig

		#region VisualizationSettings
		public bool ShowOutputSettings => AllowEdit(EMUserDefinedMercatorRasterLayer.EditOptions.AllowChangeOutputDetails);
		/// <summary>
		/// Requires no predefined service or one with a uniform background color, editable output
		/// settings, and TileFormat left at NotSet.
		/// </summary>
		private bool ShowTransparencyColor => (
			(RasterLayer.PredefinedService == null || RasterLayer.PredefinedService.UniformBackgroundColor != null) &&
			this.ShowOutputSettings &&
			this.TileFormat == BriveVik.Maps.Providers.OgcApi.Tiles.Provider.TileFormats.NotSet
			);

		[CategoryUmfaerbungKacheln]
		[LTPropertyRes(nameof(LocalizedResources.PropertyPages_Resources.Transparenzfarbe), Order = 11, Condition = nameof(ShowTransparencyColor))]
		[Editor(typeof(ColorDropDownEditor), typeof(LTTypeEditor))]
		[TypeConverter(typeof(ColorRGBTypeConverter))]
		public Color TransparencyColor { get { return RasterLayer.TransparencyColor; } set { RasterLayer.TransparencyColor = value; } }
		[CategoryUmfaerbungKacheln]
		[LTPropertyRes(nameof(LocalizedResources.PropertyPages_Resources.Transparenz), Order = 12, Condition = nameof(ShowOutputSettings))]
		[Editor(typeof(TransparenzEditor), typeof(LTTypeEditor))]
		[TypeConverter(typeof(TransparenzConverter))]
		public int TransparencyAlpha { get { return RasterLayer.TransparencyAlpha; } set { RasterLayer.TransparencyAlpha = value; } }


		/// <summary>
		/// Brightness, contrast and saturation need both output-edit rights and extended
		/// properties.
		/// </summary>
		public bool ShowExperimentalOutputSettings => this.ShowOutputSettings && ShowExtendedProperties;


		[CategoryUmfaerbungKacheln]
		[LTPropertyRes(nameof(LocalizedResources.PropertyPages_Resources.Helligkeit), Order = 13, Condition = nameof(ShowExperimentalOutputSettings))]
		[Editor(typeof(BriveVik.Common.Controls.TypeEditors.ImageContrastEditor), typeof(LTTypeEditor))]
		public float Helligkeit { get { return RasterLayer.Helligkeit; } set { RasterLayer.Helligkeit = value; } }
		[CategoryUmfaerbungKacheln]
		[LTPropertyRes(nameof(LocalizedResources.PropertyPages_Resources.Kontrast), Order = 14, Condition = nameof(ShowExperimentalOutputSettings))]
		[Editor(typeof(BriveVik.Common.Controls.TypeEditors.ImageContrastEditor), typeof(LTTypeEditor))]
		public float Kontrast { get { return RasterLayer.Kontrast; } set { RasterLayer.Kontrast = value; } }
		[CategoryUmfaerbungKacheln]
		[LTPropertyRes(nameof(LocalizedResources.PropertyPages_Resources.Saettigung), Order = 15, Condition = nameof(ShowExperimentalOutputSettings))]
		[Editor(typeof(BriveVik.Common.Controls.TypeEditors.ImageContrastEditor), typeof(LTTypeEditor))]
		public float Saettigung { get { return RasterLayer.Saettigung; } set { RasterLayer.Saettigung = value; } }
		#endregion VisualizationSettings

		#region VectorTileRenderingSettings
		/// <summary>
		/// Condition takes a member name rather than an expression, so the negated case needs its
		/// own member below.
		/// </summary>
		private bool ShowVectorTileProperties => RasterLayer.IsVectorTileLayer();
		private bool DontShowVectorTileProperties => !RasterLayer.IsVectorTileLayer();

		[CategoryVektorkacheln]
		[LTPropertyRes(nameof(LocalizedResources.PropertyPages_Resources.StyleTypeFilter), Order = 30, Condition = nameof(ShowVectorTileProperties))]
		[TypeConverter(typeof(StyleTypeConverter))]
		[Editor(typeof(StyleTypeEditor), typeof(LTTypeEditor))]
		public StyleTypes StyleTypeFilter
		{
			get
			{
				return RasterLayer.StyleTypeFilter;
			}
			set
			{
				RasterLayer.StyleTypeFilter = value;
			}
		}
		#endregion  VectorTileRenderingSettings

		/// <summary>
		/// A null message from GetConnectionError counts as success; any other text is shown as the
		/// failure.
		/// </summary>
		private void OnCheckConnection(object sender, EventArgs e)
		{
			IWindow pw = Form.ActiveForm.ToIWindow();
			string msg = RasterLayer.GetConnectionError(pw);
			if (msg == null)
				MessageBox.Show(pw.ToWin32(), LocalizedResources.PropertyPages_Resources.AbrufenTestkachelErfolgreich, LocalizedResources.PropertyPages_Resources.TestDerVerbindung, MessageBoxButtons.OK, MessageBoxIcon.Information);
			else
			{
				// HTTP 407 in the message gets an extra hint appended before display.
				if (msg.Contains("(407)"))
					msg += "\n" + LocalizedResources.PropertyPages_Resources.HintHttpErr407;
				MessageBox.Show(pw.ToWin32(), LocalizedResources.PropertyPages_Resources.ErrTestkachel + ":\n" + msg, LocalizedResources.PropertyPages_Resources.TestDerVerbindung, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
		}

		/// <summary>
		/// Gates the terms-of-use verb at construction time.
		/// </summary>
		private bool CanShowNutzungsbedingungen()
		{
			return !string.IsNullOrEmpty(RasterLayer.UsageHintUrl);
		}

		private void OnShowNutzungsbedingungen(object sender, EventArgs e)
		{
			IWin32Window pw = Form.ActiveForm;

			// Checked again because the URL may have been cleared after the verb was added.
			if (string.IsNullOrEmpty(RasterLayer.UsageHintUrl))
				MessageBox.Show(pw, LocalizedResources.PropertyPages_Resources.ErrKeineNutzungsbdg);
			else
				Process.Start(RasterLayer.UsageHintUrl);
		}

		private bool CanShowWebsite()
		{
			return !string.IsNullOrEmpty(RasterLayer.ProviderWebsiteUrl);
		}

		private void OnShowWebsite(object sender, EventArgs e)
		{
			IWin32Window pw = Form.ActiveForm;
			if (string.IsNullOrEmpty(RasterLayer.ProviderWebsiteUrl))
				MessageBox.Show(pw, LocalizedResources.PropertyPages_Resources.ErrKeineWebsite);
			else
				Process.Start(RasterLayer.ProviderWebsiteUrl);
		}


		/// <summary>
		/// Target map used while the layer is being inserted and has no GeographicArea parent yet.
		/// </summary>
		public GeographicArea InsertingIntoMap { get; set; }

		private SpatialReference GetOutputProjectionSettings()
		{
			// Prefers the layer's actual parent area and falls back to InsertingIntoMap; returns
			// null when neither is set.
			var ga = RasterLayer.Parent as GeographicArea ?? InsertingIntoMap;
			return ga?.ProjectionSettings;
		}

		/// <summary>
		/// Async void as an event handler; after the import, PropertyChanged for PredefinedService
		/// lets the grid reload its service list.
		/// </summary>
		private async void OnAddLayersFromWmtsDef(object sender, EventArgs e)
		{

			var pw = Form.ActiveForm;

			var cmd = new CommandAppendWMTSLayers();
			await cmd.ExecuteAsync(pw, false);

			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(nameof(PredefinedService)));
			}
		}
		private async void OnAddLayersFromWmsDef(object sender, EventArgs e)
		{
			var pw = Form.ActiveForm;

			// Snapshot of the known services before import, compared afterwards to find what the
			// command added.
			var currentServices = new PredefinedWmtsServicesConverter().GetStandardValues().Cast<PredefinedWmtsService>().ToArray();
			var cmd = new CommandAppendWMSLayers() { OutputProjectionHint = this.GetOutputProjectionSettings() };
			// The handler object owns the progress window for this one import.
			var pch = new _OnAddLayersFromWmsDefProgressChangedHandler(pw);

			cmd.ProgressChanged += pch.HandleProgressChanged;
			try
			{
				await cmd.ExecuteAsync(pw, false);
			}
			finally
			{
				// Unsubscribing in finally releases the handler even if the command throws.
				cmd.ProgressChanged -= pch.HandleProgressChanged;
			}

			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(nameof(PredefinedService)));
			}

			// Except uses default equality and keeps newServices' order: before {A, B}, after {A,
			// B, C, D} yields {C, D}, so C gets selected.
			var newServices = new PredefinedWmtsServicesConverter().GetStandardValues().Cast<PredefinedWmtsService>().ToArray();
			var coll = newServices.Except(currentServices).ToArray();
			if (coll.Length > 0)
			{
				// Goes through the property setter, so the layer switches to the newly imported
				// service.
				this.PredefinedService = coll[0];
			}
		}


		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Clears stored credentials when authentication is unticked; the setters raise
		/// HasModificationsChanged. Always returns true.
		/// </summary>
		bool ICommitablePage.Commit()
		{
			if (!AuthenticationRequired)
			{
				UserName = null;
				Password = null;
			}
			return true;
		}

		/// <summary>
		/// This reports a pending change exactly when Commit would clear credentials:
		/// authentication unticked while a user name or a password is still stored.
		/// </summary>
		bool ICommitablePage.HasModifications()
		{
			return !AuthenticationRequired &&
				(!string.IsNullOrEmpty(UserName) ||
				!string.IsNullOrEmpty(Password));
		}

		/// <summary>
		/// Raised from the credential setters so hosts can re-query HasModifications.
		/// </summary>
		public event EventHandler HasModificationsChanged;

		private void RaiseHasModificationsChanged()
		{
			if (HasModificationsChanged != null)
				HasModificationsChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Bridges the WMS command's progress events to a Progress window, created on the first
		/// event and disposed when the command reports completion.
		/// </summary>
		private class _OnAddLayersFromWmsDefProgressChangedHandler
		{
			private IWin32Window m_parentWindow;
			private Progress m_Progress;

			public _OnAddLayersFromWmsDefProgressChangedHandler(IWin32Window parentWindow)
			{
				m_parentWindow = parentWindow;
			}

			public void HandleProgressChanged(object sender, ProgressEventArgs e)
			{
				var cmd = sender as CommandAppendWMSLayers;
				// Events from any sender other than a CommandAppendWMSLayers are ignored.
				if (cmd == null) return;

				if (m_Progress == null)
				{
					// Cancel visibility is set before construction, ahead of the window being
					// created.
					Progress.ShowCancel = true;
					m_Progress = new Progress(m_parentWindow, string.Empty);
				}

				Progress.SetAction(e.Text);
				Progress.SetPercentReady(e.Percent.Value);
				// Uses |= so a cancel already flagged on the event is never cleared.
				e.Cancel |= Progress.CancelRequested;

				if (e.Finished)
				{
					m_Progress?.Dispose();
					// Reset to null so a later event would open a fresh window rather than reuse a
					// disposed one.
					m_Progress = null;
				}
			}
		}
	}
}
