/*
 * Wraps a MELRANIA area level as a layer whose elements are its areas, keyed by the area ID as
 * text. Per-area brushes and renamed area names are held by area index. Both are dropped when the
 * level is swapped for one with a different area count. Drawing builds a fresh area style per call
 * and hands it to the level. Pick returns at most the one area under the point. Brushes and names
 * are written to and read from the layer XML under the area key rather than the index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BriveVik.BrinoVik;
using BriveVik.BrinoVik.GeoStyles;
using BriveVik.Common.Graphics;
using BriveVik.Common.Hierarchy;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Xml;
using BriveVik.Common.Xml.Special;
using BriveVik.Drawing;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Providers.MELRANIA.Element;
using BriveVik.Maps.Providers.MELRANIA.Masks;
using BriveVik.Maps.Providers.MELRANIA.Styles;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Maps.Providers.SpecialSupports;
using Resources = BriveVik.Maps.Providers.MELRANIA.Properties.Resources;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Providers.MELRANIA.Layer
{
	/// <summary>
	/// Die Flächen einer MELRANIA-Flächenebene. Jede Fläche wird mit ihrem eigenen Pinsel gefüllt
	/// (ohne eigenen Pinsel mit der Flächenfarbe der Vorlage); <see cref="AreaPaint"/> kann das übernehmen.
	/// </summary>
	[HideNode]
	public class MelraniaAreaLayer : MelraniaLogicalLayer, ILogicalAreaLayer, ILayerElements, IIconProvider
	{
		/// <summary>
		/// Null means no custom handler is set, so the AreaPaint getter supplies DefaultAreaPaint.
		/// </summary>
		private AreaPaintHandler m_areaPaint;
		/// <summary>
		/// Indexed by area index. The array may be null or shorter than the area count, and a null
		/// entry means the template's area colour is used.
		/// </summary>
		private Brush[] m_areaBrushes;
		/// <summary>
		/// Holds only names that differ from the level's table text, keyed by area index.
		/// </summary>
		private readonly Dictionary<uint, string> m_areaNames = new Dictionary<uint, string>();

		static MelraniaAreaLayer()
		{
			Initializer.Initialize();
			LtPropertySpecTypeDescriptionProvider.Register(typeof(MelraniaAreaLayer));
		}

		public MelraniaAreaLayer()
		{
			Ebene = null;
		}

		public MelraniaAreaLayer(MGeoEbene ebene)
			: base(ebene)
		{
			Ebene = ebene;
		}

		protected override bool IsValidEbene(MGeoEbene ebene)
		{
			return ebene != null && ebene.GetEbenentyp() == (ushort)GeoEbenenTypen.Area;
		}

		protected override void AfterChangePhysicalMap(MGeoEbene ebAlt, MGeoEbene ebNeu)
		{
			// Brushes and names are kept by index; a level with another count starts without them.
			if (ebAlt != null && ebNeu != null && ebAlt.GetAnzahlGebiete() != ebNeu.GetAnzahlGebiete())
			{
				m_areaBrushes = null;
				m_areaNames.Clear();
			}
			base.AfterChangePhysicalMap(ebAlt, ebNeu);
		}

		public override ILayerElements Elements
		{
			get { return this; }
		}

		#region Flächenpinsel

		/// <summary>
		/// Übernimmt das Füllen der Flächen. Ohne eigenen Handler füllt die Ebene mit den Flächenpinseln.
		/// </summary>
		public AreaPaintHandler AreaPaint
		{
			// Falls back to DefaultAreaPaint, so callers always get a handler.
			get { return m_areaPaint ?? DefaultAreaPaint; }
			set
			{
				if (m_areaPaint == value)
					return;
				m_areaPaint = value;
				RaiseInvalidated();
			}
		}

		private bool DefaultAreaPaint(object sender, AreaPaintEventArgs e)
		{
			// The brush may be one held in m_areaBrushes, so the painter is told not to dispose
			// it.
			e.Brush = GetAreaBrush(e.AreaIndex);
			e.Pen = null;
			e.ShouldDisposeObjects = false;
			return true;
		}

		/// <summary>
		/// Der Pinsel der Fläche (die Flächenfarbe der Vorlage, wenn die Fläche keinen eigenen hat).
		/// </summary>
		public Brush GetAreaBrush(uint index)
		{
			// An index beyond the array or with a null entry falls back to a new SolidBrush each
			// call, in the template's default area colour, or white without a template.
			if (m_areaBrushes != null && index < m_areaBrushes.Length && m_areaBrushes[index] != null)
				return m_areaBrushes[index];
			Color c = Template?.DefaultAreaColor ?? Color.White;
			return new SolidBrush(c);
		}

		public void SetAreaBrush(uint index, Brush brush)
		{
			uint count = Ebene.GetAnzahlGebiete();
			// Ebene must be set, and the index is checked against the current area count.
			if (index >= count)
				throw new ArgumentOutOfRangeException(nameof(index));
			// The array is resized to the current area count, keeping existing entries. For
			// example, 3 stored brushes and 5 areas give a 5-slot array with the first 3 copied
			// and the last 2 null.
			if (m_areaBrushes == null || m_areaBrushes.Length != count)
			{
				Brush[] neu = new Brush[count];
				if (m_areaBrushes != null)
					Array.Copy(m_areaBrushes, neu, Math.Min(m_areaBrushes.Length, neu.Length));
				m_areaBrushes = neu;
			}
			Brush old = m_areaBrushes[index];
			m_areaBrushes[index] = brush;
			// Only the changed area's bounds are repainted, then the change is reported on that
			// area's element as "BaseColor".
			RaiseInvalidated(this, Ebene.GetAreaGstv(index));
			RaiseChildComponentPropertyChanged(this[index], "BaseColor", old, brush);
		}

		/// <summary>
		/// Die Pinsel aller Flächen (nach Index; null: Flächenfarbe der Vorlage).
		/// </summary>
		public Brush[] AllAreaBrushes
		{
			get
			{
				// Returns a copy sized to the current area count, with null for areas without
				// their own brush. Without a level it is empty.
				uint count = Ebene == null ? 0 : Ebene.GetAnzahlGebiete();
				Brush[] res = new Brush[count];
				if (m_areaBrushes != null)
					Array.Copy(m_areaBrushes, res, Math.Min(m_areaBrushes.Length, res.Length));
				return res;
			}
			set
			{
				Brush[] old = AllAreaBrushes;
				// A clone is stored, so later writes to the caller's array do not reach the layer.
				m_areaBrushes = value == null ? null : (Brush[])value.Clone();
				RaiseInvalidated();
				RaiseComponentPropertyChanged(nameof(AllAreaBrushes), old, value);
			}
		}

		#endregion

		#region Flächennamen

		/// <summary>
		/// Der Name der Fläche: der geänderte oder der Tabellentext der Kartengrundlage.
		/// </summary>
		public string GetAreaName(uint index)
		{
			string s;
			// A stored rename wins; otherwise the level's table text is the name.
			if (m_areaNames.TryGetValue(index, out s))
				return s;
			return Ebene.GetTabletext(index);
		}

		public void SetAreaName(uint index, string name)
		{
			string old = GetAreaName(index);
			if (old == name)
				return;
			// Setting null or the table text removes the override, so m_areaNames only holds real
			// renames and only those are saved.
			if (name == null || name == Ebene.GetTabletext(index))
				m_areaNames.Remove(index);
			else
				m_areaNames[index] = name;
			RaiseChildComponentPropertyChanged(this[index], "Name", old, name);
		}

		#endregion

		#region Zeichnen

		/// <summary>
		/// Built anew for each draw. Zoom-dependent detail is ignored when UseZoomdependentDetails
		/// is off.
		/// </summary>
		internal MGeoDrawAreaStyle CreateGeoStyle(IStylingContext stylingContext)
		{
			MelraniaAreaStyle style = new MelraniaAreaStyle(this, stylingContext);
			style.ElementFilter = ElementFilter;
			style.IgnoreZoomLevel = !UseZoomdependentDetails;
			return style;
		}

		protected override void InternalDraw(DrawArgs dh)
		{
			TraceHelper.Assert(Ebene != null && Ebene.Valid);
			InitDrawingQuality();
			// Mask and graphics setup come before drawing. The finally block undoes them and
			// finishes partial painting even if DrawAreas throws.
			ApplyMask(dh);
			PrepareGraphics(dh);
			MGeoDrawAreaStyle style = CreateGeoStyle(dh.StylingContext);
			InitPartialPaint(dh, style);
			try
			{
				Ebene.DrawAreas(new MGeoDrawAreasArgs(dh.Graphics, style, Template, GetVisibilityLevel(dh.Graphics)));
			}
			finally
			{
				RestoreGraphics(dh);
				RemoveMask(dh);
				ReworkPartialPaint(style);
			}
		}

		#endregion

		#region ILayerElements

		LayerElementsRanges ILayerElements.Range
		{
			get { return LayerElementsRanges.Complete; }
		}

		public uint Count
		{
			get { return Ebene.GetAnzahlGebiete(); }
		}

		public object IndexToKey(uint n)
		{
			return Ebene.IndexToAreaID(n).ToString();
		}

		public override Type ElementType
		{
			get { return typeof(MelraniaAreaElement); }
		}

		public override Type KeyType
		{
			get { return typeof(string); }
		}

		public override ILayerElement this[uint n]
		{
			get
			{
				// NullIndex or any index at or beyond Count yields null. Each access creates a new
				// element object.
				if (n == MGeographie.NullIndex || n >= Count)
					return null;
				return new MelraniaAreaElement(n, this);
			}
		}

		public override ILayerElement this[object o]
		{
			get
			{
				if (o == null)
					return null;
				// The key is turned into text and then into an area ID, so any object whose
				// ToString gives a known area ID works. Unknown IDs give null.
				uint idx = Ebene.AreaIDToIndex(new MAreaID(o.ToString()));
				if (idx == MGeographie.NullIndex)
					return null;
				return new MelraniaAreaElement(idx, this);
			}
		}

		public IEnumerator GetEnumerator()
		{
			return new MelraniaElementsEnumerator(this);
		}

		#endregion

		public override ILayerElements Pick(PickArgs pickArgs)
		{
			if (pickArgs == null)
				throw new ArgumentNullException(nameof(pickArgs));
			MelraniaElementList res = new MelraniaElementList();
			if (!Ebene.Valid)
				return res;
			uint idx = Ebene.AreaFromPoint(pickArgs.Point);
			if (idx == MGeographie.NullIndex)
				return res;
			// When an element filter is set, it alone decides and the mask is not checked. The
			// mask applies only without a filter.
			IFilter filter = ElementFilter;
			if (filter != null)
			{
				if (!filter.Contains(Ebene.IndexToAreaID(idx).ToString()))
					return res;
			}
			else if (Mask != null && !MaskGeometryOps.Contains(Mask, pickArgs.Point))
			{
				return res;
			}
			res.Add(new MelraniaAreaElement(idx, this));
			return res;
		}

		public override RectangleF ParentPlacement
		{
			get { return Ebene.GetMyGeo().GetGstv(); }
		}

		public override string ToString()
		{
			return string.Format("{0} - {1}", LocalizedLayerName, Resources.Flaechen);
		}

		public IImage GetIcon(IconProviderArgs args)
		{
			// The icon fill is the representative colour of the first area brush that is set, else
			// the template's area colour or white. The outline is black inverted against the
			// background.
			Color fill = Template?.DefaultAreaColor ?? Color.White;
			if (m_areaBrushes != null)
			{
				foreach (Brush b in m_areaBrushes)
				{
					if (b != null)
					{
						fill = CommonBrush.GetRepresentativeColor(b);
						break;
					}
				}
			}
			return IconSupport.GetArealIcon(Color.Black.AutoInvert(args.BackColor), fill, args.Size, false);
		}

		#region Speicherung

		protected override void ReadLayerXml(LTXmlReaderHelper readerHelper)
		{
			uint count = Ebene.GetAnzahlGebiete();
			for (uint i = 0; i < count; i++)
			{
				string key = Ebene.IndexToAreaID(i).ToString();
				Brush b = readerHelper.Read<BrushSerializer>("AreaBrush_" + key, null)?.Brush;
				if (b != null)
				{
					if (m_areaBrushes == null)
						m_areaBrushes = new Brush[count];
					m_areaBrushes[i] = b;
				}
			}
			IEnumerable<string> names = readerHelper.ReadStringEnumerable("AreaNames", null);
			if (names != null)
			{
				foreach (string s in names)
				{
					// Entries have the form key, tab, name. For example "K\tNorth" renames the
					// area with ID K to "North". Entries without a tab or with an unknown ID are
					// skipped.
					int tab = s.IndexOf('\t');
					if (tab < 0)
						continue;
					uint idx = Ebene.AreaIDToIndex(new MAreaID(s.Substring(0, tab)));
					if (idx != MGeographie.NullIndex)
						m_areaNames[idx] = s.Substring(tab + 1);
				}
			}
		}

		protected override void WriteLayerXml(LTXmlWriterHelper writerHelper)
		{
			if (m_areaNames.Count > 0)
			{
				List<string> names = new List<string>();
				// Names are stored under the area key, not the index, so reading maps them back
				// through AreaIDToIndex.
				foreach (KeyValuePair<uint, string> kv in m_areaNames)
					names.Add(Ebene.IndexToAreaID(kv.Key).ToString() + "\t" + kv.Value);
				writerHelper.WriteStringEnumerable("AreaNames", names);
			}
			if (m_areaBrushes == null)
				return;
			// Only indices below both the array length and the area count are written, and null
			// entries are skipped.
			for (uint i = 0; i < m_areaBrushes.Length && i < Ebene.GetAnzahlGebiete(); i++)
			{
				if (m_areaBrushes[i] != null)
					writerHelper.Write("AreaBrush_" + Ebene.IndexToAreaID(i).ToString(), m_areaBrushes[i]);
			}
		}

		#endregion
	}
}
