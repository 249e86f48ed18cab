/*
 * Wraps an MGrenzdarstellung for a property grid: each setter writes straight into the wrapped
 * record and fires PropertyChanged only when the value really differs. Condition properties such
 * as AllowChangeHighwayStyle, ShowSolidColorOnly, ShowTwoColors, ShowWidthRaw and ShowInternalID
 * decide which attributed properties the grid offers, and a change to Doppellinie refreshes all
 * properties so the colour set switches. LayoutMetric and Geographie must be set before Width is
 * used, because the width converts between points and map units and is passed through the
 * geography. VisibleInLegends lives only in this wrapper and is not written to the record.
 */
using System;
using System.ComponentModel;
using System.Linq;
using BriveVik.Common.Controls.TypeEditors;
using BriveVik.Common.EventsHandling;
using BriveVik.Common.Graphics.Metric;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.TypeEditors;
using BriveVik.Drawing.Design;
using BriveVik.BrinoVik;
using BriveVik.Maps.Layout.Styles.UI;
using BriveVik.Maps.Providers.MELRANIA.Winforms.UI.TypeEditors;
using BriveVik.Maps.Providers.MELRANIA.UI.TypeEditors;
using BriveVik.Maps.Providers.MELRANIA.UI.TypeConverter;
using BriveVik.Maps.Providers.Properties;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using ColorDropDownEditor = BriveVik.Common.Controls.TypeEditors.ColorDropDownEditor;
using LineWidthEditorPt0AsHaarlinie = BriveVik.Common.Controls.TypeEditors.LineWidthEditorPt0AsHaarlinie;
using BriveVik.Maps.Providers.MELRANIA.PropertyPages.SurrogateMelraniaObjects;

namespace BriveVik.Maps.Providers.MELRANIA.Winforms.PropertyPageEditors.SurrogateMelraniaObjects
{
	[DefaultResourceClass(typeof(SurrogateMelraniaObjects_Resources))]
	class EditableLineOnlyGrenzdarstellung : IEditableGrenzdarstellung
	{
		static EditableLineOnlyGrenzdarstellung()
		{
			LtPropertySpecTypeDescriptionProvider.Register(typeof(EditableLineOnlyGrenzdarstellung));
		}

		public IMetric LayoutMetric { get; set; }

		/// <summary>
		/// Starts true, so the line style can be changed for IDs above 20 until AllowZweitfarbe is
		/// cleared.
		/// </summary>
		private bool m_bAllowZweitfarbe = true;

		public EditableLineOnlyGrenzdarstellung(MGrenzdarstellung gd)
		{
			m_gd = gd;
			// Created here so every setter can call Fire without a null check.
			PropertyChanged = new WeakEvent<PropertyChangedEventHandler>();
		}

		MGrenzdarstellung m_gd;
		MGeographie m_geo;

		public MGrenzdarstellung Grenzdarstellung {
			get {
				return m_gd;
			}
		}

		public bool AllowChangeHighwayStyle {
			get {
				// E.g. a record with ID 21 and AllowZweitfarbe true offers Linienstil; ID 20 or a
				// missing record hides it.
				return m_gd != null && m_gd.ID > Convert.ToUInt32(20) && m_bAllowZweitfarbe;
			}
		}

		public WeakEvent<PropertyChangedEventHandler> PropertyChanged { get; set; }

		[CategoryRes("Darstellung", 1)]
		[LTPropertyRes("Linienstil", Order = 20, Condition = "AllowChangeHighwayStyle")]
		[System.ComponentModel.Editor(typeof(DoppellinieEditor), typeof(LTTypeEditor))]
		[System.ComponentModel.TypeConverter(typeof(DoppellinieTypeConverter))]
		[RefreshPropertiesAttribute(RefreshProperties.All)]
		public byte Doppellinie {
			// For IDs up to 20 the getter reports 0, so the plain single-colour view applies and
			// setting a non-zero value there still stores Highway.
			get { return m_gd.ID > Convert.ToUInt32(20) ? m_gd.Highway : Convert.ToByte(0); }
			set {
				if (Doppellinie != value) {
					m_gd.Highway = value;
					PropertyChanged.Fire(this, new PropertyChangedEventArgs("Doppellinie"));
				}
			}
		}

		public bool ShowSolidColorOnly {
			get {
				// With Doppellinie 0 only Farbe is offered; otherwise LineColor and SecondaryColor
				// are offered instead.
				return Doppellinie == 0;
			}
		}

		public bool ShowTwoColors {
			get {
				return !ShowSolidColorOnly;
			}
		}

		[CategoryRes("Darstellung", 1)]
		[LTPropertyRes("Farbe", Order = 21, Condition = "ShowSolidColorOnly")]
		[System.ComponentModel.Editor(typeof(ColorDropDownEditor), typeof(LTTypeEditor))]
		[System.ComponentModel.TypeConverter(typeof(ColorRGBTypeConverter))]
		public global::BriveVik.Drawing.Color PolygonLineColor {
			// PolygonLineColor and LineColor read and write the same pen colour; they differ only
			// in when they are shown and in the event name.
			get { return m_gd.LineStyle.Color; }
			set {
				if (PolygonLineColor != value) {
					// Changes the colour on the existing pen, unlike Width, which replaces the
					// pen.
					m_gd.LineStyle.Color = value;
					PropertyChanged.Fire(this, new PropertyChangedEventArgs("PolygonLineColor"));
				}
			}
		}

