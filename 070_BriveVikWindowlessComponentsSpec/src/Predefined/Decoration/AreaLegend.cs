/*
 * AreaLegend builds a two-column grid legend for the areas of a geographic layer, with a color box
 * in column 0 and a text in column 1 for each listed area. InsertChildElements rebuilds all rows
 * from scratch. It runs from nearly every property setter, from the visible-element list's change
 * event and from Refresh. It also runs lazily from OnPerformLayout after a colored-element change
 * notification has marked the rows invalid. Areas are ordered by key or by name, filtered by
 * emptiness and partial visibility, and capped at MaxRows with an ellipsis row. WriteXml and
 * ReadXml keep the settings as attributes.
 */
namespace BriveVik.WindowlessComponents.Special.Predefined.Decoration {
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq;
	using System.Xml;

	using BriveVik.Common.Comparison;
	using BriveVik.Common.ComponentModel;
	using BriveVik.Common.Graphics;
	using BriveVik.Common.Hierarchy;
	using BriveVik.Common.PropertyGrid;
	using BriveVik.Common.TypeConverter;
	using BriveVik.Common.Xml;
	using BriveVik.Data.Matching;
	using BriveVik.Drawing;
	using BriveVik.Maps.Providers;
	using BriveVik.WindowlessComponents.Special.Predefined.Decoration.LegendComponents;
	using BriveVik.WindowlessComponents.Special.Predefined.Inseldarstellung.Notify;

	using IGeographicStructure = BriveVik.Maps.Providers.IGeographicStructure;
	using Properties = BriveVik.WindowlessComponents.Special.Properties;

	[HideChildNodes]
	[DefaultResourceClass(typeof(Properties.Resources))]
	public class AreaLegend : BaseMapLegend, IMacroSupportProvider, IIconProvider {
		public static string s_defCaption = Properties.Resources.Gebietslegende;
		public static string s_initialHeader = Properties.Resources.Gebietslegende_unverbunden;
		private static string s_defEllipsis = Properties.Resources.Ellipsis;

		static AreaLegend() {
			// ReSharper disable once StringLiteralTypo
			LtPropertySpecTypeDescriptionProvider.Register(typeof(AreaLegend));
		}

		#region Constructors

		/// <summary>
		/// Subscribing here means any change to the visible element keys rebuilds the rows at once,
		/// not through the layout pass.
		/// </summary>
		public AreaLegend() {
			Caption = s_defCaption;
			Header = s_initialHeader;
			m_visElemList.VisibleElementKeysChanged +=
				m_visElemList_VisibleElementKeysChanged;
		}

		#endregion Constructors
		protected override void CreateCustomSignatureScalingController() {
		}

		protected override void CreateCustomVisibilityController() {
		}

		public override void Dispose() {
			base.Dispose();
		}


		#region Public properties

		/// <summary>
		/// The Shape is disposed by the using block after the check, and a null Shape counts as
		/// empty.
		/// </summary>
		private static bool IsEmpty(ILayerElement lel) {
			using (var polygons = (lel as IPolygonBound).Shape) {
				return polygons == null || polygons.IsEmpty;
			}
		}

		/// <summary>
		/// Reuses or allocates the FixedRect at the given cell. Fill and appearance are always
		/// overwritten, but the inner border pen is set only on a freshly allocated box, so a
		/// reused box keeps whatever border it already had.
		/// </summary>
		protected virtual void InsertColorBox(int spalte, int zeile, Brush brush) {
			if (brush == null) {
				throw new ArgumentNullException("brush");
			}
			bool bDidAllocate;
			var frect = GetSubItem<FixedRect>(spalte, zeile, out bDidAllocate);
			frect.Fill = brush;
			frect.RectElementAppearance = m_defRectElementAppearance;
			if (bDidAllocate) {
				frect.Border = m_penInnerBorders;
			}
			SetChild(spalte, zeile, frect);
		}

		// Liefert den Sortierschlüssel eines Eintrags: die Nummer oder den Namen des Gebiets
		private object ElementSortCritSel(ILayerElement lel) {
			if (SortCriterium == SortCriteria.SortByKey) {
				return lel.Key;
			}
			var named = lel as INameProperty;
			if (named != null) {
				if (!(lel.Key is DBNull)) {
					return named.Name;
				}
				return string.Empty;
			}
			return lel.Key;
		}

