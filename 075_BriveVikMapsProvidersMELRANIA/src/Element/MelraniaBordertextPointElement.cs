/*
 * A point element stands for one placed location of one border text, addressed by a BordertextKey
 * (text ID m_index, point m_ptIndex). Its element index may start as UnknownIndex and is then
 * looked up from the key. Each read fetches the border text anew from the layer's template and
 * falls back to null, 0 or an empty value when the text or point is missing. Writes go through
 * ChangeGrenztext, which fetches the text, applies the change, stores it back and invalidates the
 * old and new boxes; the setter then raises the change event. Text and styles belong to the border
 * text, so changing them on one point changes them for all its points.
 */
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
using MelraniaAbstractionLayer.Keys;

namespace BriveVik.Maps.Providers.MELRANIA.Element
{
	/// <summary>
	/// Ein platzierter Punkt eines Grenztextes einer <see cref="MelraniaBordertextLayer"/>. Text,
	/// Text- und Symboldarstellung gehören zum Grenztext und gelten für alle seine Punkte.
	/// </summary>
	[DefaultResourceClass(typeof(Element_Resources))]
	public class MelraniaBordertextPointElement : MelraniaElement,
										IElementBordertextPoint,
										ILayerElement,
										IRectBound,
										IPolygonBound,
										IOutputBoundsSupport,
										IMelraniaBound
	{
		/// <summary>
		/// All bits set marks an index that is still to be looked up from the key.
		/// </summary>
		public static readonly uint UnknownIndex = 0xffffffff;

		private MelraniaBordertextLayer m_layer;
		/// <summary>
		/// Identifies the point; the element index in m_index is derived from it.
		/// </summary>
		private BordertextKey m_key;

		static MelraniaBordertextPointElement()
		{
			Initializer.Initialize();
			LtPropertySpecTypeDescriptionProvider.Register(typeof(MelraniaBordertextPointElement));
		}

		public MelraniaBordertextPointElement(BordertextKey key, uint index, MelraniaBordertextLayer layer)
			: base(layer)
		{
			m_key = key;
			m_index = index;
			m_layer = layer;
		}

		protected override void BeforeGetIndex()
		{
			base.BeforeGetIndex();
			if (m_index != UnknownIndex)
				return;
			// The layer binary-searches its sorted keys. If the point is gone, the result stays
			// UnknownIndex and the next call searches again.
			m_index = m_layer.KeyToIndex(m_key);
		}

		private MGeoTemplateEbene TemplateEbene
		{
			// Null when the layer has no level; otherwise the level's part for the layer's
			// template.
			get { return m_layer.Ebene == null ? null : m_layer.Ebene.GetMyTemplateEbene(m_layer.Template); }
		}

		/// <summary>
		/// A copy of the border text from the layer's template; null if it is not there.
		/// </summary>
		private MGrenztext GetGrenztext()
		{
			MGeoTemplateEbene eb = TemplateEbene;
			// The key's text ID is cast to ushort for the template lookup.
			return eb == null ? null : eb.GetGrenztext((ushort)m_key.m_index);
		}

		private MGrenztextLocation GetLocation(MGrenztext gt)
		{
			// Null for a missing text, a text without locations, or a point index past the end,
			// e.g. ptIndex 3 with 3 locations.
			if (gt == null || gt.m_locations == null || m_key.m_ptIndex >= gt.m_locations.Length)
				return null;
			return gt.m_locations[m_key.m_ptIndex];
		}

		/// <summary>
		/// Writes a change of the border text into the layer's template and redraws the old and
		/// the new box.
		/// </summary>
		private void ChangeGrenztext(System.Action<MGrenztext> change)
		{
			// The template is requested for modification before the border text is fetched, so the
			// copy changed below comes from that template.
			m_layer.WantModTemplate();
			MGeoTemplateEbene eb = TemplateEbene;
			MGrenztext gt = eb == null ? null : eb.GetGrenztext((ushort)m_key.m_index);
			if (gt == null)
				return;
			// The box is taken before the change so that both the old and the new area get
			// redrawn.
			RectangleF before = ParentPlacement;
			change(gt);
			// The change was made on a copy, so without storing it back it would be lost.
			eb.SetGrenztext(gt);
			RaiseInvalidated(this, before, ParentPlacement);
		}

		[CategoryRes("Grenztext", 0)]
		[LTPropertyRes("ID", Order = 1)]
		[MergableProperty(false)]
		public object Key
		{
			get { return m_key; }
		}

		[Browsable(false)]
		public ILogicalLayer Layer
		{
			get { return m_layer; }
		}

		/// <summary>
		/// Der Text des Grenztextes.
		/// </summary>
		[CategoryRes("Grenztext", 0)]
		[LTPropertyRes("Bezeichnung", Order = 2)]
		public string Text
		{
			get
			{
				MGrenztext gt = GetGrenztext();
				return gt == null ? null : gt.Name;
			}
			set
			{
				string old = Text;
				if (old == value)
					return;
				// The name belongs to the border text, so every point of it shows the new text.
				ChangeGrenztext(_gt => _gt.Name = value);
				RaiseComponentPropertyChanged(this, nameof(Text), old, value);
			}
		}

		[CategoryRes("Grenztext", 0)]
		[LTPropertyRes("Textdarstellung")]
		public ushort Textdarstellung
		{
			get
			{
				MGrenztext gt = GetGrenztext();
				// Zero when the border text is missing.
				return gt == null ? (ushort)0 : gt.TextDarstIndex;
			}
			set
			{
				ushort old = Textdarstellung;
				if (old == value)
					return;
				ChangeGrenztext(_gt => _gt.TextDarstIndex = value);
				RaiseComponentPropertyChanged(this, nameof(Textdarstellung), old, value);
			}
		}

		[CategoryRes("Grenztext", 0)]
		[LTPropertyRes("Symboldarstellung")]
		public ushort Symboldarstellung
		{
			get
			{
				MGrenztext gt = GetGrenztext();
				return gt == null ? (ushort)0 : gt.SymbolDarstIndex;
			}
			set
			{
				ushort old = Symboldarstellung;
				if (old == value)
					return;
				ChangeGrenztext(_gt => _gt.SymbolDarstIndex = value);
				RaiseComponentPropertyChanged(this, nameof(Symboldarstellung), old, value);
			}
		}

		/// <summary>
		/// Die Stelle des Punktes; Setzen verschiebt ihn.
		/// </summary>
		public override PointF RepresentativePoint
		{
			get
			{
				MGrenztextLocation loc = GetLocation(GetGrenztext());
				return loc == null ? PointF.Empty : loc.Point;
			}
			set
			{
				PointF old = RepresentativePoint;
				if (old == value)
					return;
				ChangeGrenztext(_gt =>
				{
					// The location is looked up again in the fetched copy. The getter's location
					// belongs to a different copy, and changing it would not be stored.
					MGrenztextLocation loc = GetLocation(_gt);
					if (loc != null)
						loc.Point = value;
				});
				RaiseComponentPropertyChanged(this, nameof(RepresentativePoint), old, value);
			}
		}

		/// <summary>
		/// The box of the text at the point, measured with its text style.
		/// </summary>
		public RectangleF ParentPlacement
		{
			get
			{
				MGrenztext gt = GetGrenztext();
				MGrenztextLocation loc = GetLocation(gt);
				if (loc == null)
					return RectangleF.Empty;
				// The text style comes from the template by the text's style index; it is null
				// when the layer has no template.
				MTextdarstellung td = m_layer.Template == null ? null : m_layer.Template.GetTextdarstellung(gt.TextDarstIndex);
				// The level measures the text sample at the point's location, and that box is the
				// result.
				return m_layer.Ebene.DrawTextSample(null, td, gt.Name, loc.Point, true, null);
			}
		}

		public RectangleF GetOutputBounds(OutputBoundsArgs args)
		{
			return ParentPlacement;
		}

		[Browsable(false)]
		public PolyPolygonF Shape
		{
			get
			{
				PolyPolygonF res = new PolyPolygonF();
				// The shape is the text box as a single polygon, so it matches ParentPlacement.
				res.Add(new PolygonF(ParentPlacement));
				return res;
			}
		}

		[Browsable(false)]
		public bool CanDelete
		{
			// The points come from the template's border texts, so the element always reports
			// false here.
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
			// Null when the border text is missing.
			return Text;
		}
	}
}