		[CategoryRes("Darstellung", 1)]
		[LTPropertyRes("FarbeDerRandlinien", Condition = "ShowTwoColors", Order = 21)]
		[System.ComponentModel.Editor(typeof(ColorDropDownEditor), typeof(LTTypeEditor))]
		[System.ComponentModel.TypeConverter(typeof(ColorRGBTypeConverter))]
		public global::BriveVik.Drawing.Color LineColor {
			get { return m_gd.LineStyle.Color; }
			set {
				if (LineColor != value) {
					m_gd.LineStyle.Color = value;
					PropertyChanged.Fire(this, new PropertyChangedEventArgs("LineColor"));
				}
			}
		}

		[CategoryRes("Darstellung", 1)]
		[LTPropertyRes("FarbeDerInnenlinie", Condition = "ShowTwoColors", Order = 22)]
		[System.ComponentModel.Editor(typeof(ColorDropDownEditor), typeof(LTTypeEditor))]
		[System.ComponentModel.TypeConverter(typeof(ColorRGBTypeConverter))]
		public global::BriveVik.Drawing.Color SecondaryColor {
			get {
				// The inner colour is kept in FillStyle; a brush that is not a SolidBrush reads as
				// Transparent, and setting always replaces it with a new SolidBrush.
				SolidBrush brush = m_gd.FillStyle as SolidBrush;
				return brush != null ? brush.Color : global::BriveVik.Drawing.Color.Transparent;
			}
			set {
				if (SecondaryColor != value) {
					m_gd.FillStyle = new SolidBrush(value);
					PropertyChanged.Fire(this, new PropertyChangedEventArgs("SecondaryColor"));
				}
			}
		}

		[CategoryRes("Darstellung", 1)]
		[LTPropertyRes("Linienbreite", Order = 23)]
		[System.ComponentModel.TypeConverter(typeof(SizeFloatConverterPt0AsHaarlinie))]
		[System.ComponentModel.Editor(typeof(LineWidthEditorPt0AsHaarlinie), typeof(LTTypeEditor))]
		public float Width {
			// Stored in map units and shown in points; e.g. a width of 0.5 with 2 points per world
			// unit shows as 1.
			get { return m_gd.LineStyle.Width * LayoutMetric.GetPointPerWorld(); }
			set {
				if (Width != value) {
					float breiteInMapUnits = value * LayoutMetric.GetWorldPerPoint();
					// A NaN result means the metric gives no usable conversion, so the edit is
					// refused before anything is stored.
					if (float.IsNaN(breiteInMapUnits)) {
						throw new InvalidOperationException("290486504: Die Breite der Grenzdarstellung kann nicht umgerechnet werden.");
					}
					
					// Needs Geographie to be set, since the width is passed to it for a storable
					// size before it goes into the pen.
					breiteInMapUnits = (float)m_geo.GetStorableDarstellungSize(breiteInMapUnits);

					{ // Pen durch Klonen komplett neu erzeugen und die neue Breite setzen
						var pen = m_gd.LineStyle.CloneTyped();
						pen.Width = breiteInMapUnits;
						m_gd.LineStyle = pen;
					}

					// Runs after the new pen is in place so the record adjusts its sizes against
					// the geography's raster using the new width; the event fires last.
					m_gd.AdjustSizesToRaster(m_geo);
					PropertyChanged.Fire(this, new PropertyChangedEventArgs("Width"));
				}
			}
		}

		private int ShowWidthRaw {
			get {
				// Returns 2 with extended editing and 0 otherwise; ToString treats any value above
				// 0 as on.
				return AssemblyGlobalProperties.AllowExtendedEditing() ? 2 : 0;
			}
		}

		[CategoryRes("Darstellung", 1)]
		[LTProperty("Linienbreite (Kartenkoordinaten)", Order = 23, Condition = "ShowWidthRaw")]
		[System.ComponentModel.TypeConverter(typeof(SizeFloatConverterPt0AsHaarlinie))]
		[System.ComponentModel.Editor(typeof(LineWidthEditorPt0AsHaarlinie), typeof(LTTypeEditor))]
		public float WidthRaw {
			// Read-only, with no metric conversion, so it shows the width exactly as stored in map
			// units.
			get { return m_gd.LineStyle.Width; }
		}


		[CategoryRes("Darstellung", 1)]
		[LTPropertyRes("Strichlierung", Order = 24)]
		[System.ComponentModel.Editor(typeof(DashStyleEditor), typeof(LTTypeEditor))]
		[System.ComponentModel.TypeConverter(typeof(DashStyleTypeConverter))]
		public global::BriveVik.Drawing.Drawing2D.DashStyle DashStyle {
			get { return m_gd.LineStyle.DashStyle; }
			set {
				if (DashStyle != value) {
					m_gd.LineStyle.DashStyle = value;
					PropertyChanged.Fire(this, new PropertyChangedEventArgs("DashStyle"));
				}
			}
		}

