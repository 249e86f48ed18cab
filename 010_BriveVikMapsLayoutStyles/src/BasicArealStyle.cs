/*
 * Defines an area style made of a fill brush and an optional outline pen, which can be edited in a
 * property grid and saved as XML. The grid edits the brush through _BrushEdit, which raises change
 * notifications, while Brush and Pen set their fields silently. CreateRenderer hands out one
 * cached Renderer that reads the style's current brush and pen at each draw.
 */
using System.ComponentModel;
using System.Xml;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.TypeEditors;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.Maps.Layout.Styles.Renderer;
using BriveVik.Maps.Layout.Styles.UI;
using BriveVik.Maps.Layout.Styles.UI.CommonProperties;

namespace BriveVik.Maps.Layout.Styles
{
	[DefaultResourceClass(typeof(PropertiesResources))]
	public class BasicArealStyle : BasicStyle, IArealStyle
	{
		private Pen m_pen;

		static BasicArealStyle()
		{
			LtPropertySpecTypeDescriptionProvider.Register(typeof(BasicArealStyle));
		}

		/// <summary>
		/// The brush and, when present, the pen are cloned here, so a clone keeps its outline.
		/// </summary>
		public override object Clone()
		{
			BasicArealStyle bas = new BasicArealStyle();
			bas.m_brush = (Brush)m_brush.Clone();
			if (m_pen != null)
				bas.m_pen = (Pen)m_pen.Clone();
			CopyBaseMembers(bas);
			return bas;
		}

		public override void Scale(float fakX, float fakY)
		{

		}

		public Brush Brush
		{
			get { return m_brush; }
			set { m_brush = value; }
		}

		public Pen Pen
		{
			get { return m_pen; }
			set { m_pen = value; }
		}

		private Renderer _renderer;
		/// <summary>
		/// The renderer is created once and keeps a reference to this style, so later brush or pen
		/// changes show up in the next draw without a new renderer.
		/// </summary>
		public IArealStyleRenderer CreateRenderer()
		{
			if (_renderer == null)
				_renderer = new Renderer(this);
			return _renderer;
		}

		/// <summary>
		/// Starts as a transparent solid brush, so a new style fills nothing visible until a brush
		/// is assigned.
		/// </summary>
		private Brush m_brush = new SolidBrush(Color.Transparent);

		[CategoryDarstellung]
		[PropertyFill(Order = 10)]
		[Editor(typeof(BrushDropDownEditor), typeof(LTTypeEditor))]
		[TypeConverter(typeof(BrushRGBTypeConverter))]
		[RefreshProperties(RefreshProperties.All)]
		public virtual Brush _BrushEdit
		{
			get { return m_brush; }
			set
			{
				// This compares references, so assigning the same brush instance raises no change
				// events.
				if (m_brush == value)
					return;
				RaisePropertyChanging(nameof(_BrushEdit));
				m_brush = value;
				RaisePropertyChanged(nameof(_BrushEdit));
			}
		}

		protected virtual int ShowEditUnit
		{
			// Used as the condition for EditUnit, so the unit property appears only for hatch
			// brushes and only when AllowUserEditUnit is non-zero.
			get { return (Brush is BriveVik.Drawing.Drawing2D.HatchBrush) ? AllowUserEditUnit : 0; }
		}

		[PropertyUnit(Order = 11, Condition = nameof(ShowEditUnit))]
		[CategoryUnits]
		[TypeConverter(typeof(UnitsConverter))]
		[Editor(typeof(UnitsEditor), typeof(LTTypeEditor))]
		[RefreshProperties(RefreshProperties.All)]
		public Units EditUnit
		{
			get { return Unit; }
			set { EditUnitSupport.SetUnitAndScaleValues(this, value); }
		}

		public override void ReadXml(XmlReader reader)
		{
			var r = new LTXmlReaderHelper(reader);
			r.ReadDelayed(nameof(Brush), af => m_brush = af);
			// If no Pen element is present, m_pen keeps its null default and the area is drawn
			// without an outline.
			r.ReadDelayed(nameof(Pen), af => m_pen = af);
			r.ReadElements(base.ReadXml);
		}

		public override void WriteXml(XmlWriter writer)
		{
			var w = new LTXmlWriterHelper(writer);
			w.WriteBaseClass(base.WriteXml);
			w.Write(nameof(Brush), m_brush);
			// A null pen is skipped, which matches ReadXml leaving the pen null when the element
			// is missing.
			if (m_pen != null)
				w.Write(nameof(Pen), m_pen);
		}

		protected class Renderer : IArealStyleRenderer
		{
			public Renderer(BasicArealStyle ls)
			{
				Style = ls;
			}

			public BasicArealStyle Style { get; set; }

			public void Draw(ArealStyleDrawArgs e)
			{
				// The fill is drawn before the outline, so the outline stays on top of the brush.
				if (Style?.Brush != null)
					e.Graphics.FillPath(Style.Brush, e.Path);
				if (Style?.Pen != null)
					e.Graphics.DrawPath(Style.Pen, e.Path);
			}
		}
	}
}
