using System.ComponentModel;
using BriveVik.BrinoVik;
using BriveVik.Common.Attributes;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Common.PropertyGrid;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Maps.Providers.MELRANIA.Element.Helper;
using BriveVik.Maps.Providers.MELRANIA.Layer;
using BriveVik.Maps.Providers.SpecialSupports;

namespace BriveVik.Maps.Providers.MELRANIA.Element
{
	/// <summary>
	/// Eine Grenzlinie einer <see cref="MelraniaAreaBorderLayer"/>, angesprochen über ihren Index
	/// in der Ebene.
	/// </summary>
	[DefaultResourceClass(typeof(Element_Resources))]
	public class MelraniaAreaBorderElement : MelraniaElement,
										IElementBorder,
										ILayerElement,
										IRectBound,
										IPolygonBound,
										IPolylineBound,
										IOutputBoundsSupport,
										IMelraniaBound
	{
		private MelraniaAreaBorderLayer m_layer;

		static MelraniaAreaBorderElement()
		{
			Initializer.Initialize();
			LtPropertySpecTypeDescriptionProvider.Register(typeof(MelraniaAreaBorderElement));
		}

		public MelraniaAreaBorderElement(uint index, MelraniaAreaBorderLayer layer)
			: base(layer)
		{
			m_index = index;
			m_layer = layer;
		}

		/// <summary>
		/// Der Schlüssel ist der Index der Grenze, wie ihn die Ebene über IndexToKey vergibt.
		/// </summary>
		[CategoryRes("Linienobjekt", 2)]
		[LTPropertyRes("ID", Order = 1)]
		[MergableProperty(false)]
		public object Key
		{
			get { return m_index; }
		}

		[Browsable(false)]
		public ILogicalLayer Layer
		{
			get { return m_layer; }
		}

		/// <summary>
		/// Der Grenztyp dieser Grenze.
		/// </summary>
		[CategoryRes("Linienobjekt", 2)]
		[LTPropertyRes("Grenztyp", Order = 2)]
		public ushort Grenztyp
		{
			get { return m_layer.Ebene.GetGrenzInfoTyp(m_index); }
		}

		public RectangleF ParentPlacement
		{
			get { return m_layer.Ebene.GetGrenzGstv(m_index); }
		}

		public RectangleF GetOutputBounds(OutputBoundsArgs args)
		{
			return ParentPlacement;
		}

		/// <summary>
		/// Die Linie, verbreitert um die Linienbreite der Grenzdarstellung, damit sie getroffen
		/// werden kann; eine Breite von 0 zählt wie in den anderen Grenzelementen als 100.
		/// </summary>
		[Browsable(false)]
		public PolyPolygonF Shape
		{
			get
			{
				MGrenzdarstellung gd = m_layer.Template == null ? null : m_layer.Template.GetGrenzdarstellung(Grenztyp);
				float linewidth = gd == null ? 1.0f : gd.LineStyle.Width;
				if (linewidth == 0) linewidth = 100.0f;

				PointF[] points;
				m_layer.Ebene.GetBorderKoord(m_index, out points);
				PolyPolygonF res = new PolyPolygonF();
				res.Add(new PolygonF(points, linewidth));
				return res;
			}
		}

		[Browsable(false)]
		public PolyPolylineF Outline
		{
			get
			{
				PointF[] points;
				m_layer.Ebene.GetBorderKoord(m_index, out points);
				PolyPolylineF res = new PolyPolylineF();
				res.Add(new PolylineF(points));
				return res;
			}
		}

		[Browsable(false)]
		public bool CanDelete
		{
			get { return false; }
		}

		[Browsable(false)]
		public bool Deleted
		{
			get { return false; }
			set { }
		}

		public MGeographie GetMyGeo()
		{
			return m_layer.Ebene.GetMyGeo();
		}

		public override string ToString()
		{
			return m_layer.Ebene.GetGrenzName() + " " + m_index;
		}
	}
}
