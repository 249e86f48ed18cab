/*
 * An area element is a view onto one area of the layer's level, addressed by its index, and holds
 * no area data of its own. Every getter reads from the layer or its level (Ebene) on each access.
 * The name and colour setters write through the layer, then raise a property change with old and
 * new values, but only when the value really differs. Bounds, output bounds and shape come from
 * the level's stored rectangle and polygon for that index.
 */
using System.ComponentModel;
using System.Drawing.Design;
using BriveVik.BrinoVik;
using BriveVik.Common.Attributes;
using BriveVik.Common.Controls.TypeEditors;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.Graphics;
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
	/// Eine Fläche einer <see cref="MelraniaAreaLayer"/>: Schlüssel, Name, Farbe und Umriss.
	/// </summary>
	[DefaultResourceClass(typeof(Element_Resources))]
	public class MelraniaAreaElement : MelraniaElement,
										IElementArea,
										ILayerElement,
										IRectBound,
										IPolygonBound,
										IOutputBoundsSupport,
										IMelraniaBound
	{
		private MelraniaAreaLayer m_layer;

		static MelraniaAreaElement()
		{
			Initializer.Initialize();
			LtPropertySpecTypeDescriptionProvider.Register(typeof(MelraniaAreaElement));
		}

		public MelraniaAreaElement(uint index, MelraniaAreaLayer layer)
			: base(layer)
		{
			m_index = index;
			m_layer = layer;
		}

		[CategoryRes("Gebiet", AttributeOrder.Geometrie)]
		[LTPropertyRes("Gebietsnummer")]
		[TypeConverter(typeof(ShowOnlyPositiveTypeConverter))]
		public object Key
		{
			// The level maps the index to the area ID, given as text; EbeneHierarchieSupport
			// builds its node keys the same way.
			get { return m_layer.Ebene.IndexToAreaID(m_index).ToString(); }
		}

		[Browsable(false)]
		public ILogicalLayer Layer
		{
			get { return m_layer; }
		}

		/// <summary>
		/// Der Gebietsname (Tabellentext).
		/// </summary>
		[CategoryRes("Gebiet", AttributeOrder.Geometrie)]
		[LTPropertyRes("Gebietsname")]
		public string Name
		{
			get { return m_layer.GetAreaName(m_index); }
			set
			{
				string old = Name;
				// An unchanged name causes no layer write and no change event.
				if (old == value)
					return;
				m_layer.SetAreaName(m_index, value);
				RaiseComponentPropertyChanged(this, nameof(Name), old, value);
			}
		}

		/// <summary>
		/// Die Füllung der Fläche.
		/// </summary>
		[CategoryRes("Darstellung", AttributeOrder.Darstellung)]
		[LTPropertyRes("Farbe")]
		[TypeConverter(typeof(EditableBrushRGBTypeConverter))]
		[Editor(typeof(EditableBrushEditor), typeof(UITypeEditor))]
		public EditableBrush BaseColor
		{
			// A new wrapper around the layer's brush is built on each read.
			get { return new EditableBrush(m_layer.GetAreaBrush(m_index)); }
			set
			{
				Brush old = m_layer.GetAreaBrush(m_index);
				Brush neu = value;
				// Brushes equal by CommonBrush.Equals cause neither a write nor an event.
				if (CommonBrush.Equals(old, neu))
					return;
				m_layer.SetAreaBrush(m_index, neu);
				RaiseComponentPropertyChanged(this, nameof(BaseColor), old, neu);
			}
		}

		/// <summary>
		/// Flächeninhalt in Quadratmetern.
		/// </summary>
		[CategoryRes("Statistik")]
		[LTPropertyRes("Flaeche")]
		public double Area
		{
			// The level computes the raw area and the layer rounds it with RoundMetric.
			get { return m_layer.RoundMetric(m_layer.Ebene.CalcArea(m_index)); }
		}

		public RectangleF ParentPlacement
		{
			get { return m_layer.Ebene.GetAreaGstv(m_index); }
		}

		public RectangleF GetOutputBounds(OutputBoundsArgs args)
		{
			// The args are not used; output bounds are always the level's stored rectangle for the
			// area.
			return ParentPlacement;
		}

		[Browsable(false)]
		public PolyPolygonF Shape
		{
			get { return m_layer.Ebene.GetAreaFPolygon(m_index); }
		}

		[Browsable(false)]
		public bool CanDelete
		{
			// Areas belong to the level, so the element always reports false here.
			get { return false; }
		}

		[Browsable(false)]
		public bool Deleted
		{
			get { return false; }
			// Setting Deleted has no effect.
			set { }
		}

		public MGeographie GetMyGeo()
		{
			return m_layer.Ebene.GetMyGeo();
		}

		public override string ToString()
		{
			return m_layer.Ebene.GetSingName() + " " + Name;
		}
	}
}
