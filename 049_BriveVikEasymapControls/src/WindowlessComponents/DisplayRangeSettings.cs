using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Serialization;
using BriveVik.Common.Xml;
using BriveVik.Drawing.Design;
using BriveVik.Maps.Layout.Styles.UI;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Undo;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using System;
using System.ComponentModel;
using System.Xml;

namespace BriveVik.Easymap.Controls.WindowlessComponents
{
	/// <summary>
	/// Zur Ablösung von LTGeographicLayer_DisplayRangeSettings. Es geht hier nur noch
	/// um ein ein- und ausschalten. Eine skalierungsabhängige Darstellung
	/// des Musters, der Linien, der Farben bzw. der Zeichengröße (OGC) wird
	/// inzwischen über die LTCustomChildManager verwaltet (neues LTGeographicLayer).
	/// Das Einblenden in Abhängigkeit einer Maßstabsdenominatorvon - bis-Angabe
	/// bleibt jedoch problematisch. Das richtet sich hier danach, welche
	/// Datenquelle verwendet wird bzw. welche sonstigen Einstellungen verwendet
	/// werden. LTGeographicLayer geht bisher von den Einstellungen des
	/// agm-Dienstes aus. Der ogc-Dtaentreiber besitzt solche Eigenschaften bisher
	/// noch nicht. Ggf. kann man DisplayRange aber auch für die skalierungsabhängige
	/// Skalierung der Zellengröße bei Flächendarstellung einsetzen.
	/// </summary>
	[SerializationUndo]
	public class DisplayRangeSettings : global::BriveVik.WindowlessComponents.Special.Special.Skalierung.DefaultScaleVisibilityController
	{
		public DisplayRangeSettings()
		{
			Enabled = true;

			ScaleDenominatorMin = 0;
			ScaleDenominatorMax = int.MaxValue;
		}

		/// <summary>
		/// Prüft, ob sich ein bestimmter Maßstab im Merkmalsbereich befindet
		/// </summary>
		public bool IsInRange(DisplayRange range, float mapScale)
		{
			// Both bounds are exclusive: with RangeFrom 0 and RangeTo 5000000, scales 0 and
			// 5000000 are outside, and 4999999 is inside.
			return mapScale > range.RangeFrom && mapScale < range.RangeTo;
		}

		/// <summary>
		/// Findet den aktuellen Merkmalbereich für die mapScale
		/// </summary>
		public DisplayRange GetDisplayRange(float mapScale)
		{
			// A zero scale means no known scale and never yields a range.
			if (mapScale == 0)
				return null;
			if (IsInRange(mapScale))
				return new DisplayRange(){ RangeFrom = ScaleDenominatorMin, RangeTo = ScaleDenominatorMax};
			return null;
		}
		/// <summary>
		/// Findet den aktuellen Merkmalbereich für den geographischen Bereich
		/// </summary>
		public DisplayRange GetDisplayRange(GeographicArea container)
		{
			// The scale is narrowed from double to float, so very large denominators lose
			// precision before the range check.
			double mapScale = global::BriveVik.WindowlessComponents.Special.Special.Skalierung.DefaultScaleVisibilityController.GetCurrentScale(container);
			return GetDisplayRange((float)mapScale);
		}

		public override void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);

			//	Backward compatibility
			//
			SerializableList<DisplayRange> displayRanges = new SerializableList<DisplayRange>();
			// Older projects stored a list of DisplayRange items; the handler must be registered
			// before ReadElements, or those elements reach no handler.
			helper.AddCustomHandler("Items", displayRanges.ReadXml);

			helper.ReadElements(base.ReadXml);

			// Only the first stored range is kept, and it replaces the bounds read by the base
			// class; any further ranges are dropped.
			if (displayRanges.Count > 0)
			{
				DisplayRange range = displayRanges[0];
				ScaleDenominatorMin = range.RangeFrom;
				ScaleDenominatorMax = range.RangeTo;
			}
		}

		public override void WriteXml(System.Xml.XmlWriter writer)
		{
			// Only the base class state is written, so the old Items list is never written back
			// and older files are converted on their next save.
			LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
			helper.WriteBaseClass(base.WriteXml);
		}

		public override void Dispose()
		{
		}

		
	}

	[DefaultResourceClass(typeof(PropertyPages.PropertyPages_Resources))]
	public class DisplayRangeSettingsSurrogate
	{
		static DisplayRangeSettingsSurrogate()
		{
			LtPropertySpecTypeDescriptionProvider.Register(typeof(DisplayRangeSettingsSurrogate));
		}

		public DisplayRangeSettingsSurrogate(WindowlessComponent wc)
		{
			// The component is required; a component without a DisplayRangeSettings controller
			// still gives a surrogate whose DisplayRangeSettings is null.
			if (wc == null)
				throw new ArgumentNullException();

			DisplayRangeSettings = wc.CustomVisibilityController as DisplayRangeSettings;
			ShowScaleDependentStyle = CalcShowMassstabVonBis(this, wc);
		}

		/// <summary>
		/// A surrogate made from the settings directly always shows the scale range.
		/// </summary>
		public DisplayRangeSettingsSurrogate(DisplayRangeSettings drs)
		{
			DisplayRangeSettings = drs;
			ShowScaleDependentStyle = true;
		}

		public DisplayRangeSettings DisplayRangeSettings{ get; set;}
		public bool MassstabsintervalleVerwenden 
		{
			get
			{
				// With no settings, scale intervals read as off and setting them does nothing.
				return DisplayRangeSettings != null && DisplayRangeSettings.Enabled;
			}
			set
			{
				if (DisplayRangeSettings != null)
					DisplayRangeSettings.Enabled = value;
			}
		}

		private enum GetMassstabszahlModes { From, To };

		/// <summary>
		/// A geographic layer whose logical layer has its own scale-dependent styles hides the
		/// scale range here. Other components show it only if they have DisplayRangeSettings.
		/// </summary>
		private static bool CalcShowMassstabVonBis(DisplayRangeSettingsSurrogate surrogate, WindowlessComponent wc)
		{
			GeographicLayer layer = wc as GeographicLayer;
			if (layer == null)
				return surrogate.DisplayRangeSettings != null;

			IHasScaleDependentStyles hasScaleDependentStyles = layer.LogicalLayer as IHasScaleDependentStyles;
			if (hasScaleDependentStyles != null && hasScaleDependentStyles.HasScaleDependentStyles())
				return false;

			return true;
		}

		public bool ShowScaleDependentStyle{ get; internal set; }

		[LTPropertyResAttribute("Scale", Order=10, Condition="ShowScaleDependentStyle")]
		[TypeConverter(typeof(ScaleDependentStyleConverter))]
		[Editor(typeof(MaßstabsbereichTypeEditor), typeof(LTTypeEditor))]
		public DefaultScaleDependentStyle ScaleDependentStyle
		{
			// The getter returns a new copy each time, so the editor's changes only take effect
			// through the setter.
			get
			{
				if (DisplayRangeSettings == null)
					return null;

				return new DefaultScaleDependentStyle()
					{
						ScaleDenominatorMin = DisplayRangeSettings.ScaleDenominatorMin,
						ScaleDenominatorMax = DisplayRangeSettings.ScaleDenominatorMax
					};
			}
			set
			{
				if (value == null)
					return;
				if (DisplayRangeSettings == null)
					return;

				DisplayRangeSettings.ScaleDenominatorMin = value.ScaleDenominatorMin;
				DisplayRangeSettings.ScaleDenominatorMax = value.ScaleDenominatorMax;
			}
		}
	}
}