		[CategoryRes("BezeichnungSichtbarkeit", 4)]
		[LTPropertyRes("BezeichnungInDerLegende", Order = 1)]
		public string Label {
			get {
				return m_gd.Legendentext;
			}
			set {
				if (Label != value) {
					m_gd.Legendentext = value;
					PropertyChanged.Fire(this, new PropertyChangedEventArgs("Label"));
				}
			}
		}

		public int ShowInternalID {
			get {
				return AssemblyGlobalProperties.AllowExtendedEditing() ? 2 : 0;
			}
		}



		[CategoryRes("BezeichnungSichtbarkeit", 4)]
		[LTProperty("Interner ID", "", Order = 3, Condition = "ShowInternalID")]
		public uint InternalID {
			get {
				return m_gd.ID;
			}
		}

		[CategoryRes("Cat_Sichtbarkeit", 3)]
		[LTPropertyRes("SichtbarInDerKarte", Order = 0)]
		[System.ComponentModel.TypeConverter(typeof(VisibleTypeConverter))]
		public bool Visible {
			// The record keeps an Invisible flag, so both directions invert it.
			get { return !m_gd.Invisible; }
			set {
				if (Visible != value) {
					m_gd.Invisible = !value;
					PropertyChanged.Fire(this, new PropertyChangedEventArgs("Visible"));
				}
			}
		}



		/// <summary>
		/// Starts false and is never read from or written to the wrapped record.
		/// </summary>
		bool m_bVisibleInLegends;
		[CategoryRes("Cat_Sichtbarkeit", 3)]
		[LTPropertyRes("SichtbarInDerLegende", Order = 1)]
		[System.ComponentModel.TypeConverter(typeof(BoolDefaultTypeConverter))]
		public bool VisibleInLegends {
			get { return m_bVisibleInLegends; }
			set {
				if (VisibleInLegends != value) {
					m_bVisibleInLegends = value;
					PropertyChanged.Fire(this, new PropertyChangedEventArgs("Visible"));
				}
			}
		}

		[CategoryRes("Cat_Sichtbarkeit", 3)]
		[LTPropertyRes("Scale", Order = 2)]
		[System.ComponentModel.TypeConverter(typeof(ScaleDependentStyleConverter))]
		[System.ComponentModel.Editor(typeof(MaßstabsbereichTypeEditor), typeof(LTTypeEditor))]
		public DefaultScaleDependentStyle ScaleDependentStyle {
			get {
				// Converted scale denominators are cut to Int32; an unbounded Double.MaxValue
				// maximum becomes Int32.MaxValue.
				double min = VisibilityConversion.MelraniaVisibilityToMassstabszahl(m_gd.VisibleFrom);
				Int32 iMin = (Int32)min;

				double max = VisibilityConversion.MelraniaVisibilityToMassstabszahl(m_gd.VisibleTo);
				Int32 iMax = (max == Double.MaxValue) ? Int32.MaxValue : (Int32)max;

				return new DefaultScaleDependentStyle() {
					ScaleDenominatorMin = iMin,
					ScaleDenominatorMax = iMax
				};
			}
			set {
				// A null value changes nothing and fires no event.
				if (value == null) {
					return;
				}
				Double min = value.ScaleDenominatorMin;
				var b = VisibilityConversion.MassstabszahlToMelraniaVisibility(min, true);
				bool bChanged = (m_gd.VisibleFrom != b);
				m_gd.VisibleFrom = b;


				// Maps Int32.MaxValue back to Double.MaxValue, so an open upper bound set in the
				// grid round-trips with the getter.
				Double max = ((value.ScaleDenominatorMax == Int32.MaxValue) ? Double.MaxValue : value.ScaleDenominatorMax);
				b = VisibilityConversion.MassstabszahlToMelraniaVisibility(max, true);
				bChanged |= (m_gd.VisibleTo != b);
				m_gd.VisibleTo = b;

				// Both bounds are always written, but at most one event fires, and only if either
				// bound changed.
				if (bChanged) {
					PropertyChanged.Fire(this, new PropertyChangedEventArgs("ScaleDependentStyle"));
				}
			}
		}


		public MGeographie Geographie {
			get {
				return m_geo;
			}
			set {
				m_geo = value;
			}
		}

		public bool AllowZweitfarbe {
			get {
				return m_bAllowZweitfarbe;
			}
			set {
				m_bAllowZweitfarbe = value;
			}
		}

		/// <summary>
		/// Gibt einen <see cref="string" /> zurück, der dieses Objekt darstellt.
		/// </summary>
		/// <returns>
		/// Ein <see cref="string" />, der dieses Objekt darstellt.
		/// </returns>
		public override string ToString()
		{
			// With extended editing the ID is appended; e.g. legend text A and ID 25 give "A
			// \t(Id:25)".
			if (ShowInternalID > 0) {
				return $"{m_gd.Legendentext} \t(Id:{m_gd.ID})"; 
			}
			return m_gd.Legendentext;
		}
	}
}
