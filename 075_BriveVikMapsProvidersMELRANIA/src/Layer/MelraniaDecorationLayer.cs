/*
 * Presents the free objects of one MGeoEbene's active template layer as the elements of a
 * decoration layer. It draws them, hit-tests them for picking, and exposes them by position and by
 * MAreaID key through a lazily built, sorted list of ids. Elements can be added, given a new id,
 * or moved back to the locations of the standard template layer. Two caches are shared by these
 * paths: the id list and the symbol-usage flag, both cleared by InvalidateKeyToIndex after any
 * change to the set or ids of objects. Draw records the visibility level that a later Pick reuses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Common.Graphics;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Drawing;
using BriveVik.BrinoVik;
using BriveVik.BrinoVik.GeoStyles;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Providers.MELRANIA.Element;
using BriveVik.Maps.Providers.MELRANIA.Layer.Internal;
using BriveVik.Maps.Providers.MELRANIA.Properties;
using BriveVik.Maps.Providers.MELRANIA.Styles.DrawAll;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Maps.Providers.SpecialSupports;
using System.Collections;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Providers.MELRANIA.Layer
{
	/// <summary>
	/// Implements an <see cref="ILogicalDecorationLayer"/> for the MELRANIA data model
	/// </summary>
	[Common.Hierarchy.HideNode]
	public class MelraniaDecorationLayer : MelraniaLogicalLayer, ILogicalDecorationLayer, ILayerElements, IIconProvider, ILocationResetable, ISupportsAddElements {
		/// <summary>
		/// Runs once per type before first use, registering the property type description provider
		/// for this class.
		/// </summary>
		static MelraniaDecorationLayer() {
			Initializer.Initialize();
			LtPropertySpecTypeDescriptionProvider.Register(typeof(MelraniaDecorationLayer));
		}

		/// <summary>
		/// Ebene stays null here, so Draw returns at once until a layer is assigned.
		/// </summary>
		public MelraniaDecorationLayer() {
			Ebene = null;
		}

		public MelraniaDecorationLayer(MGeoEbene ebene)
			: base(ebene) {
			Ebene = ebene;
		}

		/// <inheritdoc />
		protected override bool IsValidEbene(MGeoEbene ebene) {
			// Only layers whose GetEbenentyp returns 4 are accepted; null is rejected.
			return ebene != null && ebene.GetEbenentyp() == 4;
		}
		/// <summary>
		/// Visibility level from the most recent Draw, reused by Pick so hit testing matches what
		/// was drawn; before any draw it holds SpecialVisibilities.Always.
		/// </summary>
		private float _lastUsedVisibility = SpecialVisibilities.Always;
		/// <summary>
		/// Three-state cache for UsesSymbols: 0 means no symbols, 1 means symbols, 2 means not yet
		/// computed.
		/// </summary>
		private byte m_btUsesSymbols = 2;

		/// <summary>
		/// Must run after any change to the template layer's objects or ids, otherwise positions
		/// from IndexToKey, KeyToIndex and the indexer go stale.
		/// </summary>
		private void InvalidateKeyToIndex() {
			m_idToKey = null;
			m_btUsesSymbols = 2;
		}
		/// <summary>
		/// Ids of the active template layer's free objects in ascending order, so KeyToIndex can
		/// binary search; null means not built yet.
		/// </summary>
		private List<MAreaID> m_idToKey;

		public override ILayerElements Elements {
			get {
				return this;
			}
		}

		/// <summary>
		/// A new style is built on every access: zoom levels are ignored when zoom-dependent
		/// details are off, and the full mask is converted to a poly-polygon.
		/// </summary>
		internal MGeoDrawFreeobjectStyle GeoStyle {
			get {
				MelraniaDrawAllFreeobjectStyle _s = new MelraniaDrawAllFreeobjectStyle();
				_s.IgnoreZoomLevel = !UseZoomdependentDetails;
				_s.Mask = MaskGeometryOps.ToPolyPolygon(this.Mask);
				return _s;
			}
		}

		protected override int GetPreferredZOrderBlock() {
			return 4000;
		}

		/// <summary>
		/// Unlike GeoStyle, a finite mask is reduced to its bounding rectangle; Pick then tests
		/// each hit's center against the exact mask. A null or infinite mask leaves the style
		/// unmasked.
		/// </summary>
		private MGeoDrawFreeobjectStyle GetRectangularMaskedStyle() {
			MelraniaDrawAllFreeobjectStyle _s = new MelraniaDrawAllFreeobjectStyle();
			_s.IgnoreZoomLevel = !UseZoomdependentDetails;
			if (Mask != null && !Mask.IsInfinite) {
				// insert mask in style:
				_s.Mask = new BriveVik.Geometry.PolygonF(Mask.Mask.BoundingBox);
			}
			return _s;
		}

		protected override void InternalDraw(DrawArgs drawArgs) {
			TraceHelper.Assert(Ebene != null && Ebene.Valid);
			Draw(drawArgs, true);
		}

		#region overrides

		/// <summary>
		/// The visibility level is read after PrepareGraphics and stored before drawing. The
		/// finally block restores graphics even if DrawFreeObjects throws, and the position arrows
		/// are drawn only after that restore.
		/// </summary>
		protected internal void Draw(DrawArgs dh, bool bDrawOrgPosArrows) {
			if (Ebene == null || !Ebene.Valid) {
				return;
			}
			InitDrawingQuality();
			// prepare graphics state:
			PrepareGraphics(dh);
			_lastUsedVisibility = GetVisibilityLevel(dh.Graphics);
			try {
				// draw it:
				Ebene.DrawFreeObjects(new MGeoDrawFreeobjectsArgs(dh.Graphics, GeoStyle, Template, 
					_lastUsedVisibility));
			}
			finally {
				// restore graphics state:
				RestoreGraphics(dh);
			}
			if (bDrawOrgPosArrows)
				DrawOrgPosArrows(dh, true);
		}

		protected override bool ShouldShowEntityNameProps() {
			return true;
		}

		#endregion

		#region ILayerElements Members

		LayerElementsRanges ILayerElements.Range {
			get {
				return LayerElementsRanges.None;
			}
		}

		#region ICollection Members


		/// <summary>
		/// Returns 0 when the template layer is not an MGeoFreeTemplateEbene.
		/// </summary>
		public uint Count {
			get {
				// use template:
				uint iCount = 0;
				var _eb = Ebene.GetMyTemplateEbene(Template) as MGeoFreeTemplateEbene;
				iCount = _eb?.GetFreeObjectCount() ?? 0;
				return iCount;
			}
		}
		#endregion

		#region IList Members

		#region IListOps implementation

		/// <summary>
		/// Copies ids in storage order and sorts only when an out-of-order neighbour pair exists;
		/// for ids 3, 7, 5 the pair 7 &gt; 5 triggers a sort to 3, 5, 7. Element index n is
		/// therefore the n-th smallest id, whatever the storage order.
		/// </summary>
		protected void CreateIdToKeyMapping() {
			MGeoFreeTemplateEbene _fteb = (MGeoFreeTemplateEbene)Ebene.GetMyTemplateEbene(Template);
			var _fos = (System.Collections.ArrayList)_fteb.FreeObjects;
			m_idToKey = new List<MAreaID>(_fos.Count);
			for (int i = 0; i < _fos.Count; i++) {
				m_idToKey.Add(((MGeoFreeObject)_fos[i]).GetID());
			}

			// check for sortedness and sort if necessary:
			bool _bIsOrderedMapping = true;
			for (int i = 1; i < m_idToKey.Count; i++) {
				if (m_idToKey[i - 1].CompareTo(m_idToKey[i]) > 0) {
					_bIsOrderedMapping = false;
					break;
				}
			}
			if (!_bIsOrderedMapping) {
				// reorder:
				m_idToKey.Sort();
			}
		}

		/// <summary>
		/// An index at or beyond the list length makes the List indexer throw.
		/// </summary>
		public object IndexToKey(uint n) {
			if (m_idToKey == null) {
				CreateIdToKeyMapping();
			}
			return m_idToKey[(int)n];
		}

		public uint KeyToIndex(MAreaID aid) {
			if (m_idToKey == null) {
				CreateIdToKeyMapping();
			}
			// BinarySearch depends on the ascending order from CreateIdToKeyMapping; an id that is
			// not present yields uint.MaxValue.
			int _n = m_idToKey.BinarySearch(aid);
			if (_n < 0) {
				return uint.MaxValue;
			}
			return (uint)_n;
		}

		#endregion

		/// <inheritdoc />
		protected override void AfterChangePhysicalMap(MGeoEbene ebAlt, MGeoEbene ebNeu) {
			// The cached ids belong to the old layer, so they are dropped after the base switch.
			base.AfterChangePhysicalMap(ebAlt, ebNeu);
			// invalidate mapping:
			InvalidateKeyToIndex();
		}

		public override ILayerElement this[uint n] {
			get {
				if (m_idToKey == null) {
					CreateIdToKeyMapping();
				}
				// The id is turned into a string and resolved through the object indexer, which
				// parses it back to a long.
				return this[m_idToKey[(int)n].ToString()];
			}
		}
		#endregion
		#endregion

		#region IDictionary Members

		public override Type ElementType {
			get {
				return typeof(MelraniaDecorationElement);
			}
		}

		public override Type KeyType {
			get {
				return typeof(MAreaID);
			}
		}

		/// <summary>
		/// Null, DBNull or an empty string gives null, and so does a string that does not parse as
		/// a long; "42" becomes MAreaID(42), and MelraniaDecorationElement.TryCreate decides the
		/// result.
		/// </summary>
		public override ILayerElement this[object o] {
			get {
				if (o.IsNullOrDBNullOrEmptyString()) {
					return null;
				}
				string _str = o.ToString();
				long _id;
				if (!long.TryParse(_str, out _id)) {
					return null;
				}
				MAreaID _aid = new MAreaID(_id);
				return MelraniaDecorationElement.TryCreate(_aid, this);
			}
		}

		#endregion

		#region IEnumerable Members

		public IEnumerator GetEnumerator() {
			return new MelraniaElementsEnumerator(this);
		}

		#endregion
		#region IPickSupport Members

		/// <summary>
		/// Hit-tests with a temporary graphics object from the measurement source. A null argument
		/// throws, an invalid layer gives an empty list, and a missing graphics source asserts and
		/// gives an empty list.
		/// </summary>
		public override ILayerElements Pick(PickArgs pickArgs) {
			if (pickArgs == null) {
				throw new ArgumentNullException(nameof(pickArgs));
			}

			MelraniaElementList _retval = new MelraniaElementList();
			if (!Ebene.Valid) {
				return _retval;
			}
			var _gr = pickArgs.MeasurementGraphicsSource?.CreateGraphics();
			if (_gr == null) {
				TraceHelper.Assert(false);
				return _retval;
			}
			// Bounding boxes are forced when visibility is ignored, so objects not drawn recently
			// can still be hit.
			if (pickArgs.IgnoreVisibility) {
				ForceBoundingBoxesAvailable();
			}
			var _args = new DrawArgs(_gr, pickArgs.StylingContext);
			PrepareGraphics(_args);
			try {
				MGeoDrawFreeobjectStyle _style = GetRectangularMaskedStyle();
				MGeoFreeTemplateEbene ebene = (MGeoFreeTemplateEbene)Ebene.GetMyTemplateEbene(Template);

				MAreaID aidAlt = null;
				// Picks that ignore visibility must also find objects hidden at the current zoom;
				// otherwise the zoom setting from GetRectangularMaskedStyle stays, as in drawing.
				_style.IgnoreZoomLevel |= pickArgs.IgnoreVisibility; // ignore visibility
				MGeoFreeobjectHitArgs _mghiargs = new MGeoFreeobjectHitArgs(
					pickArgs.Point, _gr, _style, Template, _lastUsedVisibility);
				// Each FreeObjectHit call continues after the previous hit id, and the loop ends
				// on null. aidAlt is updated before the mask checks, so hits skipped by continue
				// still move the search forward instead of repeating.
				while (true) {
					var _hitResult = Ebene.FreeObjectHit(_mghiargs, aidAlt);
					if (_hitResult == null) {
						break;
					}
					aidAlt = _hitResult.elementAid;
					if (Mask != null) {
						MGeoFreeObject _go = ebene.GetFreiesObjekt(_hitResult.elementAid);
						if (_go == null) {
							continue;
						}
						if (!MaskGeometryOps.Contains(Mask, _go.GetMittelpunkt())) {
							continue;
						}
					}
					_retval.Add(new MelraniaDecorationElement(_hitResult.elementAid, this));
				}
			}
			finally {
				// Always restores the graphics state and returns the graphics object to its
				// source, even if hit testing throws.
				RestoreGraphics(_args);
				_args = null;
				pickArgs.MeasurementGraphicsSource?.ReleaseGraphics(_gr);
			}
			return _retval;
		}

		#endregion

		/// <inheritdoc />
		public override RectangleF ParentPlacement {
			get { return Ebene.GetMyGeo().GetGstv(); }
		}

		public override string ToString() {
			return LocalizedLayerName;
		}

		/// <summary>
		/// True at the first MGeoFreeStadtsymbol whose symbol presentation is above 0, or at any
		/// MGeoFreesymbol; the result is cached until InvalidateKeyToIndex.
		/// </summary>
		public bool UsesSymbols {
			get {
				// temporary caching:
				if (m_btUsesSymbols < 2) {
					return m_btUsesSymbols != 0;
				}

				// not cached yet:
				bool _bResult = false;
				MGeoFreeTemplateEbene _ebene = (MGeoFreeTemplateEbene)Ebene.GetMyTemplateEbene(Template);
				foreach (MGeoFreeObject _fo in _ebene.FreeObjects) {
					if (_fo as MGeoFreeStadtsymbol != null) {
						MGeoFreeStadtsymbol _fstadtsym = (MGeoFreeStadtsymbol)_fo;
						if (_fstadtsym.GetSymboldarstellung() > 0) {
							_bResult = true;
							break;
						}
					}
					if (_fo as MGeoFreesymbol != null) {
						_bResult = true;
						break;
					}
				}
				m_btUsesSymbols = _bResult ? (byte)1 : (byte)0;
				return _bResult;
			}
		}

		/// <summary>
		/// An empty layer gets a black icon inverted against the back color. Otherwise the first
		/// element's text and symbol presentations give the colors, and a presentation with id 0 is
		/// treated as absent, passing a null color.
		/// </summary>
		public IImage GetIcon(IconProviderArgs args) {
			if (Elements.Count == 0) {
				return IconSupport.GetLabelledPointIcon(Color.Black.AutoInvert(args.BackColor), 
					Color.Black.AutoInvert(args.BackColor), args.Size);
			}
			var _fo = Elements[0] as MelraniaDecorationElement;
			MTextdarstellung _tdar = Template.GetTextdarstellung(_fo.GetTextdarstellung(true));
			if (_tdar.m_wID == 0) {
				_tdar = null;
			}
			Color _clrText = IconHelper.AutoInvert(_tdar?.Vg, Color.Transparent, args.BackColor);
			MSymboldarstellung _sdar = Template.GetSymboldarstellung(_fo.GetSymboldarstellung(true));
			if (_sdar.m_wID == 0) {
				_sdar = null;
			}
			Color _clrSymbol = IconHelper.AutoInvert(_sdar?.Vg, Color.Transparent, args.BackColor);
			return IconSupport.GetLabelledPointIcon(_clrText, _clrSymbol, args.Size);
		}
		public bool CanResetLocations() {
			return true;
		}
		/// <summary>
		/// Copies each center point from the standard template layer to the object with the same id
		/// in the active template layer. Objects missing from the standard layer keep their
		/// location; listeners are then invalidated.
		/// </summary>
		public bool ResetLocations() {
			MGeoFreeTemplateEbene _standard = (MGeoFreeTemplateEbene)Ebene.GetMyStandardTemplateEbene();
			Dictionary<MAreaID, PointF> _standardLocations = new Dictionary<MAreaID, PointF>((int)_standard.GetFreeObjectCount());
			foreach (MGeoFreeObject _mgfo in _standard.FreeObjects) {
				_standardLocations[_mgfo.GetID()] = _mgfo.GetMittelpunkt();
			}
			MGeoFreeTemplateEbene _active = (MGeoFreeTemplateEbene)Ebene.GetMyTemplateEbene(Template);
			foreach (MGeoFreeObject _mgfo in _active.FreeObjects) {
				if (_standardLocations.TryGetValue(_mgfo.GetID(), out PointF _pt)) {
					_mgfo.SetMittelpunkt(_pt);
					_active.SetFreiesObjekt(_mgfo.GetID(), _mgfo);
				}
			}
			RaiseInvalidated();
			return true;
		}

		/// <inheritdoc />
		protected override bool InternalIncludeInSearch(System.ComponentModel.PropertyDescriptor pd) {
			// Only the element's Text property takes part in searches.
			return pd.Name == nameof(MelraniaDecorationElement.Text);
		}

		/// <inheritdoc />
		public override IEnumerable<IScaleDependentStyleDescription> GetScaleDependentStyleDescriptions() {
			return ScaleDependentStylesHelper.GetScaleDependentStyles(this,
				ScaleDependentStylesHelper.Darstellungstypen.Text | ScaleDependentStylesHelper.Darstellungstypen.Symbol);
		}
		/// <summary>
		/// changes the key of the free object with a certain id 
		/// </summary>
		/// <exception cref="ArgumentException">The <paramref name="aidNew"/> is already in use!</exception>
		internal void ChangeFreeObjectKey(MAreaID aidOld, MAreaID aidNew) {
			// A null new id throws, an existing new id throws before anything is deleted, and a
			// missing old object or non-free template layer returns without change.
			if (aidNew == null) {
				throw new ArgumentException();
			}

			WantModTemplate();
			MGeoFreeTemplateEbene template = Ebene.GetMyTemplateEbene(Template) as MGeoFreeTemplateEbene;
			if (template == null) {
				return;
			}
			if (template.GetFreiesObjekt(aidNew) != null) {
				throw new ArgumentException("Die neue Nummer ist bereits in Verwendung");
			}
			MGeoFreeObject _mgfoAlt = template.GetFreiesObjekt(aidOld);
			if (_mgfoAlt == null) {
				return;
			}
			// The object is cloned, the old entry is deleted, and the clone is stored under the
			// new id; the sorted id cache is then rebuilt lazily.
			MGeoFreeObject _mgfoNew = _mgfoAlt.CloneTyped();
			template.DeleteFreiesObjekt(aidOld);
			_mgfoAlt = null;
			_mgfoNew.SetID(aidNew);
			template.SetFreiesObjekt(aidNew, _mgfoNew);
			InvalidateKeyToIndex();
		}

		bool ISupportsAddElements.CanAddElement(PointF pt) {
			return true;
		}
		/// <summary>
		/// Presentation ids used for the last new element, so the next one reuses them; 65535 means
		/// none is chosen.
		/// </summary>
		private ushort lastTdForNewElem = 65535;
		private ushort lastSdForNewElem = 65535;

		bool ISupportsAddElements.AddElement(PointF pt, Action<ILayerElement> afterCreateElement) {
			WantModTemplate();

			// add object to current step's ffo-list:
			MGeoFreeTemplateEbene _fo = (MGeoFreeTemplateEbene)Ebene.GetMyTemplateEbene(Template);
			// create free object:
			MGeoFreeStadtsymbol _mgfo = new MGeoFreeStadtsymbol();
			_mgfo.SetMittelpunkt(pt);
			_mgfo.SetName(Resources.NewElement);
			// set text and symbol typ:
			var _tdars = Textdarstellungen;
			// A remembered id no longer in the list is reset. When unset, the second entry's id is
			// used if the list has more than one entry, else 0; for ids 0, 5, 8 this picks 5.
			if (_tdars.Where(_td => _td.ID == lastTdForNewElem).FirstOrDefault() == null) {
				lastTdForNewElem = (ushort)65535;
			}
			if (lastTdForNewElem == 65535) {
				lastTdForNewElem = (_tdars.Count > 1) ? _tdars[1].ID : (ushort)0;
			}
			_mgfo.SetTextdarstellung(lastTdForNewElem);
			var _sdars = Symboldarstellungen;
			if (_sdars.Where(_sd => _sd.ID == lastSdForNewElem).FirstOrDefault() == null) {
				lastSdForNewElem = (ushort)65535;
			}
			if (lastSdForNewElem == 65535) {
				lastSdForNewElem = (_sdars.Count > 1) ? _sdars[1].ID : (ushort)0;
			}
			_mgfo.SetSymboldarstellung(lastSdForNewElem);
			// New id is the largest existing id plus one; for ids 3 and 9 it is 10, and an empty
			// layer gives 1. This Max returns null for an empty sequence.
			MAreaID _aidMax = _fo.FreeObjects.Cast<MGeoFreeObject>().Select(_fo1 => _fo1.GetID()).Max();
			_aidMax = new MAreaID((_aidMax?.m_lAid ?? 0) + 1); // always successively create and never reuse IDs!
			_mgfo.SetID(_aidMax);

			// add it to __active__ step:
			_fo.SetFreiesObjekt(_aidMax, _mgfo);
			InvalidateKeyToIndex();

			RaiseInvalidated();
			// Returns false if the new object cannot be resolved as an element. Otherwise, after
			// the callback, the element's possibly changed presentations are remembered for the
			// next add.
			ILayerElement _decElem = Elements[_aidMax];
			if (_decElem == null) {
				return false;
			}
			afterCreateElement?.Invoke(_decElem);
			lastTdForNewElem = ((MelraniaDecorationElement)_decElem).Textdarstellung;
			lastSdForNewElem = ((MelraniaDecorationElement)_decElem).Symboldarstellung;
			return true;
		}

		private bool _invalidGstvs;
		/// <summary>
		/// Meant only during a batch update; outside one it asserts and does nothing.
		/// </summary>
		internal void InvalidateGstvs() {
			TraceHelper.Assert(BatchUpdateInProgress);
			if (!BatchUpdateInProgress) {
				return;
			}
			_invalidGstvs = true;
		}
		/// <summary>
		/// A flagged batch marks the full paint invalid and forces bounding boxes before the base
		/// batch end runs.
		/// </summary>
		protected override void OnEndBatchUpdate() {
			if (_invalidGstvs) {
				SetFullPaintOccuredInvalid();
				ForceBoundingBoxesAvailable();
			}
			base.OnEndBatchUpdate();
		}
	}
}
