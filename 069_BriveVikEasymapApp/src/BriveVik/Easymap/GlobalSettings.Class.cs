/*
 * Holds part of the application-wide settings as properties for a property grid, grouped into map,
 * table and size settings. Each property either reads and writes a value under the "Settings"
 * section of Registry.Default, or passes it to a static owner elsewhere: the node defaults, the
 * grid colours, the provider switches, the Access provider, or the element factory. Each property
 * with a setter comes with a ShouldSerializeX and a ResetX method, which System.ComponentModel
 * finds by name to tell a user-set value from a default and to restore it. Table and colour
 * changes raise notifications on this instance and also on Current when this is not the current
 * instance, so listeners attached to Current still hear about edits made through a copy. The Init
 * methods copy stored size and anchor values into the element factory's statics.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;

using BriveVik.Drawing.Design;

using BriveVik.Common;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Registry;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.TypeEditors;
using BriveVik.Data.Providers.AccessDataProvider;
using BriveVik.Drawing.Winforms;
using BriveVik.Drawing.Winforms.Design.Generic;
using BriveVik.Easymap.App;
using BriveVik.Easymap.Controls.GridControl;
using BriveVik.Easymap.Controls.TreeNodeExplorer;
using BriveVik.Easymap.GlobalSettingsClasses;
using BriveVik.WindowlessComponents.Special.Special.Zoomautomatik;

namespace BriveVik.Easymap;

/// <summary>
/// Repraesentiert die globalen Einstellungen der Applikation. Kann ueber das Properties-Objekt "Current" zugegriffen werden.
/// Einstellungen werden automatisch in die Registry gespeichert.
/// </summary>
public partial class GlobalSettings : IDisposable
{
    #region Karteneinstellungen

    #region Zoomautomatik

	///<summary>
	/// Liefert oder legt fest, ob Zoomautomatik, und welchen, benutzt wird.
	/// </summary>
	[TypeConverter(typeof (ScaleCalculationModesUseZoomautomatikConverter))]
	[GlobalSettingsTab(GlobalSettingsTabs.TabKartenobjekte)]
	[CategoryRes("Zoomautomatik", 2)]
	[LTPropertyRes("ZoomautomatikVerwenden", Order = 30)]
	public virtual ScaleCalculationModes ScaleCalculationMode
	{
		// The enum is stored as an int and cast back on read, so any int in the registry comes
		// back as a ScaleCalculationModes value, whether or not it names a member.
		get => (ScaleCalculationModes) Registry.Default.ReadValue("Settings", "ScaleCalculationMode",
		                                                           (int) DefDefScaleCalculationMode);
		// Writes straight to the registry without raising any change notification.
		set => Registry.Default.WriteValue("Settings", "ScaleCalculationMode", (int) value);
	}

	/// <summary>
	/// True only when the user has written this value; the grid shows the property as changed and
	/// offers a reset.
	/// </summary>
	protected virtual bool ShouldSerializeScaleCalculationMode()
		=> Registry.Default.IsValueUserSet("Settings", "ScaleCalculationMode");

	/// <summary>
	/// Removes the user value so the next read falls back to DefDefScaleCalculationMode.
	/// </summary>
	protected virtual void ResetScaleCalculationMode()
		=> Registry.Default.ResetValue("Settings", "ScaleCalculationMode");

	///<summary>
	/// Legt fest ob Inhalte für das Objekt ein- und ausgeschaltet werden dürfen wenn Zoomautomatik aktiviert ist.
	/// </summary>
	[TypeConverter(typeof (BoolDefaultTypeConverter))]
	[GlobalSettingsTab(GlobalSettingsTabs.TabKartenobjekte)]
	[CategoryRes("Zoomautomatik", 2)]
	[LTPropertyRes("MassstabsabhaengigeSichtbarkeiten", Order = 31)]
	public virtual bool EnableZoomDependentVisibilities
	{
		// Read on every access; nothing is cached in this class.
		get => Registry.Default.ReadValue("Settings", "EnableZoomDependentVisibilities",
		                                  DefDefEnableZoomDependentVisibilities);
		set => Registry.Default.WriteValue("Settings", "EnableZoomDependentVisibilities", value);
	}

	/// <summary>
	/// Mirrors the registry key used by the getter and setter; all three must use the same name.
	/// </summary>
	protected virtual bool ShouldSerializeEnableZoomDependentVisibilities()
		=> Registry.Default.IsValueUserSet("Settings", "EnableZoomDependentVisibilities");

	/// <summary>
	/// After the reset the getter returns DefDefEnableZoomDependentVisibilities again.
	/// </summary>
	protected virtual void ResetEnableZoomDependentVisibilities()
		=> Registry.Default.ResetValue("Settings", "EnableZoomDependentVisibilities");

	#endregion

	#region Skalierungsverhalten

	///<summary>
	/// Definiert das Skalierungsverhalten für das Objekt bei aktiviertem Zoomautomatik.
	///</summary>
	[TypeConverter(typeof (WindowlessComponents.Special.Special.Skalierung.Internal.SignatureScaleAdaptionWeightConverter))]
	[Editor(typeof(UIOnLTTypeEditor<WindowlessComponents.Special.Special.Skalierung.Internal.SignatureScaleAdaptionWeightEditor>),typeof(UITypeEditor))]
    [Editor(typeof(WindowlessComponents.Special.Special.Skalierung.Internal.SignatureScaleAdaptionWeightEditor), typeof (LTTypeEditor))]
	[GlobalSettingsTab(GlobalSettingsTabs.TabKartenobjekte)]
    [CategoryRes("Zoomautomatik", 2)]
    [LTPropertyRes("Skalierungsverhalten", Order = 32)]
	public virtual float SignatureScaleAdaptionWeight
	{
		// Stored as a float under its own key, with DefDefSignatureScaleAdaptionWeight as the
		// fallback.
		get => Registry.Default.ReadValue("Settings", "SignatureScaleAdaptionWeight",
		                                  DefDefSignatureScaleAdaptionWeight);
		set => Registry.Default.WriteValue("Settings", "SignatureScaleAdaptionWeight", value);
	}

	/// <summary>
	/// Same key as the getter and setter, so the reset and the changed state stay in step with the
	/// stored value.
	/// </summary>
	protected virtual bool ShouldSerializeSignatureScaleAdaptionWeight()
		=> Registry.Default.IsValueUserSet("Settings", "SignatureScaleAdaptionWeight");

	/// <summary>
	/// Afterwards reads return DefDefSignatureScaleAdaptionWeight again.
	/// </summary>
	protected virtual void ResetSignatureScaleAdaptionWeight()
		=> Registry.Default.ResetValue("Settings", "SignatureScaleAdaptionWeight");

	#endregion

	#region SichtbarkeitUmschalten

	///<summary>
	/// Definiert, ob für das Objekt beim Umschalten der Sichtbarkeit die Inhalte über die dazugehörigen Karten ein- oder ausgeblendet werden.
	///</summary>
	[GlobalSettingsTab(GlobalSettingsTabs.TabKartenobjekte)]
    [CategoryRes("Inhalt", 1)]
    [LTPropertyRes("SichtbarkeitUmschalten", Order = 34)]
    [TypeConverter(typeof(ContentWindowVisiblityTriStateTypeConverter))]
	public virtual bool ContentWindowVisiblityTriState
	{
		// Not stored by this class: the value lives in a static default on WindowlessComponentNode
		// and is shared by every GlobalSettings instance.
		get =>  WindowlessComponentNode.DefaultContentWindowVisiblityTriState;
        set
        {
            // The static default is updated first so that handlers run by FireSettingsChanged
            // already see the new value.
            WindowlessComponentNode.DefaultContentWindowVisiblityTriState = value;
            FireSettingsChanged();
        }
    }
    /// <summary>
    /// Delegates the changed-state check to the node's own SouldSerialize method, so the grid
    /// follows whatever rule the node keeps.
    /// </summary>
    protected virtual bool ShouldSerializeContentWindowVisiblityTriState()
	=>  WindowlessComponentNode.SouldSerializeDefaultContentWindowVisiblityTriState();

    /// <summary>
    /// Unlike the registry-backed resets above, this one fires a settings-changed notification, as
    /// the setter does.
    /// </summary>
    protected virtual void ResetContentWindowVisiblityTriState()
    {
        WindowlessComponentNode.ResetDefaultContentWindowVisiblityTriState();
        FireSettingsChanged();
    }

	#endregion

	#endregion Karteneinstellungen

	#region Tabelleneinstellungen

	#region Event-Definition

	/// <summary>
	/// Static, so one subscription hears changes from every instance; the sender passed is the
	/// instance that raised it.
	/// </summary>
	public static event EventHandler? TableSettingsChanged;

	/// <summary>
	/// Raises TableSettingsChanged with empty arguments, and does nothing when there are no
	/// subscribers.
	/// </summary>
	private void RaiseTableSettingsChanged()
	{
		if (TableSettingsChanged != null)
		{
			TableSettingsChanged.Invoke(this, EventArgs.Empty);
		}
	}

	#endregion Event-Definition

	#region TableFont

	///<summary>
	/// Liefert oder legt die Schriftart fest, die in den Tabellenansichten verwendet wird.
	///</summary>
	[GlobalSettingsTab(GlobalSettingsTabs.TabTabellen)]
	[CategoryRes("CAT_Tabellenansicht", 5)]
	[LTPropertyRes("Schriftart", "", Order = 100)]
	[Editor(typeof (UIOnLTTypeEditor<FontEditor>), typeof (UITypeEditor))]
	[Editor(typeof (FontEditor), typeof (LTTypeEditor))]
	[TypeConverter(typeof (FontTypeConverter))]
	public BriveVik.Drawing.Font TableFont
	{
		// Builds the font anew from the stored text on every read, so each caller gets its own
		// Font object.
		get
		{
			// A fresh converter per call; the invariant-string methods keep the stored text
			// independent of the current culture.
			var ltFontConverter = new BriveVik.Drawing.FontConverter();
			// Falls back to "Segoe UI, 8.25pt" when no value has been stored.
			var value =
				Registry.Default.ReadValue("Settings", "TableFont", "Segoe UI, 8.25pt");
			return (BriveVik.Drawing.Font) ltFontConverter.ConvertFromInvariantString(value);
		}
		// The font is turned into invariant text before it is stored, matching the parse in the
		// getter.
		set
		{
			var ltFontConverter = new BriveVik.Drawing.FontConverter();
			Registry.Default.WriteValue("Settings", "TableFont", ltFontConverter.ConvertToInvariantString(value));

			// Raised after the write so handlers that read TableFont get the new font. Only this
			// instance raises it here, not Current.
			RaiseTableSettingsChanged();
		}
	}

	/// <summary>
	/// True once the TableFont key has been written by the user.
	/// </summary>
	private bool ShouldSerializeTableFont()
		=> Registry.Default.IsValueUserSet("Settings", "TableFont");

	/// <summary>
	/// Removes the stored text so the getter returns the built-in font text again.
	/// </summary>
	private void ResetTableFont()
	{
		Registry.Default.ResetValue("Settings", "TableFont");

		// The event is static, so raising it through Current as well calls the same subscribers a
		// second time, with Current as the sender.
		RaiseTableSettingsChanged();
		if (!IsCurrentInstance)
		{
			Current.RaiseTableSettingsChanged();
		}
	}

	#endregion TableFont

	#region MarkedTrueColor

	///<summary>
	/// Liefert oder legt die Farbe fest, die als Hintergrund in den Tabellenansichten verwendet wird, wenn ein Datensatz
	/// markiert ist und die Markierung als explizit repräsentiert wird.
	///</summary>
	[GlobalSettingsTab(GlobalSettingsTabs.TabTabellen)]
	[CategoryRes("CAT_Tabellenansicht", 5)]
	[LTPropertyRes("ExplizitMarkiert", Order = 80)]
	[Editor(typeof (UIOnLTTypeEditor<ColorDropDownNoTransparencyEditor>),
		typeof (UITypeEditor))]
	[Editor(typeof (ColorDropDownNoTransparencyEditor),
		typeof (LTTypeEditor))]
	[TypeConverter(typeof (ColorRGBTypeConverter))]
	public Drawing.Color MarkedTrueColor
	{
		// The colour lives in a setting object on GridControl; it is read in the GDI colour type
		// and converted to the library's Color.
		get => GridControl.DefaultSelectedTrueColor.Value.Value.FromGDI();
		set
		{
			// Assigning the value alone does not persist it; the following Save writes it to
			// storage.
			GridControl.DefaultSelectedTrueColor.Value.Value = value.ToGDI();
			GridControl.DefaultSelectedTrueColor.Value.Save();

			// Notifies through this instance and, when this is a copy, also through Current, so
			// listeners attached to either see the change.
			RaiseVisualStyleChanged();
			if (!IsCurrentInstance)
			{
				Current.RaiseVisualStyleChanged();
			}
		}
	}

	/// <summary>
	/// Reports the setting object's own user-set flag rather than checking a registry key here.
	/// </summary>
	private bool ShouldSerializeMarkedTrueColor()
		=> GridControl.DefaultSelectedTrueColor.Value.IsValueUserSet;

	/// <summary>
	/// The setting object restores its default itself; the notifications then let the grid views
	/// pick up the old colour.
	/// </summary>
	private void ResetMarkedTrueColor()
	{
		GridControl.DefaultSelectedTrueColor.Value.Reset();

		RaiseVisualStyleChanged();
		if (!IsCurrentInstance)
		{
			Current.RaiseVisualStyleChanged();
		}
	}

	#endregion MarkedTrueColor

	#region MarkedTriColor

	///<summary>
	/// Liefert oder legt die Farbe fest, die als Hintergrund in den Tabellenansichten verwendet wird, wenn ein Datensatz
	/// markiert ist und die Markierung als implizit repräsentiert wird.
	///</summary>
	[GlobalSettingsTab(GlobalSettingsTabs.TabTabellen)]
	[CategoryRes("CAT_Tabellenansicht", 5)]
	[LTPropertyRes("ImplizitMarkiert", Order = 70)]
	[Editor(typeof (UIOnLTTypeEditor<ColorDropDownNoTransparencyEditor>),
		typeof (UITypeEditor))]
	[Editor(typeof (ColorDropDownNoTransparencyEditor),
		typeof (LTTypeEditor))]
	[TypeConverter(typeof (ColorRGBTypeConverter))]
	public Drawing.Color MarkedTriColor
	{
		// Same pattern as MarkedTrueColor, but backed by the separate DefaultSelectedTriColor
		// setting.
		get => GridControl.DefaultSelectedTriColor.Value.Value.FromGDI();
		set
		{
			// Converted to GDI before storing, since the grid setting holds GDI colours.
			GridControl.DefaultSelectedTriColor.Value.Value = value.ToGDI();
			GridControl.DefaultSelectedTriColor.Value.Save();

			// Raised after Save so handlers read the stored colour.
			RaiseVisualStyleChanged();
			if (!IsCurrentInstance)
			{
				Current.RaiseVisualStyleChanged();
			}
		}
	}

	/// <summary>
	/// Changed state comes from the grid setting, not from Registry.Default.
	/// </summary>
	private bool ShouldSerializeMarkedTriColor()
		=> GridControl.DefaultSelectedTriColor.Value.IsValueUserSet;

	/// <summary>
	/// Restores the grid setting's default, then notifies this instance and Current.
	/// </summary>
	private void ResetMarkedTriColor()
	{
		GridControl.DefaultSelectedTriColor.Value.Reset();

		RaiseVisualStyleChanged();
		if (!IsCurrentInstance)
		{
			Current.RaiseVisualStyleChanged();
		}
	}

	#endregion MarkedTriColor

	#region HighlightColor

	///<summary>
	/// Liefert oder legt die Farbe fest, die als Hintergrund in den Tabellenansichten zum aktuellen Datensatz verwendet wird.
	///</summary>
	[GlobalSettingsTab(GlobalSettingsTabs.TabTabellen)]
	[CategoryRes("CAT_Tabellenansicht", 5)]
	[LTPropertyRes("TableHighlight", Order = 60)]
	[Editor(typeof (UIOnLTTypeEditor<ColorDropDownNoTransparencyEditor>),
		typeof (UITypeEditor))]
	[Editor(typeof (ColorDropDownNoTransparencyEditor),
		typeof (LTTypeEditor))]
	[TypeConverter(typeof (ColorRGBTypeConverter))]
	public Drawing.Color HighlightColor
	{
		// Backed by GridControl.DefaultHighlightColor, converted from GDI on each read.
		get => GridControl.DefaultHighlightColor.Value.Value.FromGDI();
		set
		{
			// Store, then Save, then notify; handlers then see the persisted value.
			GridControl.DefaultHighlightColor.Value.Value = value.ToGDI();
			GridControl.DefaultHighlightColor.Value.Save();

			RaiseVisualStyleChanged();
			if (!IsCurrentInstance)
			{
				Current.RaiseVisualStyleChanged();
			}
		}
	}

	/// <summary>
	/// Delegates to the setting's user-set flag.
	/// </summary>
	private bool ShouldSerializeHighlightColor()
		=> GridControl.DefaultHighlightColor.Value.IsValueUserSet;

	/// <summary>
	/// Resets the highlight colour setting and raises the visual style notifications, as the setter
	/// does.
	/// </summary>
	private void ResetHighlightColor()
	{
		GridControl.DefaultHighlightColor.Value.Reset();

		RaiseVisualStyleChanged();
		if (!IsCurrentInstance)
		{
			Current.RaiseVisualStyleChanged();
		}
	}

	#endregion HighlightColor

	#region FormatSetting

	///<summary>
	/// Liefert oder legt das Zahlenformat zum Import von Daten in Flächenmerkmale fest.
	///</summary>
	[GlobalSettingsTab(GlobalSettingsTabs.TabTabellen)]
	[CategoryRes("CAT_TabellenDatenimport", 4)]
	[LTPropertyRes("Zahlenformat", "", Order = 20)]
	[Editor(typeof (UIOnLTTypeEditor<Data.Common.TypeEditors.FormatSettingTypeEditor>), typeof (UITypeEditor))]
	[Editor(typeof (Data.Common.TypeEditors.FormatSettingTypeEditor), typeof (LTTypeEditor))]
	[TypeConverter(typeof (Data.FormatSettings.TypeConverter.FormatSettingsDetailReadOnlyConverter))]
	public App.DataManager.FormatSettings.EMZahlFormatSetting FormatSetting
	{
		// Returns a new EMZahlFormatSetting on every read; any state it carries comes from its own
		// construction, not from a field here.
		get => new();
		set
		{
			// A null assignment is ignored, leaving the stored format as it was.
			if (value == null)
			{
				return;
			}

			// The value stores itself; this class keeps no copy.
			value.SerializeToRegistry();
		}
	}

	/// <summary>
	/// Builds a fresh instance through the getter and reports it as changed when it is not default.
	/// </summary>
	private bool ShouldSerializeFormatSetting() => !FormatSetting.IsDefault;

	/// <summary>
	/// Resets through a fresh instance from the getter, calling its ResetDefaugarlaRio method.
	/// </summary>
	private void ResetFormatSetting() => FormatSetting.ResetDefaugarlaRio();

	#endregion FormatSetting

	#region Geocoder

	#region GeocoderCache

	///<summary>
	/// Dummy Value um die Datenbank mit GeocoderCache aufzurufen.
	///</summary>
	[GlobalSettingsTab(GlobalSettingsTabs.TabTabellen)]
	[CategoryRes("CAT_TabellenGeocoder", 3)]
	[LTPropertyRes("GeocoderCache", "", Order = 32)]
	[Editor(typeof (DeleteLocationDbEditor), typeof (UITypeEditor))]
	public string GeocoderCache => GlobalSettings_Resources.DeleteGeocoderCache;

	/// <summary>
	/// Always false, so this read-only text entry never shows as changed and no reset is looked
	/// for.
	/// </summary>
	private bool ShouldSerializeGeocoderCache() => false;

	#endregion GeocoderCache

	// reset leere Ergebnisse in Geocoder-Datenbank
	[GlobalSettingsTab(GlobalSettingsTabs.TabTabellen)]
	[CategoryRes("CAT_TabellenGeocoder", 3)]
	[LTPropertyRes("GeocoderResetEmptyResults", "", Order = 33)]
	[Editor(typeof (LocationDbResetEmptyResultsEditor), typeof (UITypeEditor))]
	[ExtendedProperty()]
	public string GeocoderResetEmptyResults => GlobalSettings_Resources.DeleteGeocoderCache;

	/// <summary>
	/// Always false, like GeocoderCache: the entry only carries a fixed resource text for its
	/// editor.
	/// </summary>
	private bool ShouldSerializeGeocoderResetEmptyResults() => false;

	#region GeocoderProvider

	///<summary>
	/// Liefert oder legt den GeocoderProvervice fest.
	///</summary>
	[GlobalSettingsTab(GlobalSettingsTabs.TabTabellen)]
	[CategoryRes("CAT_TabellenGeocoder", 3)]
	[LTPropertyRes("GeocoderProvider", "", Order = 31)]
	[TypeConverter(typeof (GeocoderProviderConverter))]
	public string GeocoderProvider
	{
		// NotAvailable is a display value, never a real provider, so the getter shows the switch's
		// default in its place.
		get
		{
			if (GeocoderProviderSwitch.Value == GlobalSettings_Resources.NotAvailable)
			{
				return GeocoderProviderSwitch.DefaultValue;
			}

			return GeocoderProviderSwitch.Value;
		}
		set
		{
			// A NotAvailable assignment trips a trace assertion and is replaced by the default
			// before it is stored.
			if (value == GlobalSettings_Resources.NotAvailable)
			{
				Common.Logging.TraceHelper.Assert(false, "GeocoderProvider wird auf einen formatierten Wert gesetzt!", false);
				value = GeocoderProviderSwitch.DefaultValue;
			}

			// Assign, then Save; without Save the choice would not be persisted.
			GeocoderProviderSwitch.Value = value;
			GeocoderProviderSwitch.Save();
		}
	}

	/// <summary>
	/// True once the user has chosen a provider on the switch.
	/// </summary>
	private bool ShouldSerializeGeocoderProvider() => GeocoderProviderSwitch.IsValueUserSet;

	/// <summary>
	/// Returns the switch to its default provider.
	/// </summary>
	private void ResetGeocoderProvider() => GeocoderProviderSwitch.Reset();

	/// <summary>
	/// Resets the switch only when the value returned by the GeocoderProvider getter, after its own
	/// replacement of NotAvailable, still equals NotAvailable.
	/// </summary>
	private void FixGeocoderProvider()
	{
		if (GeocoderProvider != GlobalSettings_Resources.NotAvailable)
		{
			return;
		}

		ResetGeocoderProvider();
	}

	#endregion GeocoderProvider

	#region IsolineProvider

	///<summary>
	/// Liefert oder legt den Isoline-Provider fest.
	///</summary>
	[GlobalSettingsTab(GlobalSettingsTabs.TabTabellen)]
	[CategoryRes("CAT_IsolineGeocoder", 2)]
	[LTPropertyRes("GeocoderProvider", "", Order = 32)]
	[ExtendedProperty()]
	[TypeConverter(typeof (IsolineProviderConverter))]
	public string IsolineProvider
	{
		// Passes the switch value through unchanged; unlike GeocoderProvider there is no
		// NotAvailable check.
		get => IsolineProviderSwitch.Value;
		set
		{
			// Stored on the switch and saved at once.
			IsolineProviderSwitch.Value = value;
			IsolineProviderSwitch.Save();
		}
	}

	/// <summary>
	/// Changed state comes from the switch.
	/// </summary>
	private bool ShouldSerializeIsolineProvider() => IsolineProviderSwitch.IsValueUserSet;

	/// <summary>
	/// Returns the isoline switch to its default.
	/// </summary>
	private void ResetIsolineProvider() => IsolineProviderSwitch.Reset();

	#endregion IsolineProvider

	#region RoutingProvider

	///<summary>
	/// Liefert oder legt den Routing-Provider fest.
	///</summary>
	[GlobalSettingsTab(GlobalSettingsTabs.TabTabellen)]
	[CategoryRes("CAT_RoutingGeocoder", 1)]
	[LTPropertyRes("GeocoderProvider", "", Order = 32)]
	[ExtendedProperty()]
	[TypeConverter(typeof (RoutingProviderConverter))]
	public string RoutingProvider
	{
		// Passes the routing switch value through unchanged.
		get => RoutingProviderSwitch.Value;
		set
		{
			// Assign, then Save, as with the other provider switches.
			RoutingProviderSwitch.Value = value;
			RoutingProviderSwitch.Save();
		}
	}

	/// <summary>
	/// True once the user has set the routing switch.
	/// </summary>
	private bool ShouldSerializeRoutingProvider() => RoutingProviderSwitch.IsValueUserSet;

	/// <summary>
	/// Returns the routing switch to its default.
	/// </summary>
	private void ResetRoutingProvider() => RoutingProviderSwitch.Reset();

	#endregion RoutingProvider

	#endregion Geocoder

	#region StdImportInterface

	///<summary>
	/// Liefert oder legt die Verbindungsmethode zu MS Access (Microsoft.Jet.OLEDB.NET oder Microsoft.ACE.OLEDB.12.0) fest.
	///</summary>
	[GlobalSettingsTab(GlobalSettingsTabs.TabTabellen)]
	[CategoryRes("CAT_TabellenDatenimport", 4)]
	[LTPropertyRes("StdImportInterface", "", Order = 40)]
	[ExtendedProperty()]
	[TypeConverter(typeof(ConnectionTypeTypeConverter))]
	public BriveVik.Data.Providers.AccessDataProvider.AccessDataProvider.ConnectionTypeEnum StdImportInterface
	{
		// The value is a static default on AccessDataProvider, so it is shared and not stored by
		// this class.
		get => AccessDataProvider.DefaultConnectionType;
		set => AccessDataProvider.DefaultConnectionType = value;
	}

	/// <summary>
	/// The changed-state and reset rules belong to AccessDataProvider; this class only forwards
	/// them.
	/// </summary>
	private bool ShouldSerializeStdImportInterface() => AccessDataProvider.ShouldSerializeDefaultConnectionType();

	private void ResetStdImportInterface() => AccessDataProvider.ResetDefaultConnectionType();

	///<summary>
	/// Liefert oder legt fest, ob OleDb den Connection Pool verwendet (<c>true</c>) oder nicht (<c>false</c>).
	///</summary>
	[GlobalSettingsTab(GlobalSettingsTabs.TabTabellen)]
	[CategoryRes("CAT_TabellenDatenimport", 4)]
	[LTPropertyRes("OleDbConnectionPooling", "", Order = 41)]
	[ExtendedProperty()]
	[TypeConverter(typeof(BoolDefaultTypeConverter))]
	public bool UseOleDbConnectionPooling
	{
		// The provider stores the opposite flag, so the value is negated both ways: true here
		// means pooling is not disabled.
		get => !AccessDataProvider.DisableOleDbConnectionPool;
		set => AccessDataProvider.DisableOleDbConnectionPool = !value;
	}

	/// <summary>
	/// Forwards to the disable flag's changed check; since the property is its negation, the
	/// changed state matches.
	/// </summary>
	private bool ShouldSerializeUseOleDbConnectionPooling() => AccessDataProvider.ShouldSerializeDisableOleDbConnectionPool();

	private void ResetUseOleDbConnectionPooling() => AccessDataProvider.ResetDisableOleDbConnectionPool();

	#endregion StdImportInterface

	#endregion Tabelleneinstellungen

	#region Größeneinstellungen

	#region DefaultElementWidth/DefaultElementHeight

	///<summary>
	/// Dient zum Speichern und Laden der Default-Größe neuer Elemente.
	/// Default: 2cm
	///</summary>
	[GlobalSettingsTab(GlobalSettingsTabs.TabVoreinstellungen)]
	[CategoryRes("Cat_Groesse", 20)]
	[LTPropertyRes("DefaultElementWidth", Order = 701)]
	[TypeConverter(typeof (MetricFloatConverter))]
	public Common.Graphics.Metric.MetricFloat DefaultElementWidth
	{
		get
		{
			// Verify runs before the factory's static size is read.
			Verify();
			// The factory keeps the size as a plain number in centimetres; it is wrapped into a
			// MetricFloat in that unit.
			return new Common.Graphics.Metric.MetricFloat(WindowlessComponents.Special.Special.ElementFactory.DefaultInitalMeasurementTgtLocation.Width, Common.Graphics.Metric.MetricUnit.Centimeter);
		}
		set
		{
			var v = value.ToScalar(Common.Graphics.Metric.MetricUnit.Centimeter);
			// The registry holds whole hundredths of a centimetre; the value is rounded to the
			// nearest hundredth, so finer detail is lost after a restart, while this session keeps
			// the exact value.
			Registry.Default.WriteValue("Settings", "DefaultElementWidth", (int) Math.Round(v * 100));
			// The location is copied, changed and written back as a whole, so its setter always
			// receives the full value.
			var r                                    = WindowlessComponents.Special.Special.ElementFactory.DefaultInitalMeasurementTgtLocation;
			r.Width = v;
			WindowlessComponents.Special.Special.ElementFactory.DefaultInitalMeasurementTgtLocation = r;
		}
	}

	/// <summary>
	/// True once a width has been written to the registry.
	/// </summary>
	private bool ShouldSerializeDefaultElementWidth()
	{
		return Registry.Default.IsValueUserSet("Settings", "DefaultElementWidth");
	}

	/// <summary>
	/// Clears the stored width and puts 2 cm back into the factory at once, so the current session
	/// also returns to the default.
	/// </summary>
	private void ResetDefaultElementWidth()
	{
		Registry.Default.ResetValue("Settings", "DefaultElementWidth");
		var r                                    = WindowlessComponents.Special.Special.ElementFactory.DefaultInitalMeasurementTgtLocation;
		r.Width = 2;
		WindowlessComponents.Special.Special.ElementFactory.DefaultInitalMeasurementTgtLocation = r;
	}

	///<summary>
	/// Dient zum Speichern und Laden der Default-Größe neuer Elemente.
	/// Default: 2cm
	///</summary>
	[GlobalSettingsTab(GlobalSettingsTabs.TabVoreinstellungen)]
	[CategoryRes("Cat_Groesse", 20)]
	[LTPropertyRes("DefaultElementHeight", Order = 702)]
	[TypeConverter(typeof (MetricFloatConverter))]
	public Common.Graphics.Metric.MetricFloat DefaultElementHeight
	{
		get
		{
			// Verify runs before the factory's size is read, as for the width.
			Verify();
			return new Common.Graphics.Metric.MetricFloat(WindowlessComponents.Special.Special.ElementFactory.DefaultInitalMeasurementTgtLocation.Height, Common.Graphics.Metric.MetricUnit.Centimeter);
		}
		set
		{
			var v = value.ToScalar(Common.Graphics.Metric.MetricUnit.Centimeter);
			// Stored in whole hundredths of a centimetre like the width: 3.456 cm becomes 345.6,
			// rounds to 346, and reads back as 3.46.
			Registry.Default.WriteValue("Settings", "DefaultElementHeight", (int) Math.Round(v * 100));
			// Copy, change and write back, so the width in the same location is kept.
			var r                                    = WindowlessComponents.Special.Special.ElementFactory.DefaultInitalMeasurementTgtLocation;
			r.Height = v;
			WindowlessComponents.Special.Special.ElementFactory.DefaultInitalMeasurementTgtLocation = r;
		}
	}

	/// <summary>
	/// True once a height has been written to the registry.
	/// </summary>
	private bool ShouldSerializeDefaultElementHeight()
	{
		return Registry.Default.IsValueUserSet("Settings", "DefaultElementHeight");
	}

	/// <summary>
	/// Clears the stored height and sets 2 cm in the factory directly.
	/// </summary>
	private void ResetDefaultElementHeight()
	{
		Registry.Default.ResetValue("Settings", "DefaultElementHeight");
		var r                                    = WindowlessComponents.Special.Special.ElementFactory.DefaultInitalMeasurementTgtLocation;
		r.Height = 2;
		WindowlessComponents.Special.Special.ElementFactory.DefaultInitalMeasurementTgtLocation = r;
	}

	/// <summary>
	/// Loads stored sizes into the factory. A missing key yields -100, which becomes -1.0 and fails
	/// the positive check, so the factory keeps its value; a stored 250 becomes 2.5 cm.
	/// </summary>
	private void InitDefaultElementSize()
	{
		var v = Registry.Default.ReadValue("Settings", "DefaultElementWidth", -100) / 100.0f;
		var r = WindowlessComponents.Special.Special.ElementFactory.DefaultInitalMeasurementTgtLocation;
		if (v > 0)
		{
			r.Width = v;
		}

		// The height uses the same -100 fallback; zero or negative stored values are also skipped.
		v = Registry.Default.ReadValue("Settings", "DefaultElementHeight", -100) / 100.0f;
		if (v > 0)
		{
			r.Height = v;
		}

		// One write-back carries both sides, so changing only one of them still keeps the other.
		WindowlessComponents.Special.Special.ElementFactory.DefaultInitalMeasurementTgtLocation = r;
	}

	#endregion DefaultElementWidth/DefaultElementHeight

	#region DefaultElementAnchor

	///<summary>
	/// Dient zum Speichern und Laden des Definition des Element-Anker.
	/// Default: NW
	///</summary>
	[GlobalSettingsTab(GlobalSettingsTabs.TabVoreinstellungen)]
	[CategoryRes("Cat_Groesse", 20)]
	[LTPropertyRes("DefaultElementAnchor", Order = 703)]
	[
	Editor(typeof(UIOnLTTypeEditor<WindowlessComponents.TypeEditor.AnchorEditor>),typeof(UITypeEditor))]
	[Editor(typeof(WindowlessComponents.TypeEditor.AnchorEditor), typeof(LTTypeEditor))]
	[TypeConverter(typeof(WindowlessComponents.TypeConverter.AnchorConverter))]
	public WindowlessComponents.Anchor DefaultElementAnchor
	{
		get
		{
			// Verify runs before the factory's anchor is read.
			Verify();
			return WindowlessComponents.Special.Special.ElementFactory.DefaultInitalAnchor;
		}
		set
		{
			// Stored as an int, then applied to the factory at once, so new elements use it in
			// this session.
			Registry.Default.WriteValue("Settings", "DefaultElementAnchor", (int)value);
			WindowlessComponents.Special.Special.ElementFactory.DefaultInitalAnchor = value;
		}
	}

	/// <summary>
	/// True once an anchor has been written to the registry.
	/// </summary>
	private bool ShouldSerializeDefaultElementAnchor()
	{
		return Registry.Default.IsValueUserSet("Settings", "DefaultElementAnchor");
	}

	/// <summary>
	/// Clears the stored anchor and sets the factory's own DefaultAnchor, the same fallback
	/// InitDefaultElementAnchor uses.
	/// </summary>
	private void ResetDefaultElementAnchor()
	{
		Registry.Default.ResetValue("Settings", "DefaultElementAnchor");
		WindowlessComponents.Special.Special.ElementFactory.DefaultInitalAnchor = WindowlessComponents.Special.Special.ElementFactory.DefaultAnchor;
	}

	/// <summary>
	/// Loads the stored anchor into the factory; with no stored value, DefaultAnchor is used.
	/// </summary>
	private void InitDefaultElementAnchor()
	{
		var a = (WindowlessComponents.Anchor)Registry.Default.ReadValue("Settings", "DefaultElementAnchor", (int)WindowlessComponents.Special.Special.ElementFactory.DefaultAnchor);
		WindowlessComponents.Special.Special.ElementFactory.DefaultInitalAnchor = a;
	}

	#endregion DefaultElementAnchor

	#endregion Größeneinstellungen
}
