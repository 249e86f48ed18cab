/*
 * Holds the pen that draws Voronoi edges and exposes its color and width as editable properties.
 * The width is shown in points and stored in coordinate units, converted through the layer's
 * parent. Each setter clones the pen, changes the copy and invalidates the layer, so Layer must be
 * set first. Only the pen is serialized.
 */
using BriveVik.Common.Graphics;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeEditors;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;

using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;



using DrawingColor = BriveVik.Drawing.Color;
using DrawingDesign = BriveVik.Drawing.Design;
using PointF=System.Drawing.PointF;


namespace BriveVik.Maps.Analysis.Layers
{
	public class VoronoiLayerImplementation : IXmlSerializable
	{
		static VoronoiLayerImplementation()
		{
			/**<summary>Ensures that the TypeDescriptor is replaced, if necessary.
			 * It is called by static constructor of this class.
			 * Static constructors are called if an instance of it is __or__ a static method 
			 * of that class is used.
			 * </summary>		 * 
			 */
			LtPropertySpecTypeDescriptionProvider.Register(typeof(VoronoiLayerImplementation));
		}

		public VoronoiLayerImplementation()
		{
			// The default pen is brown with width 0 and has round start, end and dash caps.
			m_pen = new Pen(Brushes.Brown, 0F);
			m_pen.SetLineCap(LineCap.Round, LineCap.Round, 
				DashCap.Round);

		}


		private Pen m_pen;

		private const string CAT_DARSTELLUNG = "\t\tDarstellung";

		public Pen Pen
		{
			get
			{
				return m_pen;
			}
			set
			{
				m_pen = value;
			}
		}

		private VoronoiLayer m_layer;

		public VoronoiLayer Layer
		{
			get
			{
				return m_layer;
			}
			set
			{
				m_layer = value;
			}
		}


		[Category(VoronoiLayerImplementation.CAT_DARSTELLUNG)]
		[LTProperty("Farbe", "Farbe", Order = 11)]
		[Editor(typeof(ColorDropDownEditor), typeof(DrawingDesign.LTTypeEditor))]
		[TypeConverter(typeof(ColorRGBTypeConverter))]
		public virtual BriveVik.Drawing.Color  BorderColor
		{
			get
			{
				return m_pen.Color;
			}
			set
			{
				// The pen is cloned before the change, so a pen instance handed out earlier by Pen
				// keeps its old color.
				m_pen = (Pen)m_pen.Clone();
				m_pen.Color = value;
				m_layer.Invalidate();
			}
		}
		[Category(VoronoiLayerImplementation.CAT_DARSTELLUNG)]
		[LTProperty("Linienbreite", "Linienbreite", Order = 12)]
		[TypeConverter(typeof(BriveVik.Common.TypeConverter.SizeFloatConverterPt0AsHaarlinie))]
		[Editor(typeof(LineWidthEditorPt0AsHaarlinie), typeof(DrawingDesign.LTTypeEditor))]
		public virtual float BorderWidth
		{
			get
			{
				return BriveVik.WindowlessComponents.LayoutMetricHelper
					.GetCoordsDistanceInPoints(m_pen.Width, (BriveVik.WindowlessComponents.WindowlessComponent)m_layer.Parent);
			}
			set
			{
				// Negative widths are rejected; zero is accepted.
				if (value < 0)
					throw new System.ArgumentOutOfRangeException();

				m_pen = (Pen)m_pen.Clone();
				// Points are converted to coordinate distance through the parent's metrics; the
				// getter uses the reverse conversion, so a value set here reads back in points.
				m_pen.Width = BriveVik.WindowlessComponents.LayoutMetricHelper
					.GetPointDistanceInCoords(value, (BriveVik.WindowlessComponents.WindowlessComponent)m_layer.Parent);
				m_layer.Invalidate();
			}
		}

		#region ILTXmlSerializable Members

		public System.Xml.Schema.XmlSchema GetSchema()
		{
			return null;
		}
		public void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper tH = new LTXmlReaderHelper(reader);

			// The pen is assigned through a callback registered before ReadElements walks the
			// child elements.
			tH.ReadDelayed("Pen", p => m_pen = p); 
			tH.ReadElements(null);
		}
		public void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper h = new LTXmlWriterHelper(writer);
			h.Write("Pen", m_pen);
		}
		#endregion
	}
}
