/*
 * Draws the polygon features of a shapefile layer, paints selected features, builds clip masks
 * from chosen areas, and computes cached per-feature areas. InternalDraw applies the mask, saves
 * the graphics state and resets the transform. It then streams every feature within the clip
 * bounds through a private AreaPaintProcess. That process either calls the AreaPaint handler or
 * draws the layer's areal styles, and it can stop and later resume at a stored feature id. GetMask
 * and the invariant mask merge element shapes with mesh unions, and the invariant result is
 * cached. Shape-file changes, release of temporary objects and Dispose drop the cached splitter
 * provider and the cached invariant mask.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Serialization;

using BriveVik.Data.Common.Scripting;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Maps.Providers.SHP.Element;
using BriveVik.Maps.Providers.SHP.Internal;
using BriveVik.Maps.Providers.SHP.Masks;
using BriveVik.Maps.Providers.SHP.MacroSupport.ScriptingContexts;
using BriveVik.Maps.Providers.SHP.Layer.Data;
using BriveVik.Maps.Providers.SHP.Layer.Scripting;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Providers.Geography;
using BriveVik.OGRWrapper;
using BriveVik.OGRWrapper.Geometries;
using BriveVik.Common;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Xml;
using BriveVik.Projection;
using BriveVik.Common.Logging;
using BriveVik.Common.Graphics;
using BriveVik.Drawing.Optimization;

using PenUnit = BriveVik.Maps.Layout.Styles.Units;
using BriveVik.Common.Interfaces.ControlBehaviour;

using DrawingRectangle = System.Drawing.Rectangle;
using DrawingRectangleF = System.Drawing.RectangleF;
using DrawingPoint = System.Drawing.Point;

using FeatureInfos = BriveVik.OGRWrapper.FeatureInfos;
using OgrGeometry = BriveVik.OGRWrapper.Geometries.Geometry;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;
using StyleSet = BriveVik.Maps.Layout.Styles.StyleSet;
using System.Linq;


namespace BriveVik.Maps.Providers.SHP.Layer {
	/// <summary>
	/// PolygonLayer
	/// </summary>
	[DefaultResourceClass(typeof(Layer_Resources))]
	[DebuggerDisplay("ToString={ToString()}, Type={GetType().FullName}")]
	public class PolygonLayer : ShpLogicalLayer, ILogicalAreaLayer, IXmlSerializable, ICloneable, ISimpleMaskable, IPickSupport, IColoredLayer, ISelectionAreaPainter, IMaskProvider, IInvariantMaskProvider, IMultiMaskSupport {
		#region "Fields"

		/// <summary>
		/// Optional per-feature paint callback. While it is set, PaintArea uses it instead of the
		/// layer's styles, and InternalDraw keeps running even when no style applies at the current
		/// scale.
		/// </summary>
		private AreaPaintHandler m_areapaint;

		/// <summary>
		/// Counts the multi-key mesh unions in GetMask. RestCntMeshUnions resets it when the
		/// deferred reset runs.
		/// </summary>
		private int _cntMeshUnions;

		/// <summary>
		/// Runs once per type, before the first use of PolygonLayer, so the property-spec type
		/// description is registered before any instance is inspected.
		/// </summary>
		static PolygonLayer() {
			LtPropertySpecTypeDescriptionProvider.Register(typeof(PolygonLayer));
		}

		#endregion "Fields"

		#region Auto implemented Properties

		#region public
		/// <summary>
		/// A parameterless constructor is needed because XmlSerializer creates IXmlSerializable
		/// types through one. It forwards empty initialization data to the main constructor.
		/// </summary>
		public PolygonLayer()
			: this(ShpLogicalLayer.InitializationData.Empty) { }
		#endregion

		#endregion Auto implemented Properties

		#region öffentliche Methoden

		/// <summary>
		/// Sets the plural caption postfix and the singular designation from the resources, so
		/// generic layer texts read as areas.
		/// </summary>
		public PolygonLayer(InitializationData initializationData)
			: base(initializationData) {
			LayerCaptionPostfix = Layer_Resources.Flaechen;
			m_bezeichnungSingular = Layer_Resources.Flaeche;
		}

		#endregion

		#region IDisposable Members

		/// <summary>
		/// Frees the splitter mask provider and forgets the cached invariant mask before the base
		/// class releases its own resources.
		/// </summary>
		public override void Dispose() {
			InvalidatePolygonSplitterMaskProvider();
			InvalidateMaskPolygon();
			base.Dispose();
		}

		#endregion

		#region interne Methoden

		/// <summary>
		/// The equal-area check is marked stale so CanUseLinearConstantAreaCalculation queries the
		/// projection again. Both mask caches are dropped because they were built from the old
		/// geometry.
		/// </summary>
		protected override void OnShapeFileChanged() {
			base.OnShapeFileChanged();
			m_bCanUseLinearConstantAreaCalculationValid = false;
			InvalidatePolygonSplitterMaskProvider();
			InvalidateMaskPolygon();
		}

		/// <summary>
		/// Cached masks count as temporary objects. They are rebuilt on the next GetMask call.
		/// </summary>
		protected override void OnReleaseTemporaryObjects() {
			base.OnReleaseTemporaryObjects();
			InvalidatePolygonSplitterMaskProvider();
			InvalidateMaskPolygon();
		}

		/// <summary>
		/// The handler may veto a feature or swap its brush and pen (see PaintArea).
		/// </summary>
		public AreaPaintHandler AreaPaint {
			get {
				return m_areapaint;
			}
			set {
				m_areapaint = value;
			}
		}

		/// <summary>
		/// Gibt an, welche Stil-Arten vom Layer glundsätzlich unterstützt werden.
		/// </summary>
		protected override Layout.Styles.StyleSet.StyleTypes GetSupportedStyleTypes() {
			// Only areal styles apply to this layer.
			return StyleSet.StyleTypes.Areal;
		}

		public override Type ElementType {
			get {
				return typeof(PolygonalElement);
			}
		}

		protected override void InternalDraw(DrawArgs dh) {
			// The scale is stored before the early return, so LastScale reflects the latest draw
			// request even when nothing gets painted.
			LastScale = dh.StylingContext.GetMapScale();
			IGraphics rawGraphics = dh.Graphics;
			IGraphics graphics = rawGraphics;

			// When the switch is on, drawing goes through a wrapper that compares pens and
			// brushes, while the state is still saved and restored on that same wrapper.
			if (AssemblyGlobalProperties.UseGraphicsOptimizationSwitch.Value) {
				graphics = new OptimizedGraphics(dh.Graphics, BriveVik.Common.Graphics.PenComparer.Instance, CommonBrushComparer.InstanceRespectOutputDependentSettings, true);
			}

			// Nothing is drawn when no style is visible at this scale and no AreaPaint handler
			// could draw instead.
			if (!PretestHasSylesAtZoom(LastScale, true) && AreaPaint == null) {
				return;
			}

			// Soll InterruptableDraw verwendet werden?
			IInterruptableDraw id = dh as IInterruptableDraw;
			// The mask is applied before the state is saved and removed after the state is
			// restored, in the finally block.
			ApplyMask(graphics, dh.StylingContext);

			BriveVik.Drawing.Drawing2D.GraphicsState state = graphics.Save();

			BriveVik.Drawing.Drawing2D.SmoothingMode smthmoodecurr = graphics.SmoothingMode;
			graphics.SmoothingMode = BriveVik.Drawing.Drawing2D.SmoothingMode.AntiAlias;

			// PaintArea appends to EvolvingIndex while drawing, so the index is prefilled first,
			// and BeginInit and EndInit bracket the whole pass.
			EnsurePrefilledIndex();

			EvolvingIndex.BeginInit();
			// The clip bounds and the matrix are taken before ResetTransform, so the bounds are in
			// layer coordinates. The matrix is then applied per geometry by the paint process.
			RectangleF bnds = graphics.ClipBounds;
			BriveVik.Drawing.Drawing2D.Matrix matrixLayerCoordinates = graphics.Transform;
			// Zeichenmatrix auf Identität setzen + notwendige Transformationen erledigen. (Grafik
			// wird während Zeichnung nicht skaliert wg. falscher Füllmuster im SVG)
			graphics.ResetTransform();

			AreaPaintProcess paintProcess = new AreaPaintProcess(graphics, dh.StylingContext, matrixLayerCoordinates, this);
			paintProcess.DefaultPen = null;
			paintProcess.DefaultBrush = null;
			paintProcess.LineSmoothingMode = smthmoodecurr;
			// On a resumed draw, the feature id saved by the previous interrupted pass makes the
			// process skip features until that id comes up again.
			try {
				if (id != null) {
					paintProcess.InterruptableDraw = id;
					FeatureID fidContinue = id.GetBrokenPaintData() as FeatureID;
					if (fidContinue != null) {
						paintProcess.FirstFeatureId = fidContinue;
					}
				}
				// Each feature whose data lies in the clip bounds is passed to PaintArea. Its
				// Break result stops the iteration.
				OgrLayer.ForEachFeatureIn(bnds, RequiredFeatureInfos.All, _featureInfo => paintProcess.PaintArea(_featureInfo));
				// Storing the stopping id lets the next call to InternalDraw continue from that
				// feature.
				if (id != null && !FeatureID.IsNullOrEmpty(paintProcess.InterruptedAtFeatureID)) {
					id.SetBrokenPaintData(paintProcess.InterruptedAtFeatureID);
				}
			}
			finally {
				paintProcess.Dispose();
				graphics.Restore(state);
				RemoveMask(graphics);
				EvolvingIndex.EndInit();
			}
		}

		/// <summary>
		/// The base-class elements are read first. Then an old-format "DefStyle" element, if
		/// present, is converted to the current style model.
		/// </summary>
		public override void ReadXml(XmlReader reader) {
			LTXmlReaderHelper xmlHelper = new LTXmlReaderHelper(reader);
			xmlHelper.ReadElements(base.ReadXml);
			UpgradeOldStyleLtStyle(xmlHelper, "DefStyle");
		}

		public override void WriteXml(XmlWriter writer) {
			LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
			helper.WriteBaseClass(base.WriteXml);
		}

		public override object Clone() {
			return base.Clone();
		}

		/// <summary>
		/// Elements are created on demand for a feature id and refer back to this layer.
		/// </summary>
		protected override ILayerElement CreateElement(FeatureID fid) {
			PolygonalElement ret = new PolygonalElement(this, fid);
			return ret;
		}

		/// <summary>
		/// Returns null when the key does not resolve to a polygonal element, for example an
		/// unknown key.
		/// </summary>
		protected override IScriptingContext InternalCreateElementScriptingContext(object key) {
			PolygonalElement elm = this[key] as PolygonalElement;
			if (elm != null) {
				return new ShpPolygonalElementContext(elm);
			}
			return null;
		}

		bool ISelectionAreaPainter.UseDrawSelection => true;

		/// <summary>
		/// Fills every selected feature in the clip bounds with the selection brush and draws no
		/// outline. It returns early when there is no fill style or when no style is visible at the
		/// current scale.
		/// </summary>
		public void DrawSelection(DrawSelectionArgs e) {
			if (e.FillStyle == null) {
				return;
			}
			IGraphics grfx = e.Graphics;
			if (!PretestHasSylesAtZoom(e.StylingContext.GetMapScale(), false)) {
				return;
			}

			// The brush is adapted once for this graphics object and reused for every selected
			// feature.
			BriveVik.Drawing.Brush brAdapted = CommonBrush.PrepareForDrawing(e.FillStyle, e.Graphics);

			ApplyMask(grfx, e.StylingContext);
			BriveVik.Drawing.Drawing2D.GraphicsState state = grfx.Save();

			BriveVik.Drawing.Drawing2D.SmoothingMode smthmoodecurr = grfx.SmoothingMode;

			grfx.SmoothingMode = BriveVik.Drawing.Drawing2D.SmoothingMode.AntiAlias;
			RectangleF bnds = grfx.ClipBounds;
			// Zeichenmatrix auf Identität setzen + notwendige Transformationen erledigen. (Grafik
			// wird während Zeichnung nicht skaliert wg. falscher Füllmuster im SVG)
			BriveVik.Drawing.Drawing2D.Matrix currentTransform = grfx.Transform;
			grfx.ResetTransform();
			try {
				Func<BriveVik.Maps.Layout.Styles.Units, float, float> unitConversion = (_unit, _value) => {
					return ToLayerCoordinates(_value, _unit, e.StylingContext);
				};
				OgrLayer.ForEachFeatureIn(bnds, RequiredFeatureInfos.All, _featureInfo => {
					FeatureInfos feau = _featureInfo;
					// Only selected features are drawn. The callback always asks for the next
					// feature, so this pass cannot be interrupted.
					if (GetSelected(feau.FID)) {
						AreaPaintProcess.Draw(grfx, currentTransform, feau, unitConversion, brAdapted, null, 0 /*nur leere Styles*/, smthmoodecurr);
					}
					return FeatureOperationResult.ReadNextFeature;
				});
			}
			finally {
				grfx.Restore(state);
				RemoveMask(grfx);
			}
		}
		#endregion interne Methoden

		#region Unterklassen

		/// <summary>
		/// Holds the state of one InternalDraw pass: the graphics target, the transform, the
		/// scripting context, the resume id and the interrupt counter. The caller must dispose it
		/// to release the scripting context.
		/// </summary>
		private class AreaPaintProcess : IDisposable {
			private FeatureID _firstFeatureId;
			private bool _active;
			private int _nFeaturesSinceCallback;

			/// <summary>
			/// Number of features between two continue queries. With the default of 1000,
			/// InterruptPaint first asks on the 1002nd feature and then on every 1001st feature
			/// after that.
			/// </summary>
			public int QueryContinuePaintInterval {
				get;
				set;
			} = 1000;

			/// <summary>
			/// Built lazily on the first PaintArea call and then reused for every feature of the
			/// pass.
			/// </summary>
			private Func<BriveVik.Maps.Layout.Styles.Units, float, float> _unitConversion;

			/// <summary>
			/// Throws for a null graphics, context or layer. A null transform is allowed; Draw then
			/// leaves the pen width unscaled. The scripting context is bound to the current map
			/// scale.
			/// </summary>
			public AreaPaintProcess(BriveVik.Drawing.IGraphics graphics, IStylingContext displayContext, BriveVik.Drawing.Drawing2D.Matrix applyTransform, PolygonLayer layer) {
				if (graphics == null) {
					throw new ArgumentNullException(nameof(graphics));
				}
				if (displayContext == null) {
					throw new ArgumentNullException(nameof(displayContext));
				}
				if (layer == null) {
					throw new ArgumentNullException(nameof(layer));
				}
				Graphics = graphics;
				DisplayContext = displayContext;
				ApplyTransform = applyTransform;
				Layer = layer;
				RenderScriptingContext = new ShpLogicalLayerScriptingContext(Layer, displayContext.GetMapScale());
				_active = true;
			}

			public void Dispose() {
				RenderScriptingContext.Dispose();
			}

			public IGraphics Graphics {
				get;
				private set;
			}
			public IStylingContext DisplayContext {
				get;
				private set;
			}
			public BriveVik.Drawing.Drawing2D.Matrix ApplyTransform {
				get;
				private set;
			}

			private ShpLogicalLayerScriptingContext RenderScriptingContext {
				get;
				set;
			}
			public IInterruptableDraw InterruptableDraw {
				get;
				set;
			}
			public FeatureID InterruptedAtFeatureID {
				get;
				set;
			}
			public int PaintedFeatures {
				get;
				private set;
			}
			public BriveVik.Drawing.Brush DefaultBrush {
				get;
				set;
			}
			public BriveVik.Drawing.Pen DefaultPen {
				get;
				set;
			}
			public BriveVik.Drawing.Drawing2D.SmoothingMode LineSmoothingMode {
				get;
				set;
			}
			public PolygonLayer Layer {
				get;
				private set;
			}
			/// <summary>
			/// A null or empty id keeps the process active. Any other id suspends painting until
			/// PaintArea reaches that feature.
			/// </summary>
			public FeatureID FirstFeatureId {
				get {
					return _firstFeatureId;
				}
				set {
					_firstFeatureId = value;
					_active = FirstFeatureId == null || FirstFeatureId.IsEmpty;
				}
			}
			/// <summary>
			/// Prüft ob der Pinsel voll durchsichtig ist. Wenn ja kann das Zeichnen gespart werden.
			/// </summary>
			/// <param name="brush"></param>
			/// <returns></returns>
			private static bool QuickCheckIsTransparent(BriveVik.Drawing.Brush brush) {
				// Only solid brushes with alpha 0 are detected. Every other brush type is treated
				// as visible and is drawn.
				if (brush is BriveVik.Drawing.SolidBrush solidBrush) {
					return solidBrush.Color.A == 0;
				}
				return false;
			}
			/// <summary>
			/// Draws the fill first and the outline second, so the outline lies on top. A fully
			/// transparent pen is skipped. The smoothing mode is switched only for the outline and
			/// then set back.
			/// </summary>
			public static void DrawGeometry(IGraphics graphics, BriveVik.Drawing.Drawing2D.Matrix applyTransform, OgrGeometry geometry, BriveVik.Drawing.Brush b, BriveVik.Drawing.Pen p, BriveVik.Drawing.Drawing2D.SmoothingMode lineSmoothingMode) {
				if (geometry == null) {
					return;
				}
				if (b != null && !QuickCheckIsTransparent(b)) {
					LtDrawingOptions fopts = new LtDrawingOptions(graphics, b, null, applyTransform);
					geometry.Draw(fopts);
				}
				if (p != null) {
					if (p.Color.A > 0) {
						BriveVik.Drawing.Drawing2D.SmoothingMode smoothingMode = graphics.SmoothingMode;
						graphics.SmoothingMode = lineSmoothingMode;
						LtDrawingOptions opts = new LtDrawingOptions(graphics, null, p, applyTransform);
						geometry.Draw(opts);
						graphics.SmoothingMode = smoothingMode;
					}
				}
			}

			/// <summary>
			/// Builds a drawable copy of the style pen with its width converted to device size,
			/// prepares the brush for the feature's device bounds, and draws the geometry. The
			/// cloned pen is always disposed, even when the feature has no geometry.
			/// </summary>
			public static void Draw(IGraphics graphics, BriveVik.Drawing.Drawing2D.Matrix applyTransform, FeatureInfos featureInfos, Func<BriveVik.Maps.Layout.Styles.Units, float, float> unitConversion, BriveVik.Drawing.Brush b, BriveVik.Drawing.Pen p, PenUnit penUnit, BriveVik.Drawing.Drawing2D.SmoothingMode lineSmoothingMode) {
				BriveVik.Drawing.Pen penStyle = null;
				if (p != null) {
					if (p.Color.A > 0) {
						// margin eines styles in user einheiten
						float penWidth = unitConversion == null ? p.Width : unitConversion(penUnit, p.Width);
						if (applyTransform != null) {
							penWidth = applyTransform.TransformSize(penWidth);
						}
						// The pen is cloned so that width and miter changes never touch the
						// style's own pen.
						penStyle = p.CloneTyped();
						graphics.DrawingFactory.EnsureDisplayableInplace(penStyle);
						// Nur manipulieren, wenn wirklich erforderlich (Optimierung für DrawingOptimizer
						if (penStyle.Width != penWidth) {
							penStyle.Width = penWidth;
						}
						if (penWidth > 0) {
							// The miter limit is at least half the width. For example, a width of
							// 8 raises a limit of 2 to 4, while a limit of 10 stays 10.
							penStyle.MiterLimit = Math.Max(penWidth / 2, penStyle.MiterLimit);
						}
					}
				}
				using (OgrGeometry geom = featureInfos.CreateGeometry()) {
					if (geom != null) {
						BriveVik.Drawing.RectangleF bnds = geom.GetBoundingBox();
						using (PrepareBrushInplaceScope pbis = new PrepareBrushInplaceScope(b)) {
							// The brush is prepared for the geometry's bounding box in device
							// coordinates, because the graphics transform was reset.
							pbis.PrepareForDrawing(graphics, bnds.TransformRect(applyTransform));
							DrawGeometry(graphics, applyTransform, geom, pbis.Brush, penStyle, lineSmoothingMode);
						}
					}
				}
				if (penStyle != null) {
					penStyle.Dispose();
				}
			}

			/// <summary>
			/// Skips features until the resume id is reached, checks for interruption, applies the
			/// element filter, and then paints through the AreaPaint handler or the layer's areal
			/// styles. It returns Break only on interruption.
			/// </summary>
			internal FeatureOperationResult PaintArea(FeatureInfos featureInfos) {
				FeatureID fid = featureInfos.FID;
				if (!_active) {
					if (!fid.Equals(FirstFeatureId)) {
						return FeatureOperationResult.ReadNextFeature;
					}
					_active = true;
				}
				// The feature that triggers an interruption is counted too, although it is not
				// painted.
				PaintedFeatures++;
				if (InterruptPaint(fid)) {
					// The interrupted feature is stored by InterruptPaint, so the next pass starts
					// again at that same feature.
					_active = false;
					return FeatureOperationResult.Break; ;
				}
				object knownKey = null;
				// With a filter active, a feature that has no key in the index or fails the filter
				// is skipped.
				if (Layer.ElementFilter != null) {
					knownKey = Layer.EvolvingIndex?.FIDToKey(fid);
					if (knownKey == null) {
						return FeatureOperationResult.ReadNextFeature;
					}
					if (!Layer.HitsFilter(knownKey)) {
						return FeatureOperationResult.ReadNextFeature;
					}
				}
				else {
					// NOTE: VisibleElements muss eigentlich korrekt sein.
					// Aber in der Vergangenheit gab es manchmal Probleme, wenn die Zeichnung per
					// Thread abgebrochen wurde.
					Layer.EvolvingIndex?.AppendEntry(fid);
				}
				if (_unitConversion == null) {
					_unitConversion = (_unit, _value) => {
						return Layer.ToLayerCoordinates(_value, _unit, DisplayContext);
					};
				}
				if (Layer.AreaPaint != null) {
					// Key, index and extent are supplied lazily, so the handler pays only for what
					// it reads. A missing index gives null for the key and uint.MaxValue for the
					// index.
					AreaPaintEventArgs args = new AreaPaintEventArgs(DisplayContext, () => {
						string kk = knownKey?.ToString();
						if (kk == null) {
							var idx = Layer.EvolvingIndex;
							if (idx == null) {
								return null;
							}
							else {
								object key = idx.FIDToKey(fid);
								if (key == null) {
									return null;
								}
								kk = key.ToString();
							}
						}
						return kk;
					}, () => Layer.EvolvingIndex?.FIDToIndex(fid) ?? uint.MaxValue, () => featureInfos.Extent);
					TraceHelper.Assert(args.AreaKey != null, false);
					args.Brush = DefaultBrush;
					args.Pen = DefaultPen;
					// A handler that returns false suppresses the feature. Otherwise the handler's
					// possibly replaced brush and pen are used, with pen unit 0.
					if (Layer.AreaPaint.Invoke(this, args) == false) {
						return FeatureOperationResult.ReadNextFeature;
					}
					Draw(Graphics, ApplyTransform, featureInfos, _unitConversion, args.Brush, args.Pen, /*nur leere Styles*/0, LineSmoothingMode);
				}
				else {
					// The feature's properties are loaded before GetStyles, so script-driven
					// styles are evaluated for this feature.
					RenderScriptingContext.SetFeatureProperties(featureInfos);
					IStyle[] stys = Layer.GetStyles(RenderScriptingContext).ToArray();
					// Each areal style is drawn in turn, so several styles stack on one feature.
					// Other style kinds are ignored.
					foreach (IStyle sty in stys) {
						IArealStyle jms = sty as IArealStyle;
						if (jms != null) {
							Draw(Graphics, ApplyTransform, featureInfos, _unitConversion, jms.Brush, jms.Pen, jms.Unit, LineSmoothingMode);
						}
					}
				}
				return FeatureOperationResult.ReadNextFeature;
			}

			/// <summary>
			/// Returns true only when an interruptable draw exists, the counter has passed the
			/// interval, and the caller declines to continue. The counter increments on every call
			/// that does not interrupt.
			/// </summary>
			private bool InterruptPaint(FeatureID fid) {
				// Zeichnungsabbruch möglich?
				bool bInterruptable = (InterruptableDraw != null);
				if (bInterruptable) {
					if (_nFeaturesSinceCallback > QueryContinuePaintInterval) {
						// Pending output is flushed before asking the caller whether to continue.
						Graphics.Flush();
						// Antwort abfragen ob weitergemacht werden soll
						_nFeaturesSinceCallback = 0;
						if (!InterruptableDraw.QueryContinueDraw()) {
							InterruptedAtFeatureID = fid;
							return true;
						}
					}
				}
				_nFeaturesSinceCallback++;
				return false;
			}
		}

		#endregion Unterklassen

		/// <summary>
		/// Queued through the deferrer. The union counter therefore counts only the calls made
		/// between two deferred runs.
		/// </summary>
		private void RestCntMeshUnions() {
			_cntMeshUnions = 0;
		}

		/// <summary>
		/// Splitter provider that builds masks from element keys instead of shape unions. It is
		/// disposed on invalidation.
		/// </summary>
		private PolygonSplitterMaskProvider m_psmp;

		private void InvalidatePolygonSplitterMaskProvider() {
			if (m_psmp != null) {
				m_psmp.Dispose();
				m_psmp = null;
			}
		}

		/// <summary>
		/// While this is true, GetMask neither queues the counter reset nor creates a splitter
		/// provider. A failure inside the provider sets it back to true.
		/// </summary>
		private bool m_preventPsmp = true;

		/// <summary>
		/// Maps each key to an element through EvolvingIndex, collects the keys and the needed
		/// shapes, and builds one mask polygon. No key gives an empty polygon, one key a copy of
		/// its shape, and several keys go to the splitter provider or a mesh union. The result is
		/// wrapped in a ShpMask with a count description.
		/// </summary>
		public IMask GetMask(IEnumerable enumObjects) {
			List<BriveVik.Geometry.PolyPolygonF> polps = new List<BriveVik.Geometry.PolyPolygonF>();
			List<string> strings = new List<string>();
			foreach (object o in enumObjects) {
				// Without an index no key can be resolved, so the loop stops and the mask comes
				// out empty.
				if (EvolvingIndex == null) {
					break;
				}
				var fid = EvolvingIndex.KeyToFID(o);
				if (fid.IsEmpty) {
					continue;
				}
				ILayerElement elm = this[fid];
				if (elm == null) {
					continue;
				}
				// The first shape is always kept, because it is needed when only one key resolves.
				// Further shapes are collected only when no splitter provider exists, since the
				// provider works from the keys alone.
				if ((polps.Count == 0 /* im Fall von verschmolzenen Flächen einmalig speichern würde ggf.
				  fälschlich ausreichen */
				) || m_psmp == null) {
					polps.Add(((IPolygonBound)elm).Shape);
				}
				strings.Add(elm.Key.ToString());
			}
			try {
				PolyPolygonF maskPolygon = null;
				if (strings.Count == 0) {
					maskPolygon = new PolyPolygonF();
				} else if (strings.Count == 1) {
					maskPolygon = new PolyPolygonF(polps[0]);
				} else if (m_psmp != null) {
					maskPolygon = m_psmp.GetMaskPolygon(strings);
				} else {
					_cntMeshUnions++;
					if (!m_preventPsmp) {
						Deferrer.EnqueueDeferredAction(new Action(RestCntMeshUnions), Deferrer.Priority.Default);
					}
					// A provider is created only on the eleventh union since the last reset, and
					// only while m_preventPsmp is false.
					if (_cntMeshUnions > 10 && !m_preventPsmp) {
						m_psmp = new PolygonSplitterMaskProvider(this);
						m_psmp.NormalizeKeys = false;
						m_psmp.KeyAccessor = _le => _le.Key.ToString();
						try {
							maskPolygon = m_psmp.GetMaskPolygon(strings);
						} catch (Exception ex) {
							MapProviderLogging.TraceError(ex);
							m_preventPsmp = true;
							m_psmp.Dispose();
							m_psmp = null;
							maskPolygon = PolyPolygonF.MeshUnion(polps.ToArray());
						}
					} else {
						maskPolygon = PolyPolygonF.MeshUnion(polps.ToArray());
					}
				}
				if (Demoversion) {
					maskPolygon &= GetDemoClip();
				}
				ShpMask ret = new ShpMask(strings, maskPolygon, this);
				// The description reads as selected count, "von", total feature count, and the
				// plural entity name, for example "3 von 120" plus that name.
				ret.Description = (string.Format("{0} von {1} {2}", strings.Count, OgrLayer.GetFeatureCount(), GetEntityName(EntityNameArgs.PluralFirstLetterUpperCase)));
				ret.DefinedBy = ToString();
				return ret;
			} catch (Exception ex) {
				MapProviderLogging.TraceError(ex);
				throw new Exception("PolygonLayer.GetMask fehlgeschlagen");
			}
		}

		/// <summary>
		/// Pairs the non-empty part shapes of one request with their union. The separate instances
		/// let the unions run in parallel without shared writes.
		/// </summary>
		private class _CalcAreaShapeByPolyUnion {
			public List<PolyPolygonF> Teilpolygone {
				get; set;
			}
			public PolyPolygonF Union {
				get; set;
			}
		}

		/// <summary>
		/// Resolves each request's keys to shapes. A single shape becomes the result directly.
		/// Several shapes are united, serially or with Parallel.ForEach depending on the geometry
		/// config. A request with no usable shapes keeps its Result unchanged.
		/// </summary>
		void IMultiMaskSupport.CalcManyMasks(IEnumerable<MultiMaskSupportArgs> args) {
			List<_CalcAreaShapeByPolyUnion> polyUnions = new List<_CalcAreaShapeByPolyUnion>();
			List<MultiMaskSupportArgs> maskSupportArgs = new List<MultiMaskSupportArgs>();
			foreach (MultiMaskSupportArgs argument in args) {
				_CalcAreaShapeByPolyUnion polyUnion = new _CalcAreaShapeByPolyUnion();
				polyUnion.Teilpolygone = new List<PolyPolygonF>();
				foreach (object key in argument.Keys) {
					var elm = this.Elements[key];
					if (elm != null) {
						PolyPolygonF pply = ((IPolygonBound)elm).Shape;
						if ((pply != null) && !pply.IsEmpty) {
							polyUnion.Teilpolygone.Add(pply);
						}
					}
				}
				// Performance-Optimierungen
				if (polyUnion.Teilpolygone.Count == 1) {
					argument.Result = polyUnion.Teilpolygone[0];
				} else if (polyUnion.Teilpolygone.Count > 1) {
					polyUnions.Add(polyUnion);
					maskSupportArgs.Add(argument);
				}
			}
			if (polyUnions.Count > 0) {
				bool parallel = BriveVik.Geometry.Config.UseParallelComputing;
				if (parallel == false) {
					for (int i = 0; i < polyUnions.Count; i++) {
						polyUnions[i].Union = PolyPolygonF.MeshUnion(polyUnions[i].Teilpolygone.ToArray());
					}
				} else {
					Parallel.ForEach(polyUnions, _entry => {
						_entry.Union = PolyPolygonF.MeshUnion(_entry.Teilpolygone.ToArray());
					});
				}
			}
			// The two lists were filled together, so index i in one list matches index i in the
			// other.
			for (int i = 0; i < polyUnions.Count; i++) {
				maskSupportArgs[i].Result = polyUnions[i].Union;
			}
		}

		/// <summary>
		/// Cached union of all element shapes, demo clip included. InvalidateMaskPolygon clears it,
		/// and GetMask hands out copies only.
		/// </summary>
		private PolyPolygonF _invariantMaskPolygons;

		private void InvalidateMaskPolygon() {
			_invariantMaskPolygons = null;
		}

		/// <summary>
		/// Returns a mask over all areas. A cached union is cloned so callers cannot change the
		/// cache. Otherwise every element shape with non-zero area is united, clipped in demo mode,
		/// and cached as a copy. On failure the cache is cleared and a general exception is thrown.
		/// </summary>
		IMask IInvariantMaskProvider.GetMask() {
			IMask mask;
			if (_invariantMaskPolygons != null) {
				SimpleMask ret = new SimpleMask(_invariantMaskPolygons.CloneTyped(), ProjectionSettings);
				ret.Description = (string.Format("alle {0}", GetEntityName(EntityNameArgs.PluralFirstLetterUpperCase)));
				mask = ret;
			} else {
				List<PolyPolygonF> ls = new List<PolyPolygonF>();
				uint ii;
				checked {
					// The index loop runs in a checked context, so an overflowing counter throws
					// instead of wrapping.
					for (ii = 0u; ii < Count; ii += 1u) {
						ILayerElement l_0 = this[ii];
						if (l_0 != null) {
							PolyPolygonF pply = ((IPolygonBound)l_0).Shape;
							if (pply != null && pply.Area != 0d) {
								ls.Add(pply);
							}
						}
					}
				}
				try {
					PolyPolygonF pply1 = PolyPolygonF.MeshUnion(ls.ToArray());
					if (Demoversion) {
						pply1 &= GetDemoClip();
					}
					SimpleMask ret = new SimpleMask(pply1, ProjectionSettings);
					ret.Description = (string.Format("alle {0}", GetEntityName(EntityNameArgs.PluralFirstLetterUpperCase)));
					if (_invariantMaskPolygons != null) {
						_invariantMaskPolygons.Dispose();
					}
					_invariantMaskPolygons = pply1.CloneTyped();
					mask = ret;
				} catch (Exception ex) {
					_invariantMaskPolygons = null;
					TraceHelper.TraceError(ex, true);
					throw new Exception("PolygonLayer.GetMask fehlgeschlagen");
				}
			}
			return mask;
		}

		bool IInvariantMaskProvider.CanGetMaskEfficient() {
			return false;
		}

		#region Autoimplemented Members

		#region interne
		/// <summary>
		/// Created on first request and reused afterwards. It tracks changes to "DefaultStyle".
		/// </summary>
		internal IColoredElementChangedNotifier GetColoredElementChangedNotifier() {
			if (m_colChangeNotifier == null) {
				m_colChangeNotifier = new DefaultColoredElementChangedNotifier(this, "DefaultStyle");
			}
			return m_colChangeNotifier;
		}

		private IColoredElementChangedNotifier m_colChangeNotifier;
		private bool m_bCanUseLinearConstantAreaCalculation;

		/// <summary>
		/// Area per feature id, filled by CalcArea. Zero results are cached as well.
		/// </summary>
		internal Dictionary<FeatureID, double> FlächeCache => m_flächeCache;
		private Dictionary<FeatureID, double> m_flächeCache = new Dictionary<FeatureID, double>();

		// Prüft , ob zur Flächenberechnung Pythagoras angenommen werden kann.
		private bool CanUseLinearConstantAreaCalculation() {
			// Returns the stored answer while the valid flag is set. After a recheck, a map
			// without a spatial reference counts as planar, and otherwise the projection's
			// equal-area property decides.
			if (m_bCanUseLinearConstantAreaCalculationValid) {
				return m_bCanUseLinearConstantAreaCalculation;
			}
			m_bCanUseLinearConstantAreaCalculationValid = true;
			m_bCanUseLinearConstantAreaCalculation = true;
			SpatialReference spref = PhysicalMap.ProjectionSettings;
			if (spref != null) {
				m_bCanUseLinearConstantAreaCalculation = PhysicalMap.ProjectionSettings.IsEqualArea();
			}
			return m_bCanUseLinearConstantAreaCalculation;
		}

		private bool m_bCanUseLinearConstantAreaCalculationValid = true;

		/// <summary>
		/// Returns the cached area, or computes and caches it. A null shape gives 0, no projection
		/// gives the raw planar area, an equal-area projection gives square kilometres by scaling,
		/// and any other projection uses the projected area calculation.
		/// </summary>
		internal double CalcArea(FeatureID fid) {
			double ret = 0d;
			if (FlächeCache.TryGetValue(fid, out ret)) {
				return ret;
			}
			PolyPolygonF polps;
			using (OgrGeometry geom = OgrLayer.CreateGeometry(fid)) {
				polps = geom.GetShape(SizeF.Empty);
			}
			if (polps == null) {
				ret = 0;
			} else if (PhysicalMap.ProjectionSettings == null) {
				ret = polps.Area;
			} else if (CanUseLinearConstantAreaCalculation()) {
				// df is coordinates per kilometre. With 1 coordinate per metre, df is 1000, and an
				// area of 2,000,000 gives (sqrt(2,000,000)/1000)² = 2 square kilometres.
				double df = CoordinatesPerMeter * 1000;
				ret = Math.Pow(Math.Sqrt(polps.Area) / df, 2);
			} else {
				ret = AreaCalculation.CalcAreaQKm(polps, PhysicalMap.ProjectionSettings);
			}
			FlächeCache[fid] = ret;
			return ret;
		}

		#endregion "interne"

		// Keine weiteren eigenen Methoden

		#endregion Autoimplemented Members
	}
}
