/*
 * A map layer draws and hit-tests the area labels of one geo level, and it accepts a level only
 * when GetEbenentyp returns 1. Both InternalDraw and Pick build their text style through
 * CreateGeoStyle. Pick reuses the visibility level that the most recent draw computed. The layer
 * also acts as its own element collection, turning indexes and area ID strings into
 * MelraniaAreatextElement objects. All label positions can be read or written as one array, and
 * ResetLocations copies them from the standard template level into the current template.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Common.Graphics;
using BriveVik.Common.Hierarchy;
using BriveVik.Common.Interfaces;
using BriveVik.Common.PropertyGrid;
using BriveVik.Data.Matching;
using BriveVik.Data.Matching.Tags;
using BriveVik.Drawing;
using BriveVik.BrinoVik;
using BriveVik.BrinoVik.GeoStyles;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Providers.MELRANIA.Element;
using BriveVik.Maps.Providers.MELRANIA.HierarchieSupport;
using BriveVik.Maps.Providers.MELRANIA.MacroSupport;
using BriveVik.Maps.Providers.MELRANIA.Masks;
using BriveVik.Maps.Providers.MELRANIA.Properties;
using BriveVik.Maps.Providers.MELRANIA.Styles.Filtered;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Common.Logging;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Providers.MELRANIA.Layer {
	[HideNode]
	public class
		MelraniaAreatextLayer : MelraniaLogicalLayer, ILogicalAreatextLayer, ILayerElements, IAreaBasedMacroSupport, ILocalizableMacroSupport, ISimpleMaskable, IPickSupport, IIconProvider,
			ILocationResetable, IHierarchySupport {
		/// <summary>
		/// Backing field for AreaTextPaint; while it is null, CreateGeoStyle builds the plain
		/// filtered text style.
		/// </summary>
		protected AreaTextPaintHandler m_areaTextPaint = null;

		/// <summary>
		/// Statischer Konstruktor
		/// </summary>
		static MelraniaAreatextLayer() {
			// Runs once per type, before any instance exists, so Initializer is done before the
			// type is registered with the property descriptor provider.
			Initializer.Initialize();
			LtPropertySpecTypeDescriptionProvider.Register(typeof(MelraniaAreatextLayer));
		}
		/// <summary>
		/// Konstruktor
		/// </summary>
		public MelraniaAreatextLayer() {
			Ebene = null;
		}
		/// <summary>
		/// The level goes to the base constructor and is then assigned to Ebene as well.
		/// </summary>
		public MelraniaAreatextLayer(MGeoEbene ebene)
			: base(ebene) {
			Ebene = ebene;
		}
		public override ILayerElements Elements {
			get { return this; }
		}
		protected override bool IsValidEbene(MGeoEbene ebene) {
			return ebene != null && ebene.GetEbenentyp() == 1;
		}

		#region AreaTextpaint

		/// <summary>
		/// AreaTextPaint-Delegat gibt die Stelle an, an der Gebietstexte eine eigene Behandlung erfahren.
		/// </summary>
		public AreaTextPaintHandler AreaTextPaint {
			get { return m_areaTextPaint; }
			set {
				// Assigning the same handler again does nothing; any real change triggers a redraw
				// through RaiseInvalidated.
				if (m_areaTextPaint == value) return;
				m_areaTextPaint = value;
				RaiseInvalidated();
			}
		}

		#endregion

		internal MGeoDrawTextStyle CreateGeoStyle() {
			// Falls es ein(en) AreaTextPaint-Delegaten gibt, wird ein MelraniaDrawFilteredModifiedTextStyle verwendet.
			// Dieser unterstuetzt AreaTextPaint.
			MelraniaDrawFilteredTextStyle s = null;
			if (AreaTextPaint != null) {
				s = new MelraniaDrawFilteredModifiedTextStyle(this);
			}
			else {
				s = new MelraniaDrawFilteredTextStyle(this);
			}

			MelraniaAreaMask am = Mask as MelraniaAreaMask;
			// A compatible MelraniaAreaMask supplies its element filter; any other mask supplies
			// its raw Mask; with no mask, the style stays unfiltered.
			if (am != null && am.IsCompatibleTo(this)) s.ElementFilter = am.ElementFilter;
			else if (Mask != null) s.Mask = Mask.Mask;
			// Zoom-dependent details switched off means the style ignores the zoom level.
			s.IgnoreZoomLevel = !this.UseZoomdependentDetails;
			return s;
		}

		/// <summary>
		/// Holds the visibility level from the last InternalDraw so that Pick tests against the
		/// same level that was drawn; before the first draw it is SpecialVisibilities.Always.
		/// </summary>
		private float _lastUsedVisibility = SpecialVisibilities.Always;

		protected override void InternalDraw(DrawArgs dh) {
			TraceHelper.Assert(Ebene != null && Ebene.Valid);

			InitDrawingQuality();

			PrepareGraphics(dh);

			_lastUsedVisibility = GetVisibilityLevel(dh.Graphics);
			MGeoDrawTextStyle style = CreateGeoStyle();

			// InitPartialPaint is paired with ReworkPartialPaint in the finally block, so the
			// partial-paint state and the graphics set up by PrepareGraphics are undone even when
			// DrawTexts throws.
			InitPartialPaint(dh, style);
			try {
				var args = new MGeoDrawTextsArgs(dh.Graphics, style, Template, _lastUsedVisibility);
				Ebene.DrawTexts(args);
			}
			finally {
				ReworkPartialPaint(style);

				RestoreGraphics(dh);
			}

			// The original-position arrows are drawn after the graphics state has been restored.
			DrawOrgPosArrows(dh, true);
		}

		#region ILayerElements

		LayerElementsRanges ILayerElements.Range {
			get { return LayerElementsRanges.Generic; }
		}

		public uint Count {
			// Needs Ebene to be set, so a layer built with the parameterless constructor cannot be
			// counted.
			get { return Ebene.GetAnzahlGebiete(); }
		}

		public object IndexToKey(uint n) {
			return Ebene.IndexToAreaID(n);
		}

		public override Type ElementType {
			get { return typeof(MelraniaAreatextElement); }
		}

		public override Type KeyType {
			get { return typeof(string); }
		}

		public override ILayerElement this[uint n] {
			get {
				// The null index gives no element instead of an element with an invalid index.
				if (n == MGeographie.NullIndex) return null;
				return new MelraniaAreatextElement(n, this);
			}
		}

		public override ILayerElement this[object o] {
			get {
				if (o == null) return null;
				// Any key object is turned into an MAreaID through its string form; an ID that the
				// level does not know returns null.
				string s = o.ToString();
				MAreaID aid = new MAreaID(s);
				uint idx = Ebene.AreaIDToIndex(aid);
				if (idx != MGeographie.NullIndex) {
					return new MelraniaAreatextElement(idx, this);
				}
				return null;
			}
		}

		public IEnumerator GetEnumerator() {
			return new MelraniaElementsEnumerator(this);
		}

		#endregion

		#region IPickSupport

		public override ILayerElements Pick(PickArgs pickArgs) {
			if (pickArgs == null) throw new ArgumentNullException(nameof(pickArgs));

			MelraniaElementList res = new MelraniaElementList();

			// An invalid level gives an empty list, never null.
			if (!Ebene.Valid) return res;

			// Ignoring visibility forces bounding boxes to exist, and it also makes the style
			// ignore the zoom level.
			if (pickArgs.IgnoreVisibility)
				ForceBoundingBoxesAvailable();

			// With no measurement source the hit test gets null graphics; a graphics object that
			// was created is released in the finally block.
			IGraphics measureGraphics = pickArgs.MeasurementGraphicsSource?.CreateGraphics();
			MGeoDrawTextStyle style = CreateGeoStyle();
			style.IgnoreZoomLevel |= pickArgs.IgnoreVisibility;
			MHitResult hr;
			MGeoTextHitArgs cargs = new MGeoTextHitArgs(pickArgs.Point, measureGraphics, style, Template,
				_lastUsedVisibility);
			try {
				hr = Ebene.TextHit(cargs);
			}
			finally {
				pickArgs.MeasurementGraphicsSource?.ReleaseGraphics(measureGraphics);
			}

			// TextHit returns at most one hit, so the result holds zero or one element.
			if (hr != null) {
				res.Add(new MelraniaAreatextElement(hr.elementId, this));
			}

			return res;
		}

		#endregion

		#region IHierarchySupport

		/// <summary>
		/// Gibt die Region des Elements relativ zum übergeordneten Element an.
		/// </summary>
		public override RectangleF ParentPlacement {
			get { return Ebene.GetMyGeo().GetGstv(); }
		}

		#endregion

		public override string ToString() {
			return $"{LocalizedLayerName} - {Resources.Beschriftung}";
		}

		#region ILocalizableMacroSupport Members

		IMacroTranslation ILocalizableMacroSupport.GetMacroTranslation() {
			return MacroSupport.MacroSupport.GetMacroTranslation();
		}

		#endregion

		#region IMacroSupport Members

		IEnumerable<string> IMacroSupport.PredefinedMacros => MacroSupport.MacroSupport.GetPredefinedMacros(false);

		string IMacroSupport.DefaultMacro => MacroSupport.MacroSupport.DefaultMacro;

		#endregion

		#region IAreaBasedMacroSupport Members

		string IAreaBasedMacroSupport.GetPredefinedMacro(PredefinedMacroTypes pm) {
			return MacroSupport.MacroSupport.GetPredefinedMacro(pm);
		}

		#endregion

		#region ITagExpander Members

		IEnumerable<TagValuePair> ITagExpander.ExpandTags(object key, IEnumerable<Tag> tags) {
			return MacroSupport.MacroSupport.ExpandTags(this, key, tags);
		}

		#endregion

		#region IIconProvider Members

		public IImage GetIcon(IconProviderArgs args) {
			// Skip(1) chooses the second text representation; with fewer than two, a
			// black-on-transparent icon, inverted against the background colour, is returned.
			List<MTextdarstellung> textdarstellungen = GetTextdarstellungen(true);
			var textdarstellung = textdarstellungen.Skip(1).FirstOrDefault();
			if (textdarstellung == null) {
				return IconSupport.GetTextualIcon(Color.Black.AutoInvert(args.BackColor), Color.Transparent, args.Size, false);
			}

			// A transparent representation keeps the icon background transparent; otherwise its Hg
			// colour is inverted against the background.
			return IconSupport.GetTextualIcon(textdarstellung.Vg.AutoInvert(args.BackColor, (ColorExtensions.AutoInvertOptions) 1),
				textdarstellung.Transparent ? Color.Transparent : textdarstellung.Hg.AutoInvert(args.BackColor), args.Size, false);
		}

		#endregion

		/// <summary>
		/// Positions are listed in element enumeration order. The setter silently ignores null or a
		/// length mismatch: with 5 elements, a 4-point array changes nothing.
		/// </summary>
		protected internal PointF[] _AllTextLocations {
			get {
				var res = new PointF[Elements.Count];
				int n = 0;
				foreach (MelraniaAreatextElement element in Elements) {
					res[n++] = element.RepresentativePoint;
				}

				return res;
			}
			set {
				if (value == null || Elements.Count != (uint) value.Length) return;
				int n = 0;
				foreach (MelraniaAreatextElement element in Elements) {
					element.RepresentativePoint = value[n++];
				}
			}
		}

		public bool CanResetLocations() {
			return true;
		}

		/// <summary>
		/// The current positions are saved first so the property change can report both the old and
		/// the new arrays.
		/// </summary>
		public bool ResetLocations() {
			var oldValue = _AllTextLocations;

			// Die aktuellen Werte (aus der Standardtemplateebene) holen
			var standardAreaTextEbene = (MGeoAreaTemplateEbene) Ebene.GetMyStandardTemplateEbene();
			PointF[] myPositions = new PointF[standardAreaTextEbene.GetAnzahlGebietstexte()];
			for (uint i = 0; i < standardAreaTextEbene.GetAnzahlGebietstexte(); i++) {
				standardAreaTextEbene.GetAreatext(i, out myPositions[i]);
			}

			var areaTextEbene = (MGeoAreaTemplateEbene) Ebene.GetMyTemplateEbene(Template);
			// Only positions that both templates have are copied: with 10 standard texts and 8
			// current ones, indexes 0 to 7 are set.
			var nTxts = Math.Min(areaTextEbene.GetAnzahlGebietstexte(), (uint) myPositions.Length);
			for (uint i = 0; i < nTxts; i++) {
				areaTextEbene.SetAreatext(i, myPositions[i]);
			}

			RaiseInvalidated();

			// The getter is read again here, so the new value reflects the positions just written.
			RaiseComponentPropertyChanged(nameof(_AllTextLocations), oldValue, _AllTextLocations);

			return true;
		}


		public bool CanApplyFilterDefinedBy(object filterSource) {
			return _CanApplyFilterDefinedBy(filterSource);
		}

		/// <summary>
		/// Falls der Filter sich darauf ergaenzen laesst, die Bedingungen zur Unterdrueckung der Anzeige des Element hinzufuegen.
		/// </summary>
		public IFilter TransformFilterDefinedBy(object filterSource, IFilter elementFilter, IFilterFactory filterFactory) {
			return _TransformFilterDefinedBy(filterSource, elementFilter, filterFactory);
		}

		#region IHierarchySupport Members

		public HierarchicalRootNodeCollection GetRoots() {
			HierarchicalNode root = EbeneHierarchieSupport.GetRoot(Ebene);
			// The collection wraps the single root that EbeneHierarchieSupport returns for this
			// level.
			HierarchicalRootNodeCollection res = new HierarchicalRootNodeCollection(root);
			return res;
		}

		#endregion

		#region Originalpositionspfeile

		/// <summary>
		/// Der Stil zur Darstellung der Pfeile, die zu den Originalpositionen
		/// symbolischer Objektpositionen führen und deren Grundstein mit den
		/// besonderen Objektpositionen übereinstimmt.
		/// </summary>
		[CategoryRes("Originalpositionsanzeige")]
		[LtNestedObject]
		public ILinearStyle StylePosArrows {
			// Reads and writes go straight through to StylePosArrowsInternal, which InternalDraw
			// uses through DrawOrgPosArrows.
			get { return StylePosArrowsInternal; }
			set { StylePosArrowsInternal = value; }
		}

		#endregion

		#region IScaleDependentStyleSupport

		public override IEnumerable<IScaleDependentStyleDescription> GetScaleDependentStyleDescriptions() {
			// The text display type is requested, so only text style descriptions are returned for
			// this layer.
			return ScaleDependentStylesHelper.GetScaleDependentStyles(this,
				ScaleDependentStylesHelper.Darstellungstypen.Text);
		}

		#endregion
	}
}
