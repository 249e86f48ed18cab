/*
 * Defines a line style built on one pen plus a background color, edited in a property grid.
 * Whether the cap and background color properties appear, and which styles are allowed, depends on
 * two flag fields. EditStyle is converted to and from the pen by
 * GeographicCombinedPenStyleAdapter. ReadXml and WriteXml save the flags as attributes and the pen
 * and background color as elements. CreateRenderer hands out one cached Renderer, which draws in
 * device coordinates by changing the width of the style's own pen while it draws.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.TypeEditors;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Maps.Layout.Styles.Renderer;
using BriveVik.Maps.Layout.Styles.UI;
using BriveVik.Maps.Layout.Styles.UI.CommonProperties;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Layout.Styles
{
	[DefaultResourceClass(typeof(PropertiesResources))]
	public class BasicLinearStyle : BasicStyle, ILinearStyle, IGeographicCombinedPenStyleProvider
	{
		/// <summary>
		/// The default is a black pen of width 0; the constructor then gives it round caps and
		/// joins.
		/// </summary>
		private Pen m_pen = new Pen(Color.Black, 0.0f);

		[Flags]
		public enum Modifications : long
		{
			None = 0,
			EditColor = 1,
			EditWidth = 1 << 1,
			EditStyle = 1 << 2,
			EditStartCap = 1 << 8,
			EditEndCap = 1 << 9,
			EditBackColor = 1 << 10,
		}

		[Flags]
		public enum EditStyleGroups : long
		{
			None = 0,
			DefaultDashStyles = 1,
			CombinedStyles = 1 << 1,
			CombinedAndDashedStyles = 1 << 2,
		}

		static BasicLinearStyle()
		{
			LtPropertySpecTypeDescriptionProvider.Register(typeof(BasicLinearStyle));
		}

		/// <summary>
		/// With this default, Custom6 is reported as unsupported, while Custom4 and Custom5 remain
		/// allowed.
		/// </summary>
		EditStyleGroups m_forbiddenStyles = EditStyleGroups.CombinedAndDashedStyles;

		Color m_bkColor = Color.White;

		/// <summary>
		/// By default the start cap, end cap and background color are hidden from the grid; the
		/// value is 256 | 512 | 1024 = 1792.
		/// </summary>
		Modifications m_forbiddenModifications = Modifications.EditStartCap | Modifications.EditEndCap | Modifications.EditBackColor;

		public BasicLinearStyle()
		{
			m_pen.EndCap = LineCap.Round;
			m_pen.StartCap = LineCap.Round;
			m_pen.LineJoin = LineJoin.Round;
		}

		public BasicLinearStyle(EditStyleGroups forbiddenGroups, Modifications forbiddenMods)
			: this()
		{
			this.ForbiddenStyleGroups = forbiddenGroups;
			this.ForbiddenModifications = forbiddenMods;
		}

		[PropertyLineColor(Order = 3)]
		[CategoryDarstellung]
		[Editor(typeof(ColorDropDownNoTransparencyEditor), typeof(LTTypeEditor))]
		[TypeConverter(typeof(ColorRGBTypeConverter))]
		public Color EditColor
		{
			get { return m_pen.Color; }
			set
			{
				if (this.EditColor == value)
					return;
				RaisePropertyChanging(nameof(EditColor));
				m_pen.Color = value;
				RaisePropertyChanged(nameof(EditColor));
			}
		}


		[PropertyLineWidth]
		[CategoryDarstellung]
		[TypeConverter(typeof(LineWidthConverter))]
		[Editor(typeof(LineWidthEditor), typeof(LTTypeEditor))]
		[Treat0AsHaarlinie(true)]
		public float Width
		{
			get { return m_pen.Width; }
			set
			{
				if (value == this.Width) return;
				RaisePropertyChanging(nameof(Width));
				m_pen.Width = value;
				RaisePropertyChanged(nameof(Width));
			}
		}

		[PropertyUnit(Condition = nameof(AllowUserEditUnit))]
		[CategoryUnits]
		[TypeConverter(typeof(UnitsConverter))]
		[Editor(typeof(UnitsEditor), typeof(LTTypeEditor))]
		[RefreshProperties(RefreshProperties.All)]
		public Units EditUnit
		{
			get { return Unit; }
			set { EditUnitSupport.SetUnitAndScaleValues(this, value); }
		}

		/// <summary>
		/// Replaces p with a new pen that copies the color or brush, width, dash, cap, join and
		/// transform settings but not the compound array. A pen whose compound array is already
		/// empty is left unchanged.
		/// </summary>
		void HackHackHackResetDiesesBloedeCompoundArray(ref Pen p)
		{
			if (p.CompoundArray.Length == 0)
				return;

			Pen np = (p.PenType == PenType.SolidColor) ? new Pen(p.Color, p.Width) : new Pen(p.Brush, p.Width);
			np.DashStyle = p.DashStyle;
			np.Alignment = p.Alignment;
			np.DashCap = p.DashCap;
			np.DashOffset = p.DashOffset;
			if (p.DashStyle == DashStyle.Custom)
				np.DashPattern = p.DashPattern;
			np.EndCap = p.EndCap;
			if (p.EndCap == LineCap.Custom)
				np.CustomEndCap = p.CustomEndCap;
			np.LineJoin = p.LineJoin;
			np.MiterLimit = p.MiterLimit;
			np.StartCap = p.StartCap;
			if (p.StartCap == LineCap.Custom)
				np.CustomStartCap = p.CustomStartCap;
			if (!np.Transform.Equals(p.Transform))
				np.Transform = p.Transform;
			p = np;
		}

		[PropertyDashStyle()]
		[CategoryDarstellung]
		[TypeConverter(typeof(GeographicCombinedPenStyleTypeConverter))]
		[Editor(typeof(GeographicCombinedPenStyleEditor), typeof(LTTypeEditor))]
		[RefreshProperties(RefreshProperties.All)]
		public GeographicCombinedPenStyle EditStyle
		{
			get
			{
				// Any adapter failure is traced and shown as Solid, so a pen the adapter cannot
				// map still gives the grid a value.
				try
				{
					return GeographicCombinedPenStyleAdapter.RetrieveFromPen(m_pen);
				}
				catch (Exception exception)
				{
					TraceHelper.TraceAndReportError(exception, true, true);
					return GeographicCombinedPenStyle.Solid;
				}
			}

			set
			{
				// Unlike the other setters, this one does not check for equality, so change events
				// fire even when the style is unchanged.
				RaisePropertyChanging(nameof(EditStyle));
				// This relies on enum order: every style at or below Dot is drawn without a
				// compound array, so any leftover array from a combined style is cleared first.
				if (m_pen.CompoundArray.Length != 0 && value <= GeographicCombinedPenStyle.Dot)
					m_pen.CompoundArray = new float[0];
				GeographicCombinedPenStyleAdapter.Apply(m_pen, value);
				RaisePropertyChanged(nameof(EditStyle));
			}
		}

		public EditStyleGroups ForbiddenStyleGroups
		{
			get { return m_forbiddenStyles; }
			set { m_forbiddenStyles = value; }
		}

		bool ShowBackgroundColorProp
		{
			get
			{
				if ((ForbiddenModifications & Modifications.EditBackColor) != 0)
					return false;
				// The inner color is only meaningful for the three combined styles, which draw the
				// background stroke under the pen.
				return EditStyle == GeographicCombinedPenStyle.Custom4
					|| EditStyle == GeographicCombinedPenStyle.Custom6
					|| EditStyle == GeographicCombinedPenStyle.Custom5;
			}
		}

		[LTPropertyRes("InnereFarbe", Order = 421, Condition = nameof(ShowBackgroundColorProp))]
		[CategoryDarstellung]
		[Editor(typeof(ColorDropDownNoTransparencyEditor), typeof(LTTypeEditor))]
		[TypeConverter(typeof(ColorRGBTypeConverter))]
		public Color BackgroundColor
		{
			get { return m_bkColor; }
			set
			{
				if (this.BackgroundColor == value) return;
				RaisePropertyChanging(nameof(BackgroundColor));
				m_bkColor = value;
				RaisePropertyChanged(nameof(BackgroundColor));
			}
		}

		public Modifications ForbiddenModifications
		{
			get { return m_forbiddenModifications; }
			set { m_forbiddenModifications = value; }
		}

		bool AllowEditStartCap => (ForbiddenModifications & Modifications.EditStartCap) == 0;

		[CategoryDarstellung]
		[PropertyLineStartCap(Condition = nameof(AllowEditStartCap))]
		[Editor(typeof(LineCapEditor), typeof(LTTypeEditor))]
		[TypeConverter(typeof(NotEditableTypeConverter))]
		public LineCap LineCapStart
		{
			get { return Pen.StartCap; }
			set
			{
				if (value == this.LineCapStart) return;
				RaisePropertyChanging(nameof(LineCapStart));
				Pen.StartCap = value;
				RaisePropertyChanged(nameof(LineCapStart));
			}
		}

		bool AllowEditEndCap => (ForbiddenModifications & Modifications.EditEndCap) == 0;

		[CategoryDarstellung]
		[PropertyLineEndCap(Condition = nameof(AllowEditEndCap))]
		[Editor(typeof(LineCapEditor), typeof(LTTypeEditor))]
		[TypeConverter(typeof(NotEditableTypeConverter))]
		public LineCap LineCapEnd
		{
			get { return Pen.EndCap; }
			set
			{
				if (value == this.LineCapEnd) return;
				RaisePropertyChanging(nameof(LineCapEnd));
				Pen.EndCap = value;
				RaisePropertyChanged(nameof(LineCapEnd));
			}
		}



		public Pen Pen
		{
			get { return m_pen; }
			set { m_pen = value; }
		}



		private Renderer _renderer;

		public ILinearStyleRenderer CreateRenderer()
		{
			if (_renderer == null)
				_renderer = new Renderer(this);
			return _renderer;
		}

		public override object Clone()
		{
			// The clone is created from the runtime type, so a subclass gets an instance of
			// itself; this needs a public parameterless constructor on that type.
			var result = (BasicLinearStyle)Activator.CreateInstance(this.GetType());
			result.m_pen = (Pen)m_pen.Clone();
			result.m_bkColor = this.m_bkColor;
			result.ForbiddenModifications = this.ForbiddenModifications;
			result.ForbiddenStyleGroups = this.ForbiddenStyleGroups;
			CopyBaseMembers(result);
			return result;
		}

		/// <summary>
		/// Compares pen color, style, width and both caps. Visibility and scale limits are compared
		/// only when this instance allows editing them. Unit and background color are not compared,
		/// and a null pen on either side throws instead of returning false.
		/// </summary>
		public override bool Equals(object obj)
		{
			BasicLinearStyle bStyle = obj as BasicLinearStyle;
			if (bStyle == null)
				return false;
			if (bStyle.m_pen == null || m_pen == null)
				throw new Exception();
			if (bStyle.m_pen.Color != m_pen.Color)
				return false;
			if (bStyle.EditStyle != this.EditStyle)
				return false;
			if (bStyle.m_pen.Width != m_pen.Width)
				return false;
			if (bStyle.LineCapEnd != this.LineCapEnd)
				return false;
			if (bStyle.LineCapStart != this.LineCapStart)
				return false;
			if (this.AllowUserEditVisibility && bStyle.Visible != Visible)
				return false;
			if (AllowUserEditMassstabszahlen && bStyle.ScaleDenominatorMin != this.ScaleDenominatorMin)
				return false;
			if (AllowUserEditMassstabszahlen && bStyle.ScaleDenominatorMax != this.ScaleDenominatorMax)
				return false;
			return true;
		}

		public override int GetHashCode()
		{
			// XORs the style, width and color hashes, then mixes in visibility and the scale
			// limits under the same flags that Equals checks.
			var h = EditStyle.GetHashCode() ^ m_pen.Width.GetHashCode()
				^ m_pen.Color.GetHashCode() ^ LineCapStart.GetHashCode() ^ LineCapStart.GetHashCode();
			if (AllowUserEditVisibility)
				h ^= Visible.GetHashCode();
			if (AllowUserEditMassstabszahlen)
				h ^= ScaleDenominatorMin.GetHashCode();
			if (AllowUserEditMassstabszahlen)
				h ^= ScaleDenominatorMax.GetHashCode();
			return h;
		}

		public override void ReadXml(XmlReader reader)
		{
			var r = new LTXmlReaderHelper(reader);
			// The flags are stored as float attributes and cast back to the long enums; the
			// current values act as defaults when an attribute is missing.
			this.ForbiddenModifications = (Modifications)r.GetAttribute(nameof(ForbiddenModifications), (float)this.ForbiddenModifications);
			this.ForbiddenStyleGroups = (EditStyleGroups)r.GetAttribute(nameof(ForbiddenStyleGroups), (float)this.ForbiddenStyleGroups);
			r.ReadDelayed(nameof(Pen), ap => m_pen = ap);
			// The background color is stored under the element name "Color", not
			// "BackgroundColor", and WriteXml uses the same name.
			r.ReadDelayed(nameof(Color), ac => m_bkColor = ac);
			r.ReadElements(base.ReadXml);
		}

		public override void WriteXml(XmlWriter writer)
		{
			var w = new LTXmlWriterHelper(writer);
			// The attributes must come before the base class and child elements, because an
			// XmlWriter cannot add attributes once element content has started.
			w.WriteAttributeString(nameof(ForbiddenModifications), (float)this.ForbiddenModifications);
			w.WriteAttributeString(nameof(ForbiddenStyleGroups), (float)this.ForbiddenStyleGroups);
			w.WriteBaseClass(base.WriteXml);
			w.Write(nameof(Pen), m_pen);
			w.Write(nameof(Color), BackgroundColor);
		}

		public override void Scale(float fakX, float fakY)
		{
			// Only the pen width scales, and only by the vertical factor; for example, width 0.5
			// with fakY 2 becomes 1. Dash and cap settings are left unchanged.
			m_pen.Width *= fakY;
		}

		bool IGeographicCombinedPenStyleProvider.IsStyleSupported(GeographicCombinedPenStyle gcps)
		{
			// Custom4 and Custom5 belong to CombinedStyles, Custom6 to CombinedAndDashedStyles,
			// and every other style to DefaultDashStyles.
			var forbiddenStyleGroup = EditStyleGroups.DefaultDashStyles;

			if (gcps == GeographicCombinedPenStyle.Custom4 || gcps == GeographicCombinedPenStyle.Custom5)
				forbiddenStyleGroup = EditStyleGroups.CombinedStyles;
			else if (gcps == GeographicCombinedPenStyle.Custom6)
				forbiddenStyleGroup = EditStyleGroups.CombinedAndDashedStyles;
			return (forbiddenStyleGroup & ForbiddenStyleGroups) == 0;
		}

		public static IEnumerable<Pen> GetAsPenArray(BasicLinearStyle basicLinearStyle)
		{
			return GeographicCombinedPenStyleAdapter.GetAsPenArray(basicLinearStyle.Pen, basicLinearStyle.BackgroundColor, basicLinearStyle.EditStyle);
		}

		protected class Renderer : ILinearStyleRenderer
		{
			public BasicLinearStyle Style { get; set; }


			public Renderer(BasicLinearStyle ls)
			{
				Style = ls;
			}

			public void DrawLines(LinearStyleDrawArgs e)
			{
				// The path is cloned and moved into device coordinates, and the transform is then
				// reset, so the width has to be converted to device units by hand.
				Matrix deviceTransform = e.Graphics.Transform;
				var gpWC = e.Path.CloneTyped<IGraphicsPath>();
				gpWC.Transform(deviceTransform);
				// Without a styling context, the pen width is used as it stands in the style's
				// unit.
				float actualWidth = e.StylingContext?.ToOutputSize(Style.Pen.Width, Style.Unit) ?? Style.Pen.Width;
				float deviceWidth = deviceTransform.TransformSize(actualWidth);
				float originalWidth = Style.Pen.Width;
				var save = e.Graphics.SaveTransform();
				try
				{
					e.Graphics.ResetTransform();

					// A combined style first paints a full-width, flat-capped stroke in the
					// background color, and the pen is then drawn over it.
					if (Style.Pen.CompoundArray != null && Style.Pen.CompoundArray.Length != 0)
					{
						using (var pe = new Pen(Style.BackgroundColor, deviceWidth))
						{
							pe.SetLineCap(LineCap.Flat, LineCap.Flat, DashCap.Flat);
							e.Graphics.DrawPath(pe, gpWC);
						}
					}

					// The style's own pen is widened in place instead of being copied; the finally
					// block restores the original width even when drawing throws.
					Style.Pen.Width = deviceWidth;
					// Flat caps are drawn with the pen directly; any other cap goes through a pen
					// prepared by WideLineCapSupport, which is disposed after the draw.
					if (Style.Pen.StartCap == LineCap.Flat && Style.Pen.EndCap == LineCap.Flat)
						e.Graphics.DrawPath(Style.Pen, gpWC);
					else
					{
						using (var pen = WideLineCapSupport.PreparePen(((IHasDrawingFactory)e.Graphics).DrawingFactory, this.Style.Pen, 2))
							e.Graphics.DrawPath(pen, gpWC);
					}
				}
				finally
				{
					Style.Pen.Width = originalWidth;
					e.Graphics.RestoreTransform(save);
				}
			}
		}
	}
}