		/// <summary>
		/// A single pass over adjacent pairs using the same selector and comparer as
		/// GetElementsSorted. It returns true for zero or one element.
		/// </summary>
		private bool ElementsAreSorted(GeographicLayer gl) {
			var elems = ((IGeographicStructure)gl.LogicalLayer).Elements;
			for (uint i = 1; i < elems.Count; i++) {
				if (LTGeneralKeyComparer.Instance.Compare(ElementSortCritSel(elems[i - 1]), ElementSortCritSel(elems[i])) > 0) {
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Returns an empty array when the layer has no elements. It returns the original sequence
		/// when it is already in order and skips the sort. Otherwise it returns a deferred OrderBy,
		/// which sorts again each time it is enumerated.
		/// </summary>
		private IEnumerable<ILayerElement> GetElementsSorted(GeographicLayer gl) {
			if (gl == null) {
				throw new ArgumentNullException("gl");
			}
			var allElems = ((IGeographicStructure)gl.LogicalLayer).Elements.Cast<ILayerElement>();
			if (allElems.FirstOrDefault() == null) {
				return new ILayerElement[0];
			}
			if (ElementsAreSorted(gl)) {
				return allElems;
			}
			return allElems.OrderBy(ElementSortCritSel, LTGeneralKeyComparer.Instance);
		}

		/// <summary>
		/// The old notifier is detached before anything else, so a changed root or layer leaves no
		/// stale subscription. The finally block runs on every early return too: it always ends the
		/// init, forces a Rebuild and marks the rows valid.
		/// </summary>
		protected override void InsertChildElements() {
			((WindowlessComponent)this).BeginInit();
			Rows.Clear();
			if (m_currentChangeNotifier != null) {
				m_currentChangeNotifier.ColoredElementChanged -= new EventHandler(m_currentChangeNotifier_ColoredElementChanged);
				m_currentChangeNotifier = null;
			}
			try {
				if (LegendRoot == null) {
					return;
				}
				var gl = LegendRoot as GeographicLayer;
				var sortedElems = GetElementsSorted(gl);
				// The rows are only built if the first sorted element is an IColoredElement,
				// because its ChangeNotifier is the fallback when the layer itself does not
				// notify.
				var firstOrDefault = sortedElems.FirstOrDefault() as IColoredElement;
				var nEntries = 0;
				if (firstOrDefault == null) {
					return;
				}
				var changenot = gl as IColoredElementChangedNotifier;
				if (changenot != null) {
					m_currentChangeNotifier = changenot;
				}
				else {
					m_currentChangeNotifier = firstOrDefault.ChangeNotifier;
				}
				if (m_currentChangeNotifier != null) {
					m_currentChangeNotifier.ColoredElementChanged += new EventHandler(m_currentChangeNotifier_ColoredElementChanged);
				}
				foreach (var lv in sortedElems) {
					// An area is listed only if it is non-empty (or empty areas are shown) and,
					// when ShowOnlyMaskedAreas is true, only if it is PartiallyVisible.
					if (ShowEmptyAreas || !IsEmpty(lv)) {
						if (ShowOnlyMaskedAreas == false || lv.PartiallyVisible) {
							var gr = new GridRow();
							gr.PreferredHeight = m_font.Size;
							Rows.Add(gr);
							// The row is added before the cap check, so the extra row becomes the
							// ellipsis row with no color box. With MaxRows 50, that gives 50 area
							// rows plus one ellipsis row. A null MaxRows never equals an int, so
							// there is then no cap.
							if (nEntries == MaxRows) {
								ClearChild(0, gr.Index);
								InsertTextBox(1, gr.Index, Ellipsis);
								return;
							}
							var frn = lv as IColoredElement;
							if (frn != null) {
								// Da bei der Inseldarstellung ausserhalb der Insel keine Brush angelegt ist, muss die Gebietslegende Angepasst werden..
								var brush = GetBrush(frn);
								if (brush == null) {
									brush = Brushes.Transparent;
							}
								InsertColorBox(0, gr.Index, brush);
								string txt;
								// With macro support the stored format is resolved against the
								// element's key, otherwise the element's ToString is used.
								// Newlines are stripped unless UseNewLines is set.
								if (MacroSupport != null) {
									txt = MacroSupport.ResolveMacros(m_textFormat, lv.Key);
								} else {
									txt = lv.ToString();
								}
								if (UseNewLines == false) {
									txt = txt.RemoveNewlinesSpecial();
								}
								InsertTextBox(1, gr.Index, txt);
								nEntries++;
							}
						}
					}
				}
			}
			finally {
				((WindowlessComponent)this).EndInit();
				Rebuild(); // zwangsweise aktualisieren//
				m_bChildElementsValid = true;
			}
		}

		/// <summary>
		/// The change handler only clears the valid flag and invalidates the layout, so the actual
		/// rebuild happens here after the base layout.
		/// </summary>
		protected override bool OnPerformLayout() {
			var bRet = base.OnPerformLayout();
			if (!m_bChildElementsValid) {
				InsertChildElements();
			}
			return bRet;
		}

		private void m_currentChangeNotifier_ColoredElementChanged(object sender, EventArgs e) {
			m_bChildElementsValid = false;
			InvalidateLayout();
		}

		/// <summary>
		/// Virtual so subclasses can pick another brush. A null result is replaced by a transparent
		/// brush at the caller.
		/// </summary>
		protected virtual Brush GetBrush(IColoredElement elem) {
			if (elem == null)
				return null;
			return elem.Brush;
		}


		[CategoryRes("Sonstiges")]
		[LTPropertyRes("MaxRows", Order = 98)]
		[RefreshProperties(RefreshProperties.All)]
		public int? MaxRows {
			get {
				return m_maxRows;
			}
			set {
				if (m_maxRows == value) {
					return;
				}
				var oldvalue = m_maxRows;
				m_maxRows = value;
				InsertChildElements();
				RaisePropertyChanged("MaxRows", oldvalue, m_maxRows);
			}
		}

		/// <summary>
		/// Named as the Condition of the Ellipsis property, so the ellipsis text is offered only
		/// while a cap is set.
		/// </summary>
		public bool ShowEllipsis => m_maxRows != null;

		[CategoryRes("Sonstiges")]
		[LTPropertyRes("EllipsisText", Condition = "ShowEllipsis", Order = 99)]
		public string Ellipsis {
			get {
				return m_ellipsis;
			}
			set {
				if (Ellipsis == value) {
					return;
				}
				var oldvalue = m_ellipsis;
				m_ellipsis = value;
				InsertChildElements();
				RaisePropertyChanged("Ellipsis", oldvalue, m_ellipsis);
			}
		}

		
		[CategoryRes("Sonstiges")]
		[LTPropertyRes("Zeilenumbrüche", Order = 100)]
		public bool UseNewLines {
			get {
				return m_bUseNewLines;
			}
			set {
				if (UseNewLines == value) {
					return;
				}
				var oldvalue = m_bUseNewLines;
				m_bUseNewLines = value;
				InsertChildElements();
				RaisePropertyChanged("UseNewLines", oldvalue, m_bUseNewLines);
			}
		}

		
		[CategoryRes("Sonstiges")]
		[LTPropertyRes("LeereGebieteAuflisten", Order = 97)]
		[TypeConverterAttribute(typeof(BoolVisibleTypeConverter))]
		public bool ShowEmptyAreas {
			get {
				return m_bShowEmptyAreas;
			}
			set {
				if (m_bShowEmptyAreas == value) {
					return;
				}
				m_bShowEmptyAreas = value;
				InsertChildElements();
				RaisePropertyChanged("ShowEmptyAreas", !m_bShowEmptyAreas, m_bShowEmptyAreas);
			}
		}
		#region Gebietsauswahl
		public enum SortCriteria {
			SortByKey,
			SortByName
		}

		public class SortCriteriaConverter : KlartextTypeConverter {
			#region Constructors

			public SortCriteriaConverter()
				: base(new object[] { SortCriteria.SortByKey, SortCriteria.SortByName },
						   new[] { Properties.Resources.Nummer, Properties.Resources.Name }) {
			}
			#endregion Constructors
		}

		
		[CategoryRes("Sonstiges")]
		[LTPropertyRes("Gebietsauswahl", Order = 98)]
		[TypeConverterAttribute(typeof(ShowOnlyMaskedAreasConverter))]
		public bool ShowOnlyMaskedAreas {
			get {
				return m_bShowOnlyMaskedAreas;
			}
			set {
				if (m_bShowOnlyMaskedAreas == value) {
					return;
				}
				m_bShowOnlyMaskedAreas = value;
				InsertChildElements();
				RaisePropertyChanged("ShowOnlyMaskedAreas", !m_bShowOnlyMaskedAreas, m_bShowOnlyMaskedAreas);
			}
		}

		public class ShowOnlyMaskedAreasConverter : BoolTypeConverter {
			#region Constructors

			public ShowOnlyMaskedAreasConverter()
				: base(Properties.Resources.NurInDerInseldarstellungEnthalteneGebiete, Properties.Resources.AlleGebiete) {
			}
			#endregion Constructors
		}

		#endregion Gebietsauswahl
		/// <summary>
		/// Nummer oder Name-Sortierung
		/// </summary>
		[CategoryRes("Sonstiges")]
		[LTPropertyRes("SortierenNach", Order = 99)]
		[TypeConverter(typeof(SortCriteriaConverter))]
		public SortCriteria SortCriterium {
			get {
				return m_sortCrit;
			}
			set {
				var oldvalue = m_sortCrit;
				m_sortCrit = value;
				InsertChildElements();
				RaisePropertyChanged("SortCriterium", oldvalue, m_sortCrit);
			}
		}

		#endregion Public properties

		#region Protected properties

		protected override string DefCaption => s_defCaption;

		protected override string InitialHeader => s_initialHeader;

		protected override bool ListenToInvalidatedEvent {
			get {
				return false;
			}
		}
		#endregion Protected properties

		#region Private properties
		RectElementAppearance m_defRectElementAppearance = new RectElementAppearance();

		/// <summary>
		/// Default cap of 50 rows, the same fallback ReadXml uses when the attribute is missing.
		/// </summary>
		System.Nullable<int> m_maxRows = 50;

		bool m_bUseNewLines = false;

		string m_ellipsis = s_defEllipsis;

		bool m_bShowEmptyAreas = true;
		bool m_bShowOnlyMaskedAreas = true;

		SortCriteria m_sortCrit;

		VisibleElementList m_visElemList = new VisibleElementList();

		/// <summary>
		/// False until the first rebuild finishes. It is cleared again by the colored-element
		/// change handler.
		/// </summary>
		bool m_bChildElementsValid = false;

		/// <summary>
		/// Kept so the subscription can be removed at the start of the next rebuild.
		/// </summary>
		IColoredElementChangedNotifier m_currentChangeNotifier;

		protected GridColumn gcSample = new GridColumn();
		protected GridColumn gcBezeichnung = new GridColumn();
		protected float m_cgSampleWidthFactor = 1.5f;

		#endregion P rivate properties

		#region Private methods
		/// <summary>
		/// The visible element list is detached before the root changes. AfterSetNewRoot attaches
		/// the new root, which is null if it is not a GeographicLayer.
		/// </summary>
		protected override void BeforeSetNewRoot() {
			// Wird aufgerufen, bevor LegendRoot gesetzt wird
			m_visElemList.Layer = null;
			base.BeforeSetNewRoot();
		}

		protected override void AfterSetNewRoot() {
			// Wird aufgerufen, nachdem LegendRoot gesetzt wurde.
			base.AfterSetNewRoot();
			m_visElemList.Layer = LegendRoot as GeographicLayer;
		}

		private void m_visElemList_VisibleElementKeysChanged(object sender, EventArgs e) {
			InsertChildElements();
		}
		#endregion Private methods

		#region Additional methods

		public override IImage GetIcon(IconProviderArgs args) {
			return GetStaticIcon(args);
		}

		/// <summary>
		/// The geographic area name is written from the current layer's area, so ReadXml can
		/// restore it into m_GeographicAreaName for the lookup in GetMasterEnumerator.
		/// </summary>
		public override void WriteXml(XmlWriter writer) {
			var helper = new LTXmlWriterHelper(writer);
			helper.WriteAttributeString("EllipsisText", Ellipsis);
			// A null MaxRows writes an empty attribute, which reads back as "no cap".
			if (m_maxRows.HasValue) {
				helper.WriteAttributeString("MaxRows", m_maxRows.Value);
			} else {
				helper.WriteAttributeString("MaxRows", string.Empty);
			}
			helper.WriteAttributeString("UseNewLines", UseNewLines);
			helper.WriteAttributeString("MacroText", MacroText);
			helper.WriteAttributeString("ShowEmptyAreas", ShowEmptyAreas);
			helper.WriteAttributeString("ShowOnlyMaskedAreas", ShowOnlyMaskedAreas);
			var gl = LegendRoot as GeographicLayer;
			helper.WriteAttributeString("GeographicAreaName", gl?.GeographicArea?.Name);
			helper.WriteEnumValue("DefRectElementAppearance", DefRectElementAppearance);
			helper.WriteEnumValue("SortCriterium", SortCriterium);
			helper.WriteBaseClass(base.WriteXml);
		}

		/// <summary>
		/// Most settings go straight into their fields to avoid setter rebuilds, but Ellipsis and
		/// SortCriterium use their setters, which call InsertChildElements. XmlReader.GetAttribute
		/// returns null for a missing attribute. So an empty MaxRows attribute means no cap, while
		/// a missing one goes to the helper with 50 as the default. ShowOnlyMaskedAreas falls back
		/// to false, although the field starts as true.
		/// </summary>
		public override void ReadXml(XmlReader reader) {
			var helper = new LTXmlReaderHelper(reader);
			PreventRebuild = true;
			Ellipsis = helper.GetAttribute("EllipsisText", Ellipsis);
			m_maxRows = reader.GetAttribute("MaxRows") == string.Empty ? (int?)null : helper.GetAttribute<int?>("MaxRows", 50);
			m_bUseNewLines = helper.GetAttribute("UseNewLines", UseNewLines);
			m_bShowEmptyAreas = helper.GetAttribute("ShowEmptyAreas", ShowEmptyAreas);
			m_bShowOnlyMaskedAreas = helper.GetAttribute("ShowOnlyMaskedAreas", false);
			MacroText = helper.GetAttribute("MacroText", s_defaultFormat);
			m_GeographicAreaName = helper.GetAttribute("GeographicAreaName", "");
			DefRectElementAppearance = helper.GetEnumValue<RectElementAppearance>("DefRectElementAppearance");
			SortCriterium = helper.GetEnumValue("SortCriterium", SortCriteria.SortByKey);
			helper.ReadElements(base.ReadXml);
			PreventRebuild = false;
		}

		[CategoryRes("Darstellung")]
		public string MacroText {
			// The setter neither rebuilds the rows nor raises a change; the new format takes
			// effect at the next rebuild.
			get {
				return m_textFormat;
			}
			set {
				m_textFormat = value;
			}
		}

		private static string s_defaultFormat = "[Standardbeschriftung]";
		
		private string m_textFormat = s_defaultFormat;

		internal string m_GeographicAreaName;

		[CategoryRes("Darstellung")]
		[LTPropertyRes("Form")]
		[TypeConverterAttribute(typeof(SymbolAnalysisRectElementAppearanceTypeConverter))]
		public virtual RectElementAppearance DefRectElementAppearance {
			get {
				return m_defRectElementAppearance;
			}
			set {
				if (m_defRectElementAppearance == value) {
					return;
				}
				var oldvalue = m_defRectElementAppearance;
				m_defRectElementAppearance = value;
				InsertChildElements();
				RaisePropertyChanged("DefRectElementAppearance", oldvalue, m_defRectElementAppearance);
			}
		}

		/// <summary>
		/// Without a layer root, the area is found in the container by the name read from XML.
		/// Otherwise the layer's own area is used. An empty list is returned when no area is found.
		/// </summary>
		public IEnumerable<GeographicLayer> GetMasterEnumerator(ILTContainer root,
																WindowlessComponent lroot) {
			var g = lroot == null ?
				(GeographicArea)root.FindComponentByName(m_GeographicAreaName) : (lroot as GeographicLayer).GeographicArea;
			if (g == null) {
				return new List<GeographicLayer>();
			}
			return IColoredLayers(g);
		}

		/// <summary>
		/// Yields only the layers of the area whose logical layer is an IColoredLayer.
		/// </summary>
		public IEnumerable<GeographicLayer> IColoredLayers(GeographicArea ga) {
			return ga.FindByType<GeographicLayer>(false).Where(c => c.LogicalLayer is IColoredLayer);
		}

		public void Refresh() {
			InsertChildElements();
		}

		IImage IIconProvider.GetIcon(IconProviderArgs args) {
			return GetStaticIcon(args);
		}

		/// <summary>
		/// Both GetIcon implementations route here. The icon is built from a XAML resource at the
		/// requested size and back color.
		/// </summary>
		public static IImage GetStaticIcon(IconProviderArgs args) {
			return IconHelper.GeticonFromXamlDef(typeof(AreaLegend).FullName, Properties.Resources.GebietslegendeXaml, args.Size, args.BackColor);
		}
		#endregion Additional methods
	}
}
