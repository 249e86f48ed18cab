/*
 * Makes one symbol of a SymbolAnalysisLayer, picked out by its index, into a selectable child
 * component that can be moved, invalidated and labelled. Init inserts the instance into the
 * layer's child list at its sorted position and builds a caption from the analysis. When the
 * analysis has persistent object IDs, the Location setter records moves in the layer's
 * m_movedObjects dictionary. The State property reads and creates these entries, keyed by the
 * object ID's ToString(). Scaled locations are converted around the symbol's Offset so that
 * signature scaling keeps the symbol aligned with its center. Invalidation covers the symbol
 * rectangle and, for moved symbols, the arrow back to the original center.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Forms;

using static System.LTComponentExtensions;

using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;

using BriveVik.Data.Common;

using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Winforms;

using BriveVik.Geometry;

using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Analysis.Recordbased;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Maps.Providers.SpecialSupports;

using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Analysis.Layers.Elements
{
    [DefaultResourceClass(typeof(Elements_Resources))]
    public class VirtualSymbol : VirtualChildComponent, IIconProvider, ILocationResetable, IFreePlaceableInShape, ICanShowOriginalPosition
    {
        /// <summary>
        /// Owning layer, set only by Init. Members that check it for null return neutral values
        /// when it is unset.
        /// </summary>
        protected SymbolAnalysisLayer m_sl;
        /// <summary>
        /// Position of this symbol within the layer, passed to GetCenter, IsVisible, ObjectID and
        /// the other per-symbol queries of the layer and its analysis.
        /// </summary>
        private int m_index;

        private Guid Guid { get; set; } = Guid.NewGuid();

        /// <summary>
        /// Runs once per type: creates the shared pen and registers the type with
        /// LtPropertySpecTypeDescriptionProvider.
        /// </summary>
        static VirtualSymbol()
        {
            s_penExc = new Pen(Color.Black, 3f);
            LtPropertySpecTypeDescriptionProvider.Register(typeof(VirtualSymbol));
        }

        public VirtualSymbol(SymbolAnalysisLayer sl, int index, RectangleF frt)
        {
            Init(sl, index, frt);
        }

        /// <summary>
        /// Leaves m_sl unset; Init must run before any member that touches the layer.
        /// </summary>
        public VirtualSymbol()
        {
        }


        /// <summary>
        /// While connected, visibility comes from the layer for this index. The setter only stores
        /// into the base, so a set value is not seen by the getter until the symbol is
        /// disconnected.
        /// </summary>
        public override bool Visible
        {
            get
            {
                if (Connected)
                {
                    var result = m_sl.IsVisible((uint)m_index);

                    return result;
                }
                else
                    return base.Visible;
            }

            set
            {
                base.Visible = value;
            }
        }

        /// <summary>
        /// True only when the layer is neither null nor deleted per IsNullOrDeleted and its Analyse
        /// is non-null.
        /// </summary>
        bool Connected
        {
            get
            {
                if (!m_sl.IsNullOrDeleted() && m_sl.Analyse != null)
                    return true;

                return false;
            }
        }


        /// <summary>
        /// Vector from the symbol's center point to the center of its rectangle in the Original
        /// reference. Example: center (100,50) and rectangle center (104,47) give Offset (4,-3).
        /// Empty when there is no layer.
        /// </summary>
        public SizeF Offset
        {
            get
            {
                if (m_sl == null)
                    return SizeF.Empty;

                PointF fptR = m_sl.GetCenter(m_index);
                RectangleF frt = m_sl.GetSymbolRect(m_index, false, fptR, SymbolAnalysisLayer.SymbolRectBezug.Original);
                var mittelpunkt = frt.GetCenter();
                return new SizeF(mittelpunkt.X - fptR.X, mittelpunkt.Y - fptR.Y);
            }
        }


        public void Init(SymbolAnalysisLayer sl, int index, RectangleF frt)
        {
            m_sl = sl;
            m_index = index;

            // Builds the name from the layer name and the index, e.g. layer "Pts" with index 3
            // gives "Pts.3".
            Name = string.Format("{0}.{1}", sl?.Name, index);

            // The finally block resumes change events on every path, including the early return
            // after the map-based caption and any exception.
            SuspendChangedEvent();
            try
            {
                m_sl.BeginInit();
                // BinarySearch works on a list copy of the children, ordered by
                // IdentifyableVirtualChildIndexComparer, and so relies on Childs already being
                // sorted that way. A negative result is the complement of the insertion point: for
                // children at indices 0, 1, 4 and a new index 2, it returns ~2 and the symbol is
                // inserted at position 2.
                int idx = Enumerable.ToList<ILTComponent>(m_sl.Childs).BinarySearch(this, IdentifyableVirtualChildIndexComparer.Instance);
                if (idx < 0)
                    idx = ~idx;
                m_sl.InsertChild(idx, this, new ParallelogramF(frt));
                m_sl.EndInit();

                PointF fptCenter = sl.GetCenter(m_index);

                // For map-based analyses the caption combines the layer's singular entity name
                // with the object ID. Any failure falls back to the plain caption, and the method
                // returns early, skipping the record-based cases.
                if (m_sl.PunktAnalyse is MapBasedAnalysis)
                {
                    try
                    {
                        MapBasedAnalysis mba = m_sl.PunktAnalyse as MapBasedAnalysis;
                        Caption = string.Format(Elements_Resources.Fmt_DiagrammSymbolZu_0_1,
                            mba.Layer.LogicalLayer.GetEntityName(EntityNameArgs.Singular), m_sl.PunktAnalyse.ObjectID(m_index));
                    }
                    catch
                    {
                        Caption = Elements_Resources.DiagrammSymbol;
                    }

                    return;
                }

                try
                {
                    object id = m_sl.PunktAnalyse.ObjectID(m_index);
                    string idColumn = m_sl.PunktAnalyse.IDColumn;
                    string sIDType = "";

                    // Only record-based analyses that have an ID column get a prefix: the column
                    // caption followed by "=".
                    if (idColumn != null && m_sl.PunktAnalyse is RecordbasedAnalysis)
                    {
                        sIDType = ((RecordbasedAnalysis)m_sl.PunktAnalyse).GeoReferencableSelectedTable.Columns[idColumn].Caption + "=";
                    }

                    // Three cases. Without persistent IDs a 1-based record number is shown, e.g.
                    // index 4 shows "5.". With an ID, the prefix and the ID are shown, e.g.
                    // "Nr=17". Otherwise only the base caption is shown.
                    if (!m_sl.PunktAnalyse.HasPersistentObjectIDs)
                        Caption = string.Format("{0} ({1}. {2})", Elements_Resources.DiagrammSymbol, m_index + 1, Elements_Resources.Datensatz);
                    else if (id != null)
                        Caption = string.Format("{0} ({1} {2}{3})", Elements_Resources.DiagrammSymbol, Elements_Resources.Datensatz, sIDType, id);
                    else
                        Caption = Elements_Resources.DiagrammSymbol;
                }
                catch
                {
                    Caption = Elements_Resources.DiagrammSymbol;
                }
            }
            finally
            {
                ResumeChangedEvent();
            }
        }

        /// <summary>
        /// Shifts Location by -Offset, scales it, then shifts it by Offset times the scale, so the
        /// offset grows with the symbol. Example: scale 2 and Offset (4,-3) translate by (-4,3),
        /// scale, then translate by (8,-6). A scale of exactly 1 returns Location unchanged.
        /// </summary>
        protected override ParallelogramF InternalGetScaledLocation()
        {
            float scale = WindowlessComponentHelper.GetSignatureScaleAdaption(this);

            if (scale == 1f)
                return Location;

            var p = Location;
            var off = Offset;
            p = p.Translate(-off.Width, -off.Height);
            p = p.Scale(scale);
            p = p.Translate(off.Width * scale, off.Height * scale);
            return p;
        }

        /// <summary>
        /// Exact inverse of InternalGetScaledLocation, with the steps in reverse order. The result
        /// goes through the Location setter, so it can record a move; null or scale 1 go straight
        /// to the base.
        /// </summary>
        protected override void InternalSetScaledLocation(ParallelogramF p)
        {
            float scale = WindowlessComponentHelper.GetSignatureScaleAdaption(this);
            if (p == null || scale == 1f)
            {
                base.InternalSetScaledLocation(p);
                return;
            }

            var off = Offset;
            p = p.Translate(-off.Width * scale, -off.Height * scale);
            p = p.Scale(1f / scale);
            p = p.Translate(off.Width, off.Height);

            Location = p;
        }

        protected override string GetObjectEditHints()
        {
            return string.Format("{0} {1}", Elements_Resources.Analyse, (m_sl.PunktAnalyse as LTComponent).Caption);
        }

        protected override int GetVirtualChildIndex()
        {
            return m_index;
        }


        public SymbolAnalysisLayer SymbolAnalysisLayer
        {
            get { return m_sl; }
        }

        SymbolicObjectState State
        {
            get
            {
                if (!Connected)
                    return null;

                if (!m_sl.PunktAnalyse.HasPersistentObjectIDs)
                    return null;

                var key = m_sl.PunktAnalyse.ObjectID(m_index).ToString();

                if (m_sl.m_movedObjects.TryGetValue(key, out SymbolicObjectState state))
                    return state;

                // create one
                state = new SymbolicObjectState();
                state.Key = key;
                m_sl.m_movedObjects[key] = state;

                return state;
            }
        }

        protected bool HasAlteredState
        {
            get
            {
                if (!Connected)
                    return false;

                if (!m_sl.PunktAnalyse.HasPersistentObjectIDs)
                    return false;

                var key = m_sl.PunktAnalyse.ObjectID(m_index).ToString();

                return m_sl.m_movedObjects.ContainsKey(key);
            }
        }

        /// <summary>
        /// Builds a strip along the segment from fpt1 to fpt2, fWidth wide. The start is shifted by
        /// half the perpendicular vector so that the strip is centered on the segment. Example:
        /// (0,0) to (10,0) with width 4 gives a 10 by 4 strip spanning y -2 to 2.
        /// </summary>
        public void Invalidate(PointF fpt1, PointF fpt2, float fWidth)
        {
            var fvct = new VectorF(fpt1, fpt2);
            var fvctBreit = fvct.Rotate(90f);
            fvctBreit.Length = fWidth;

            PointF fptPunkt = fpt1;

            fptPunkt += -fvctBreit * 0.5f;
            var runnder = new ParallelogramF(fptPunkt, fvct, fvctBreit);

            Invalidate(runnder);
        }

        /// <summary>
        /// Draws a focus rectangle around the symbol's label text, but only for selected, connected
        /// symbols that have a non-empty text rectangle.
        /// </summary>
        protected override void internalDrawSelection(PaintArgs e)
        {
            base.internalDrawSelection(e);

            if (!Selected || !Connected)
                return;

            // Wo ist mein Text?
            var rectText = m_sl.GetTextRect(m_index, null, SymbolAnalysisLayer.SymbolRectBezug.Skaliert);

            if (rectText.IsAreaEmpty())
                return;

            // Converts the rectangle to device coordinates and normalizes it, because a flipped
            // transform can yield negative sizes.
            RectangleF rectScreen = rectText.TransformRect(e.Graphics);
            rectScreen = rectScreen.GetNormalized();

            var gs = e.Graphics.SaveTransform();
            try
            {
                // The transform is reset so the rectangle is drawn in pixels; the finally block
                // restores it even if drawing throws.
                e.Graphics.ResetTransform();
                ControlPaint.DrawFocusRectangle(e.Graphics.ToGDI(), rectScreen.Ceiling().ToGDI(), System.Drawing.Color.Black, System.Drawing.Color.Transparent);
            }
            finally
            {
                e.Graphics.RestoreTransform(gs);
            }
        }

        /// <summary>
        /// Does nothing during initialization or while disconnected, since the layer cannot supply
        /// geometry then.
        /// </summary>
        public override void Invalidate()
        {
            if (Initializing || !Connected)
                return;

            PointF me = m_sl.GetCenter(m_index);
            RectangleF frt = m_sl.GetSymbolRect(m_index, true, me, SymbolAnalysisLayer.SymbolRectBezug.Skaliert);
            var frtInvalidate = frt;
            // Inflate adds the amount to each side: a 40 by 20 rectangle grows by 4 and 5 per side
            // and becomes 48 by 30.
            frtInvalidate.Inflate(frt.Width / 10, frt.Height / 4); // Nur Diagramm selbst, Verbindungslinie muss deutlich breiter sein: wegen Abstand vom Symbol zur Linie
            base.Invalidate(frtInvalidate);

            var sc = m_sl.GetStylingContext();
            // Pen width of the position arrow in output units. It is 0 when there is no styling
            // context or no arrow style.
            float fOffset = sc == null || m_sl.PunktAnalyse.StylePosArrows == null ? 0 :
                sc.ToOutputSize(m_sl.PunktAnalyse.StylePosArrows.Pen.Width, m_sl.PunktAnalyse.StylePosArrows.Unit);
            if (ShowArrow)
            {

                try
                {
                    PointF ptDiagramm = m_sl.GetCenter(m_index);
                    PointF ptOriginal = m_sl.GetOriginalCenter(m_index);
                    // Adds a margin of 10 units, converted through the inverse transform. The
                    // strip is invalidated only when the symbol has moved away from its original
                    // center.
                    float tmp = InverseCompositeTransform.TransformSize(10f);

                    if (ptDiagramm != ptOriginal)
                        Invalidate(ptDiagramm, ptOriginal, fOffset + tmp);
                }
                catch (Exception ex)
                {
                    TraceHelper.TraceError(ex, true);
                    // Errors may happen, because symbols can be added while repainting ptAnalyse.GetCenter(nIndex);
                }
            }
        }

        /// <summary>
        /// True only when the symbol is connected, the analysis has persistent IDs, and this
        /// record's ID is non-null. MoveMode and the property conditions depend on it.
        /// </summary>
        public bool AllowIndividualChanges
        {
            get
            {
                if (!Connected)
                    return false;

                if (!m_sl.PunktAnalyse.HasPersistentObjectIDs)
                    return false;

                var value = m_sl.PunktAnalyse.ObjectID(m_index);
                return value != null;
            }
        }

        /// <summary>
        /// Null when there is no layer or analysis; otherwise the analysis's object ID for this
        /// index.
        /// </summary>
        protected override object GetVirtualChildKey()
        {
            if (m_sl == null || m_sl.PunktAnalyse == null)
                return null;

            return m_sl.PunktAnalyse.ObjectID(m_index);
        }


        [LTPropertyRes("Beschriftung")]
        public string Label
        {
            get
            {
                // Returns an empty string when no layer or analysis is set.
                if (m_sl == null || m_sl.PunktAnalyse == null)
                    return string.Empty;

                return m_sl.PunktAnalyse.GetObjectLabel(Index);
            }
        }

        /// <summary>
        /// The getter reports false unless a stored entry already exists. The setter invalidates
        /// before and after the change so that both the old and the new arrow area are repainted.
        /// It does nothing while disconnected or when State is null, i.e. without persistent IDs.
        /// </summary>
        [LTPropertyRes("OriginalpositionZeigen", Condition = nameof(AllowIndividualChanges))]
        [TypeConverter(typeof(BoolDefaultTypeConverter))]
        public bool ShowArrow
        {
            get
            {
                if (!HasAlteredState || !Connected)
                    return false;

                return State.ShowArrow;
            }
            set
            {
                if (!Connected)
                    return;

                if (State != null)
                {
                    if (HasAlteredState || value != State.ShowArrow)
                    {
                        Invalidate();
                        RaisePropertyChanged(nameof(ShowArrow), State.ShowArrow, value);
                        State.ShowArrow = value;
                        Invalidate();
                    }
                }
            }
        }

        /// <summary>
        /// Requires both AllowIndividualChanges and the CanChooseLabellingAnchor flag in the
        /// analysis capabilities; the bitwise test checks that the flag is fully set.
        /// </summary>
        public bool AllowChangeLabellingAnchor
        {
            get
            {
                if (m_sl?.PunktAnalyse == null)
                    return false;

                var labCap = (m_sl.PunktAnalyse.PointAnalysisCapabilities &
                    LayerBoundPointAnalysisCapabilities.CanChooseLabellingAnchor) == LayerBoundPointAnalysisCapabilities.CanChooseLabellingAnchor;

                var result = AllowIndividualChanges && labCap;
                return result;
            }
        }

        /// <summary>
        /// Follows the same pattern as ShowArrow: Default is returned until an entry exists, and
        /// the setter repaints before and after storing the value.
        /// </summary>
        [LTPropertyRes("Textposition", Condition = nameof(AllowChangeLabellingAnchor))]
        public AnchorStylesExt LabellingAnchor
        {
            get
            {
                if (!HasAlteredState || !Connected)
                    return AnchorStylesExt.Default;

                return State.LabellingAnchor;
            }
            set
            {
                if (!Connected)
                    return;

                if (State != null)
                {
                    if (HasAlteredState || value != State.LabellingAnchor)
                    {
                        Invalidate();
                        RaisePropertyChanged(nameof(LabellingAnchor), State.LabellingAnchor, value);
                        State.LabellingAnchor = value;
                        Invalidate();
                    }
                }
            }
        }



        /// <summary>
        /// False if the base says so. True when there is no layer or the mask yields no polygon.
        /// Otherwise the mask decides using both the current and the original center.
        /// </summary>
        public override bool EffectiveVisible
        {
            get
            {
                if (!base.EffectiveVisible)
                    return false;

                if (m_sl == null)
                    return true;

                var shape = m_sl.Mask.ToPolyPolygon();

                if (shape == null)
                    return true;

                var myCenter = m_sl.GetCenter(Index);
                var originalCenter = m_sl.GetOriginalCenter(Index);

                var result = MaskedElementVisibility.IsVisible(m_sl.Mask, myCenter, originalCenter);
                return result;
            }
        }

        /// <summary>
        /// The comparison is strict on each axis: with tolerance 0.01, points (1,1) and (1.005,1)
        /// are equal, but a difference of exactly 0.01 is not. A tolerance of 0 never matches.
        /// </summary>
        public static bool PtEquals(PointF pt1, PointF pt2, float fToleranz)
        {
            return Math.Abs(pt1.X - pt2.X) < fToleranz && Math.Abs(pt1.Y - pt2.Y) < fToleranz;
        }

        public override ParallelogramF Location
        {
            get
            {
                return base.Location;
            }

            set
            {
                // Without persistent IDs there is no key under which to record a move, so only the
                // base location is set.
                if (!m_sl.PunktAnalyse.HasPersistentObjectIDs)
                {
                    // needs no registry entry
                    base.Location = value;
                    return;
                }

                if (!Connected)
                    return;

                // Invalidates the old area before moving; this is skipped during Init.
                if (!Initializing)
                    Invalidate();

                // Markierung vor und nach verschieben
                PointF fpt = value.Pivot;
                // Removing Offset turns the pivot back into the intended symbol center, the same
                // reference GetCenter uses.
                SizeF ofst = Offset;
                fpt.X -= ofst.Width;
                fpt.Y -= ofst.Height;

                PointF fptMyCenter = m_sl.GetCenter(Index);

                float maxRadius = Math.Max(value.SpanClockwise.Length, value.SpanAntiClockwise.Length);
                // The tolerance scales with the symbol size: spans of 50 and 30 give 0.005.
                // Smaller shifts count as no move and leave the stored state untouched.
                float fToleranz = maxRadius / 10000;
                bool bMoved = false;
                // Falls fpt == ptMyCenter, dann ist State.Bezugspunkt egal, da fpt - ptMyCenter = 0. Man muss nur darauf achten,
                // dass State.Bezugspunkt nicht zufällig weit weg von ptMyCenter ist: Also wenn man ein Symbol verschiebt (State.Bezugspunkt wird gesetzt)
                // und es dann zurück setzt. Dazu einfach m_sl.GetOriginalCenter(Index) (NICHT m_mittelpunkteAlt[this.Index]) nehmen, denn das ist der Zielpunkt.
                if (!PtEquals(fpt, fptMyCenter, fToleranz))
                {
                    State.Mittelpunkt = fpt;
                    State.Bezugspunkt = m_sl.GetOriginalCenter(Index);
                    m_sl.InvalidateVisibilityCache();
                    bMoved = true;
                }

                // The base location is set before the move events fire, so listeners see the new
                // position.
                base.Location = value;

                if (bMoved)
                {
                    m_sl.RaiseChangedExternal(ChangeCategory.Moving);
                    m_sl.PunktAnalyse?.InformLayerObjectMoved(Index);
                }
            }
        }


        /// <summary>
        /// Returning true makes signature scaling apply to the location, which is why the
        /// scaled-location overrides account for Offset.
        /// </summary>
        protected override bool SignatureScaleAdaptionAffectsLocation()
        {
            return true;
        }

        protected override bool ClipAtLocation
        {
            get { return false; }
        }

        protected override bool IsInvisible(PaintArgs e)
        {
            return false;
        }

        /// <summary>
        /// The symbol cannot be resized, copied or deleted, and offers no appearance editing; its
        /// size and existence come from the analysis.
        /// </summary>
        public override SizeMode SizeMode
        {
            get
            {
                return SizeMode.NoChange;
            }
        }

        /// <summary>
        /// Moving is allowed only when per-record changes can be stored.
        /// </summary>
        public override MoveMode MoveMode
        {
            get
            {
                if (!AllowIndividualChanges)
                    return MoveMode.NoChildInteraction;
                else
                    return MoveMode.MoveIndependently;
            }
        }

        public override bool AllowCopy
        {
            get
            {
                return false;
            }
        }

        public override bool CanDelete
        {
            get
            {
                return false;
            }
        }

        public override int AllowUserEditAppearance
        {
            get
            {
                return (int)eAppearanceType.None;
            }

        }

        /// <summary>
        /// Produces "&lt;analysis caption&gt; (&lt;id&gt;)". It is empty while disconnected, and
        /// any exception falls back to the base text.
        /// </summary>
        public override string ToString()
        {
             if (!Connected)
                return string.Empty;


            try
            {
                return $"{(m_sl.PunktAnalyse as LTComponent).Caption} ({m_sl.PunktAnalyse.ObjectID(m_index)})";
            }
            catch
            {
                return base.ToString();
            }
        }

        private static Pen s_penExc;

        /// <summary>
        /// Delegates to the analysis when it provides icons; otherwise returns null.
        /// </summary>
        public IImage GetIcon(IconProviderArgs args)
        {
            if (!Connected)
                return null;

            IIconProvider ip = m_sl.PunktAnalyse as IIconProvider;
            if (ip != null)
                return ip.GetIcon(args);
            return null;

        }

        public bool CanResetLocations()
        {
            // Returns true unconditionally, although ResetLocations itself returns false while
            // disconnected.
            return true;
        }

        public bool ResetLocations()
        {
            if (!Connected)
                return false;

            Invalidate();

            // The stored state, if the record has one, is cleared first. The base location is then
            // set directly, which skips the Location setter and so records no move and raises no
            // move events.
            State?.ResetLocation();
            // A clone is edited so the current location object is not changed in place before
            // assignment.
            var loc = (ParallelogramF)Location.Clone();
            loc.Pivot = m_sl.GetCenter(m_index);
            base.Location = loc;
            return true;
        }

        /// <summary>
        /// Null unless the analysis is map-based. Area layers give the polygon of the element with
        /// this key; other layers ask their mask provider for a mask of that key. Errors are traced
        /// and yield null.
        /// </summary>
        public PolyPolygonF AllowedPlacementShape
        {
            get
            {
                var mapBased = m_sl.Analyse as MapBasedAnalysis;

                if (mapBased == null)
                    return null;

                var key = m_sl.PunktAnalyse.ObjectID(m_index);
                PolyPolygonF shape;
                
                try
                {
                    if (mapBased.Layer.LogicalLayer is ILogicalAreaLayer)
                        shape = ((IPolygonBound)((IGeographicStructure)mapBased.Layer.LogicalLayer).Elements[key]).Shape;
                    else
                        shape = ((mapBased.Layer.LogicalLayer as IMaskProvider)?.GetMask(new[] { key }) as IMask)?.Mask;
                }
                catch (Exception ex)
                {
                    TraceHelper.TraceError(ex, true);
                    shape = null;
                }
             
                return shape;
                
            }
        }

        /// <summary>
        /// Maps the interface member onto ShowArrow, so it shares the same storage, conditions and
        /// repaint behavior.
        /// </summary>
        bool ICanShowOriginalPosition.ShowOriginalPosition
        {
            get
            {
                return ShowArrow;
            }
            set
            {
                ShowArrow = value;
            }
        }
    }
}
