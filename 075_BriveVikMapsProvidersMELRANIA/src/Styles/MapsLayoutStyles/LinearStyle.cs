/*
 * Wraps an MGrenzdarstellung, held as the base Darstellung, as a linear map style and exposes its
 * line colour, width, dash style, double-line value, secondary colour and unit as property-grid
 * properties. Every setter reads the current value through the getter, returns early when nothing
 * changes, and otherwise writes into the Grenzdarstellung between RaisePropertyChanging and
 * RaisePropertyChanged. The unit is translated between Units and MStyleUnits: millimetres split
 * into fatType_mm and fatType_min depending on UseMelraniaCompatibleScaling. WriteXml and ReadXml
 * persist the properties as attributes first and colours and base content as elements after them.
 * Drawing goes through a cached Renderer that builds a BasicLinearStyle from the current pen and
 * unit on each call.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.TypeEditors;
using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;
using BriveVik.Common.Registry;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.TypeEditors;
using BriveVik.Common.Xml;
using BriveVik.Drawing.Design;
using BriveVik.Drawing.Drawing2D;
using BriveVik.BrinoVik;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Layout.Styles.Renderer;
using BriveVik.Maps.Layout.Styles.UI;
using BriveVik.Maps.Layout.Styles.UI.CommonProperties;
using BriveVik.Maps.Providers.MELRANIA.Styles.MapsLayoutStyles.TypeEditors;
using BriveVik.Maps.Providers.MELRANIA.UI.TypeConverter;
using BriveVik.Maps.Providers.MELRANIA.UI.TypeEditors;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Drawing;

using BriveVik.Common.PropertyGrid;
using ColorDropDownEditor = BriveVik.Common.Controls.TypeEditors.ColorDropDownEditor;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Providers.MELRANIA.Styles.MapsLayoutStyles
{
	[DefaultResourceClass(typeof(MapsLayoutStyles_Resources))]
	internal class LinearStyle : BaseStyle, ILinearStyle
	{
		/// <summary>
		/// A static constructor runs once before the first instance is created, so the registration
		/// is in place before any property grid inspects a LinearStyle.
		/// </summary>
		static LinearStyle() { LtPropertySpecTypeDescriptionProvider.Register(typeof(LinearStyle)); }

		/// <summary>
		/// Basisklassenkonstruktor.
		/// </summary>
		internal LinearStyle(MGrenzdarstellung gd)
			: base(gd)
		{
			if (gd == null) throw new ArgumentNullException();
		}

		/// <summary>
		/// Typed view of the base Darstellung; every property below reads and writes through it,
		/// which is why the constructor rejects a null gd.
		/// </summary>
		public MGrenzdarstellung Grenzdarstellung { get { return (MGrenzdarstellung) Darstellung; } }

		/// <summary>
		/// Only the vertical factor affects the line widths here; fakX reaches just the base
		/// implementation.
		/// </summary>
		protected override void InternalScale(float fakX, float fakY)
		{
			base.InternalScale(fakX, fakY);

			// Goes through the Width setter, so the product is snapped by the geography when one
			// is found: Width 0.5 and fakY 2 ask for 1.0.
			Width *= fakY;
			// The deselected pen is rebuilt with the same colour and its width multiplied by fakY.
			Grenzdarstellung.LineStyleDesel = new Pen(Grenzdarstellung.LineStyleDesel.Color,
			                                          Grenzdarstellung.LineStyleDesel.Width *= fakY);
		}

		#region IStyleScaling member Members

		/// <summary>
		/// See <see cref="IStyle.Unit"/> for details.
		/// </summary>
		protected override Units InternalGetUnit()
		{
			// Both millimetre variants map to Units.mm. The compatible-scaling choice is kept only
			// in StyleUnit and is recovered through GetMelraniaStyleUnit.
			switch (Grenzdarstellung.StyleUnit)
			{
				case MStyleUnits.fatType_min:
				case MStyleUnits.fatType_mm:
					return Units.mm;

				case MStyleUnits.fatType_m:
					return Units.m;
				
				case MStyleUnits.fatType_geo:
					return Units.geo;

				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		/// <summary>
		/// See <see cref="IStyle.Unit"/> for details.
		/// </summary>
		protected override void InternalSetUnit(Units unit)
		{
			// Going through GetMelraniaStyleUnit keeps the current compatible-scaling choice: with
			// StyleUnit fatType_min and unit mm the result is fatType_min again, so nothing
			// changes and no events fire.
			MStyleUnits newStyleUnit = GetMelraniaStyleUnit(unit);
			if (Grenzdarstellung.StyleUnit != newStyleUnit)
			{
				RaisePropertyChanging("Unit");
				Grenzdarstellung.StyleUnit = newStyleUnit;
				RaisePropertyChanged("Unit");
			}
		}

		#endregion

		public Pen Pen
		{
			// Read by Renderer.DrawLines each time lines are drawn.
			get { return Grenzdarstellung.LineStyle; }
		}

		public override object Clone()
		{
			// The base constructor wraps a copy of the Grenzdarstellung, so edits through the clone
			// leave this style as it is; the second-colour mode and legend visibility are taken over.
			LinearStyle dest = new LinearStyle(Grenzdarstellung);
			// Copied by hand because the constructor only receives the Grenzdarstellung; _renderer
			// is not copied, so the clone builds its own on first use.
			dest.m_zweitfarbeMode = this.m_zweitfarbeMode;
			dest.m_bVisibleInLegends = this.m_bVisibleInLegends;
			return dest;
		}

		public override void WriteXml(XmlWriter writer)
		{
			// All attributes come before WriteBaseClass and the colour elements, because XmlWriter
			// accepts attributes only before an element's content.
			LTXmlWriterHelper h = new LTXmlWriterHelper(writer);
			h.WriteAttributeString("Label", this.Label);
			// Written as int; ReadXml casts it back to ushort into Grenzdarstellung.ID.
			h.WriteAttributeString("InternalID", (int)this.InternalID);
			h.WriteAttributeString("Visible", this.Visible);
			h.WriteAttributeString("Doppellinie", (int)this.Doppellinie);
			h.WriteAttributeString("Width", this.Width);
			h.WriteAttributeString("VisibleInLegends", VisibleInLegends);
			h.WriteAttributeString("ScaleMin", this.ScaleDependentStyle.ScaleDenominatorMin);
			h.WriteAttributeString("ScaleMax", this.ScaleDependentStyle.ScaleDenominatorMax);
			h.WriteEnumValue<DashStyle>("DashStyle", this.DashStyle);

			h.WriteBaseClass(base.WriteXml);
			h.Write("LineColor", LineColor);
			h.Write("SecondaryColor", SecondaryColor);
		}

		public override void ReadXml(XmlReader reader)
		{
			// Each GetAttribute gets the current value as default, so a missing attribute leaves
			// that property unchanged.
			LTXmlReaderHelper h = new LTXmlReaderHelper(reader);
			this.Label = h.GetAttribute("Label", this.Label);
			// The ID is restored before Doppellinie because the Doppellinie getter reports 0 for
			// IDs up to 20, and the setter compares against that getter.
			this.Grenzdarstellung.ID = (ushort)h.GetAttribute("InternalID", (int) this.InternalID);
			this.Visible = h.GetAttribute("Visible", this.Visible);
			this.VisibleInLegends = h.GetAttribute("VisibleInLegends", this.VisibleInLegends);
			this.Doppellinie = (byte) h.GetAttribute("Doppellinie", this.Doppellinie);
			// Snapped through the geography service like any Width assignment; without a geography
			// the value is stored as read.
			this.Width = h.GetAttribute("Width", this.Width);
			// The colours are child elements, so they are assigned through callbacks when the
			// helper reaches those elements, after all attributes.
			h.ReadDelayed("LineColor", c => this.LineColor = c);
			h.ReadDelayed("SecondaryColor", c => this.SecondaryColor = c);

			// A fresh object replaces the current one, so scale limits missing from the XML take
			// the defaults of DefaultScaleDependentStyle rather than the previous values.
			this.ScaleDependentStyle = new DefaultScaleDependentStyle();
			this.ScaleDependentStyle.ScaleDenominatorMin = h.GetAttribute("ScaleMin", this.ScaleDependentStyle.ScaleDenominatorMin);
			this.ScaleDependentStyle.ScaleDenominatorMax = h.GetAttribute("ScaleMax", this.ScaleDependentStyle.ScaleDenominatorMax);
			this.DashStyle = h.GetEnumValue("DashStyle", this.DashStyle);
			// Base content is read last, matching the order in which WriteXml wrote it.
			h.ReadElements(base.ReadXml);
		}

		public ILinearStyleRenderer CreateRenderer()
		{
			// Created once and cached; it holds this style and reads Pen and Unit at draw time, so
			// later property changes still show.
			if (_renderer == null)
				_renderer = new Renderer(this);

			return _renderer;
		}

		/// <summary>
		/// Shows the bool as resource yes/no texts; MelraniaOriginalPositionPointerStyle uses it as
		/// well.
		/// </summary>
		public class UseMelraniaCompatibleScalingBoolDefaultTypeConverter : BoolTypeConverter
		{
			public UseMelraniaCompatibleScalingBoolDefaultTypeConverter()
				: base(MapsLayoutStyles_Resources.UseMelraniaCompatibleScaling_Yes,
					   MapsLayoutStyles_Resources.UseMelraniaCompatibleScaling_No)
			{ }
		}

		/// <summary>
		/// Chooses how SecondaryColor is offered: NotUsed hides it, Fill shows it as fill colour,
		/// and SecondaryLineColor shows it as inner line colour only while Doppellinie is non-zero.
		/// </summary>
		public enum ZweitfarbeModes
			{
				NotUsed,
				Fill, 
				SecondaryLineColor
			}
		/// <summary>
		/// Starts as NotUsed; it is not written to XML and carries over only through Clone.
		/// </summary>
		private LinearStyle.ZweitfarbeModes m_zweitfarbeMode;
		private bool m_bVisibleInLegends = false;
		private Renderer _renderer;

		public LinearStyle.ZweitfarbeModes ZweitfarbeMode
		{
			get { return m_zweitfarbeMode; }
			set { m_zweitfarbeMode = value; }
		}

		/// <summary>
		/// Condition for offering Doppellinie: ID 21 with mode SecondaryLineColor gives true, ID 20
		/// or mode Fill gives false.
		/// </summary>
		public bool AllowChangeHighwayStyle
		{
			get
			{ return ((this.Grenzdarstellung != null) && (this.Grenzdarstellung.ID > 20) && (ZweitfarbeMode == ZweitfarbeModes.SecondaryLineColor)); }
		}
		[CategoryDarstellung]
		[LTPropertyRes("Linienstil", Order = 20, Condition = "AllowChangeHighwayStyle")]
		[Editor(typeof(DoppellinieEditor), typeof(LTTypeEditor))]
		[TypeConverter(typeof(DoppellinieTypeConverter))]
		[RefreshProperties(RefreshProperties.All)]
		public byte Doppellinie
		{
			get
			{
				// IDs up to 20 always report 0, as AllowChangeHighwayStyle offers the style only
				// above 20. Setting 0 on them is ignored, but another value is still stored in
				// Highway.
				if (Grenzdarstellung.ID <= 20)
				{
					return 0;
				}
				else
				{
					return Grenzdarstellung.Highway;
				}
			}
			set
			{
				// Compares against the getter, so on IDs up to 20 the value 0 always counts as
				// unchanged.
				if (Doppellinie == value)
					return;

				RaisePropertyChanging("Doppellinie");
				Grenzdarstellung.Highway = value;
				RaisePropertyChanged("Doppellinie");
			}
		}

		protected string LineColorCaption
		{
			get
			{
				// Without a second colour the generic line-colour caption is used; otherwise the
				// colour is labelled as the border line colour.
				if (this.ZweitfarbeMode == ZweitfarbeModes.NotUsed)
					return new LTPropertyAttribute("User", "Linienfarbe").UserDisplayName;
				else
					return MapsLayoutStyles_Resources.FarbeDerRandlinien;
			}
		}
		
		[CategoryDarstellung]
		[PropertyLineColor(CallbackUserDisplayName = "LineColorCaption")]
		[Editor(typeof(ColorDropDownEditor), typeof(LTTypeEditor))]
		[TypeConverter(typeof(ColorRGBTypeConverter))]
		public Color LineColor
		{
			get { return Grenzdarstellung.LineStyle.Color; }
			set
			{
				if (LineColor == value)
					return;

				RaisePropertyChanging("LineColor");
				// Changes the colour of the existing pen in place, while Width replaces the pen.
				Grenzdarstellung.LineStyle.Color = value;
				RaisePropertyChanged("LineColor");
			}
		}

		/// <summary>
		/// Condition for SecondaryColor: in SecondaryLineColor mode Doppellinie 0 hides it and any
		/// other value shows it, which in turn needs an ID above 20.
		/// </summary>
		public bool ShowSecondaryColor
		{
			get
			{
				if (ZweitfarbeMode == ZweitfarbeModes.Fill)
					return true;

				if (ZweitfarbeMode == ZweitfarbeModes.NotUsed)
					return false;

				return (Doppellinie != 0);
			}
		}

		protected string SecondaryColorCaption
		{
			get
			{
				if (ZweitfarbeMode == ZweitfarbeModes.Fill)
					return MapsLayoutStyles_Resources.Fuellfarbe;
				else
					return MapsLayoutStyles_Resources.FarbeDerInnenlinie;
			}
		}

		[CategoryDarstellung]
		[LTPropertyRes("FarbeDerInnenlinie", CallbackUserDisplayName = "SecondaryColorCaption", Condition = "ShowSecondaryColor", Order = 401 )]
		[Editor(typeof(ColorDropDownEditor), typeof(LTTypeEditor))]
		[TypeConverter(typeof(ColorRGBTypeConverter))]
		public Color SecondaryColor
		{
			get
			{
				// A null or non-solid fill reads as Transparent, so assigning Transparent then
				// returns early and leaves that fill as it is.
				if (Grenzdarstellung.FillStyle is SolidBrush)
				{
					return ((SolidBrush) Grenzdarstellung.FillStyle).Color;
				}
				else
					return Color.Transparent;
			}
			set
			{
				if (SecondaryColor == value)
					return;

				RaisePropertyChanging("SecondaryColor");
				// Any change replaces the fill with a new SolidBrush of the given colour.
				Grenzdarstellung.FillStyle = new SolidBrush(value);
				RaisePropertyChanged("SecondaryColor");
			}
		}

		#region AEndLinearStyle Member

		[CategoryDarstellung]
		[PropertyLineWidth]
		[TypeConverter(typeof(LineWidthConverter))]
		[Editor(typeof(MelraniaSpecialScalingLineWidthEditor), typeof(LTTypeEditor))]
		[Treat0AsHaarlinieAttribute(true)]
		public float Width
		{
			get { return Grenzdarstellung.LineStyle.Width; }
			set
			{
				if (Width == value)
					return;

				float f = value;

				// NaN is never equal to itself, so the early return above never catches it and it
				// is rejected here before scaling.
				if (float.IsNaN(f))
					throw new InvalidOperationException("290486504: Die Breite der Grenzdarstellung kann nicht umgerechnet werden.");

				// The geography snaps the width to a storable size; if none is found, the assert
				// reports it and the width is stored unrounded.
				MGeographie geo = this.GetService<MGeographie>();
				TraceHelper.Assert(geo != null,
				                   "Über GetService kann keine Geographie ermittelt werden: Rasterung der speicherbaren Einheiten kann nicht vorgenommen werden.");

				if (geo != null)
					f = (float)geo.GetStorableDarstellungSize(f);

				// Works on the copy from CloneTyped and assigns it back, so the pen object held
				// before the change is not modified.
				Pen p = Grenzdarstellung.LineStyle.CloneTyped();
				RaisePropertyChanging("Width");
				p.Width = f;
				Grenzdarstellung.LineStyle = p;
				// Runs after the new pen is assigned, so the raster adjustment sees the new width.
				if (geo != null)
					Grenzdarstellung.AdjustSizesToRaster(geo);
				RaisePropertyChanged("Width");
			}
		}

		#endregion

		#region UseMelraniaCompatibleScaling

		[LTPropertyRes("UseMelraniaCompatibleScaling", Order = 411, Condition = "ShowUseMelraniaCompatibleScaling")]
		[CategoryDarstellung]
		[TypeConverter(typeof(UseMelraniaCompatibleScalingBoolDefaultTypeConverter))]
		public bool UseMelraniaCompatibleScaling
		{
			get
			{
				// Only fatType_min counts as compatible scaling.
				return Grenzdarstellung.StyleUnit == MStyleUnits.fatType_min;
			}
			set
			{
				if (UseMelraniaCompatibleScaling == value)
					return;

				RaisePropertyChanging("UseMelraniaCompatibleScaling");
				// Toggles only between the two millimetre variants; with m or geo the events fire
				// but StyleUnit stays as it is.
				if (Grenzdarstellung.StyleUnit == MStyleUnits.fatType_min)
					Grenzdarstellung.StyleUnit = MStyleUnits.fatType_mm;
				else if (Grenzdarstellung.StyleUnit == MStyleUnits.fatType_mm)
					Grenzdarstellung.StyleUnit = MStyleUnits.fatType_min;
				RaisePropertyChanged("UseMelraniaCompatibleScaling");
			}
		}

		#endregion

		#region DashStyle

		[CategoryDarstellung]
		[PropertyDashStyle]
		[Editor(typeof(DashStyleEditor), typeof(LTTypeEditor))]
		[TypeConverter(typeof(DashStyleTypeConverter))]
		public DashStyle DashStyle
		{
			get { return Grenzdarstellung.LineStyle.DashStyle; }
			set
			{
				if (DashStyle == value)
					return;

				RaisePropertyChanging("DashStyle");
				Grenzdarstellung.LineStyle.DashStyle = value;
				RaisePropertyChanged("DashStyle");
			}
		}

		#endregion

		/// <summary>
		/// Being above 0, this makes ToString always append the ID.
		/// </summary>
		public override int ShowInternalID { get { return 2; } }

		#region VisibleInLegends

		[CategoryVisibility]
		[PropertyVisibleInLegend]
		[TypeConverter(typeof(BoolVisibleTypeConverter))]
		public bool VisibleInLegends
		{
			get { return m_bVisibleInLegends; }
			set
			{
				if (VisibleInLegends == value)
					return;

				RaisePropertyChanging("VisibleInLegends");
				m_bVisibleInLegends = value;
				RaisePropertyChanged("VisibleInLegends");
			}
		}

		#endregion

		protected override MStyleUnits GetMelraniaStyleUnit(Units unit)
		{
			switch (unit)
			{
				case Units.mm:
					// Switching from m to mm: StyleUnit is still m, so the getter gives false and
					// the result is fatType_mm.
					return UseMelraniaCompatibleScaling ? MStyleUnits.fatType_min : MStyleUnits.fatType_mm;

				default:
					return base.GetMelraniaStyleUnit(unit);
			}
		}

		/// <summary>
		/// Referenced by name as the Condition at the UseMelraniaCompatibleScaling property; it
		/// offers the flag only while the unit is editable and one of the millimetre variants.
		/// </summary>
		private bool ShowUseMelraniaCompatibleScaling()
		{
			return AllowEditUnit &&
				   (Grenzdarstellung.StyleUnit == MStyleUnits.fatType_mm ||
					Grenzdarstellung.StyleUnit == MStyleUnits.fatType_min);
		}

		#region EditUnit
		[PropertyUnit(Condition="AllowEditUnit")]
		[CategoryUnitsAttribute]
		[TypeConverter(typeof(MelraniaUnitsConverter))]
		[Editor(typeof(MelraniaUnitsEditor), typeof(LTTypeEditor))]
		[RefreshProperties(RefreshProperties.All)]
		public Units EditUnit
		{
		    get { return Unit; }
		    // Hands the change to EditUnitSupport.SetUnitAndScaleValues instead of setting Unit;
		    // RefreshProperties.All makes the grid re-evaluate the conditions that depend on the
		    // unit.
		    set { EditUnitSupport.SetUnitAndScaleValues(this, value); }
		}
		#endregion

		/// <summary>
		/// Gibt die Zeichenkette zurück, die das Objekt darstellt.
		/// </summary>
		/// <returns>
		/// Eine <see cref="T:System.String"/>, die das aktuelle <see cref="T:System.Object"/> darstellt.
		/// </returns>
		public override string ToString()
		{
			if (ShowInternalID > 0)
			{
				// Legend text "A" with ID 21 gives "A \t(Id:21)".
				return string.Format("{0} \t(Id:{1})", Grenzdarstellung.Legendentext, Grenzdarstellung.ID);
			}
			else
				return Grenzdarstellung.Legendentext;
		}

		#region Renderer
		protected class Renderer : ILinearStyleRenderer
		{
			public Renderer(LinearStyle ls)
			{
				Style = ls;
			}
			#region Properties
			public LinearStyle Style
			{
				get; set;
			}
			#endregion

			#region ILinearStyleRenderer Member

			public void DrawLines(LinearStyleDrawArgs e)
			{
				// A new BasicLinearStyle is built on each call from the pen and unit only, so
				// SecondaryColor and Doppellinie take no part in drawing.
				BasicLinearStyle bas = new BasicLinearStyle();
				bas.Pen = this.Style.Pen;
				bas.Unit = this.Style.Unit;

				bas.CreateRenderer().DrawLines(e);
			}

			#endregion
		}
		#endregion
	}
}
