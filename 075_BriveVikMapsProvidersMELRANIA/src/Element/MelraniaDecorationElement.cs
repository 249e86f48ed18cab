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
	/// Ein freies Objekt (Freitext, Freisymbol oder Stadtsymbol) einer
	/// <see cref="MelraniaDecorationLayer"/>, angesprochen über seinen Schlüssel. Jeder Zugriff
	/// liest das Objekt aus der aktiven Vorlage; Änderungen werden dorthin zurückgeschrieben.
	/// </summary>
	[DefaultResourceClass(typeof(Element_Resources))]
	public class MelraniaDecorationElement : MelraniaElement,
										IElementDecoration,
										ILayerElement,
										IRectBound,
										IPolygonBound,
										IOutputBoundsSupport,
										IMelraniaBound
	{
		/// <summary>
		/// All bits set marks an index that is still to be looked up from the key.
		/// </summary>
		private const uint UnknownIndex = 0xffffffff;

		private MelraniaDecorationLayer m_layer;
		private MAreaID m_aid;

		static MelraniaDecorationElement()
		{
			Initializer.Initialize();
			LtPropertySpecTypeDescriptionProvider.Register(typeof(MelraniaDecorationElement));
		}

		public MelraniaDecorationElement(MAreaID aid, MelraniaDecorationLayer layer)
			: base(layer)
		{
			m_aid = aid;
			m_layer = layer;
			m_index = UnknownIndex;
		}

		/// <summary>
		/// The element for the key, or null when the layer has no free object with that key.
		/// </summary>
		public static MelraniaDecorationElement TryCreate(MAreaID aid, MelraniaDecorationLayer layer)
		{
			if (aid == null || layer == null || layer.Ebene == null)
				return null;
			MGeoFreeTemplateEbene ebene = layer.Ebene.GetMyTemplateEbene(layer.Template) as MGeoFreeTemplateEbene;
			if (ebene == null || ebene.GetFreiesObjekt(aid) == null)
				return null;
			return new MelraniaDecorationElement(aid, layer);
		}

		protected override void BeforeGetIndex()
		{
			base.BeforeGetIndex();
			if (m_index != UnknownIndex)
				return;
			m_index = m_layer.KeyToIndex(m_aid);
		}

		private MGeoFreeTemplateEbene GetTemplateEbene(bool bActive)
		{
			if (m_layer.Ebene == null)
				return null;
			if (bActive)
				return m_layer.Ebene.GetMyTemplateEbene(m_layer.Template) as MGeoFreeTemplateEbene;
			return m_layer.Ebene.GetMyStandardTemplateEbene() as MGeoFreeTemplateEbene;
		}

		/// <summary>
		/// A copy of the free object from the active template (bActive) or from the standard
		/// template; null if it is not there.
		/// </summary>
		private MGeoFreeObject GetFreeObject(bool bActive)
		{
			MGeoFreeTemplateEbene ebene = GetTemplateEbene(bActive);
			return ebene == null ? null : ebene.GetFreiesObjekt(m_aid);
		}

		/// <summary>
		/// Writes a change into the active template: the object is read, changed by change and
		/// stored again.
		/// </summary>
		private void ChangeFreeObject(System.Action<MGeoFreeObject> change)
		{
			m_layer.WantModTemplate();
			MGeoFreeTemplateEbene ebene = GetTemplateEbene(true);
			MGeoFreeObject fo = ebene == null ? null : ebene.GetFreiesObjekt(m_aid);
			if (fo == null)
				return;
			RectangleF before = fo.GetGstv(m_layer.Template);
			change(fo);
			ebene.SetFreiesObjekt(m_aid, fo);
			RaiseInvalidated(this, before, fo.GetGstv(m_layer.Template));
		}

		[CategoryRes("Freies Objekt", AttributeOrder.Geometrie)]
		[LTPropertyRes("ID", Order = 1)]
		[MergableProperty(false)]
		public object Key
		{
			get { return m_aid; }
		}

		[Browsable(false)]
		public ILogicalLayer Layer
		{
			get { return m_layer; }
		}

		/// <summary>
		/// Der Text (Name) des Objekts.
		/// </summary>
		[CategoryRes("Freies Objekt", AttributeOrder.Geometrie)]
		[LTPropertyRes("Bezeichnung", Order = 2)]
		public string Text
		{
			get
			{
				MGeoFreeObject fo = GetFreeObject(true);
				return fo == null ? null : fo.GetName();
			}
			set
			{
				string old = Text;
				if (old == value)
					return;
				ChangeFreeObject(_fo => _fo.SetName(value));
				RaiseComponentPropertyChanged(this, nameof(Text), old, value);
			}
		}

		/// <summary>
		/// Die Bindung des Objekts.
		/// </summary>
		[Browsable(false)]
		public long Binding
		{
			get
			{
				MGeoFreeObject fo = GetFreeObject(true);
				return fo == null ? 0 : fo.GetBindung();
			}
			set
			{
				long old = Binding;
				if (old == value)
					return;
				ChangeFreeObject(_fo => _fo.SetBindung(value));
				RaiseComponentPropertyChanged(this, nameof(Binding), old, value);
			}
		}

		/// <summary>
		/// The text style ID of the object in the active template (bActive) or in the standard
		/// template; 0 when the object is not there.
		/// </summary>
		public ushort GetTextdarstellung(bool bActive)
		{
			MGeoFreeObject fo = GetFreeObject(bActive);
			return fo == null ? (ushort)0 : fo.GetTextdarstellung();
		}

		/// <summary>
		/// The symbol style ID of the object in the active template (bActive) or in the standard
		/// template; 0 when the object is not there.
		/// </summary>
		public ushort GetSymboldarstellung(bool bActive)
		{
			MGeoFreeObject fo = GetFreeObject(bActive);
			return fo == null ? (ushort)0 : fo.GetSymboldarstellung();
		}

		[CategoryRes("Darstellung", AttributeOrder.Darstellung)]
		[LTPropertyRes("Textdarstellung")]
		public ushort Textdarstellung
		{
			get { return GetTextdarstellung(true); }
			set
			{
				ushort old = Textdarstellung;
				if (old == value)
					return;
				ChangeFreeObject(_fo => _fo.SetTextdarstellung(value));
				RaiseComponentPropertyChanged(this, nameof(Textdarstellung), old, value);
			}
		}

		[CategoryRes("Darstellung", AttributeOrder.Darstellung)]
		[LTPropertyRes("Symboldarstellung")]
		public ushort Symboldarstellung
		{
			get { return GetSymboldarstellung(true); }
			set
			{
				ushort old = Symboldarstellung;
				if (old == value)
					return;
				ChangeFreeObject(_fo => _fo.SetSymboldarstellung(value));
				RaiseComponentPropertyChanged(this, nameof(Symboldarstellung), old, value);
			}
		}

		/// <summary>
		/// Der Mittelpunkt des Objekts; Setzen verschiebt es.
		/// </summary>
		public override PointF RepresentativePoint
		{
			get
			{
				MGeoFreeObject fo = GetFreeObject(true);
				return fo == null ? PointF.Empty : fo.GetMittelpunkt();
			}
			set
			{
				PointF old = RepresentativePoint;
				if (old == value)
					return;
				ChangeFreeObject(_fo => _fo.SetMittelpunkt(value));
				RaiseComponentPropertyChanged(this, nameof(RepresentativePoint), old, value);
			}
		}

		public RectangleF ParentPlacement
		{
			get
			{
				MGeoFreeObject fo = GetFreeObject(true);
				return fo == null ? RectangleF.Empty : fo.GetGstv(m_layer.Template);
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
				res.Add(new PolygonF(ParentPlacement));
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
			return Text;
		}
	}
}
