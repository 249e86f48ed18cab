/*
 * Draws the point objects of a point analysis as symbols on a map layer and remembers symbols that
 * were moved by hand, storing those moves in m_movedObjects keyed by object ID. Painting, hit
 * testing, polygon selection and mask building all get an object's displayed centre from
 * InternalGetCenter. That method starts from the analysis position and substitutes a stored moved
 * centre while the move still applies. Two structures are built lazily and shared by painting and
 * hit testing: a size-sorted object index with the largest symbol-plus-label extent, and a
 * per-index visibility cache. Projection changes, mask changes, key changes and location resets
 * discard them. Moved states are written to and read back from XML after the base layer data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Maps.Providers;
using BriveVik.Drawing;
using BriveVik.WindowlessComponents;
using System.Diagnostics;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Common.Interfaces;
using System.Xml;
using BriveVik.Common.ComponentModel;
using System.Drawing.Design;
using BriveVik.Common.Collections;
using BriveVik.Common.Collections.GenericBinaryTree;
using BriveVik.Common.Comparison;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.PropertyGrid;
using System.Xml.Serialization;
using System.Windows.Forms;
using BriveVik.Common.Logging;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Projection;
using BriveVik.Common.Xml;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Common.Hierarchy;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Maps.Analysis.Layers.Elements;
using BriveVik.Geometry;
using BriveVik.Common.Graphics.TransparentImage;
using BriveVik.Maps.Providers.Coordinates;
using BriveVik.WindowlessComponents.Special.Predefined.ElementInfo;
using BriveVik.Common.Graphics;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Maps.Providers.Masks.VisibilityCache;
using ProjectionSettings = BriveVik.Projection.SpatialReference;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Analysis.Layers
{
    /// <summary>
    /// The analysis must implement ILayerBoundPointAnalysis, as CheckAnalysis enforces. Object
    /// indexes run from 0 to ObjectCount-1, and the IDs used as dictionary and child keys come from
    /// that analysis.
    /// </summary>
    [PreventSerializeChilds]
    public class SymbolAnalysisLayer: SelfDrawnAnalysisLayer, IResetable, ILocationResetable, IHierarchySupport,
        IElementInfoProvider, IMaskProvider
    {
        #region Constructors and Destructors

        /// <summary>
        /// A static constructor runs once before the type is first used, so the property
        /// description registration is in place for every instance.
        /// </summary>
        static SymbolAnalysisLayer()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(SymbolAnalysisLayer));
        }

        /// <summary>
        /// Starts with no moved states. The two commands are enabled or disabled later through
        /// Commands_UpdateCommands. Because Reset delegates to ResetLocations, both commands end up
        /// doing the same work.
        /// </summary>
        public SymbolAnalysisLayer() 
        {
            m_movedObjects = new Dictionary<string, SymbolicObjectState>();
            Caption = SymbolAnalysisLayer_Resources.Symbolanalyse;
            m_bRelayMeasurementScaleChanged = false;

            Commands.Add(new GeneralCommand("SymbolAnalysisLayer.ResetAll", SymbolAnalysisLayer_Resources.OriginalzustandWiederherstellen, true, OnResetAll));
            Commands.Add(new GeneralCommand("SymbolAnalysisLayer.ResetLocations", SymbolAnalysisLayer_Resources.OriginalpositionenWiederherstellen, true, OnResetLocations));
            Commands.UpdateCommands += Commands_UpdateCommands;
        }
        #endregion

        /// <summary>
        /// Die Anzahl der gleichzeitig zu bearbeitenden Objekte.
        /// </summary>
        int BlockDrawCount { get; set; } = 1000;

        /// <summary>
        /// Returns false for every object, because the children of this layer are virtual symbols
        /// created from the analysis and are never inserted by callers.
        /// </summary>
        public override bool CanInsertObject(object obj)
        {
            return false;
        }

        #region Commands

        /// <summary>
        /// Both commands are enabled only while at least one moved state is stored, since CanReset
        /// and CanResetLocations both test m_movedObjects.Count.
        /// </summary>
        private void Commands_UpdateCommands(object sender, EventArgs e)
        {
            Commands["SymbolAnalysisLayer.ResetAll"].Enabled = CanReset();
            Commands["SymbolAnalysisLayer.ResetLocations"].Enabled = CanResetLocations();
        }

        #endregion        

        #region CommandHandlers

        /// <summary>
        /// A null analysis passes straight to the base check. Any non-null analysis that does not
        /// implement ILayerBoundPointAnalysis throws, so PunktAnalyse is non-null whenever an
        /// analysis is set.
        /// </summary>
        protected override bool CheckAnalysis(Analysis a)
        {
            if (a != null && !(a is ILayerBoundPointAnalysis))
                throw new ArgumentException("a muss ILayerBoundPointAnalysis implementieren", "a");
            return base.CheckAnalysis(a);
        }

        /// <summary>
        /// Many members below dereference this without a null check, so they assume an analysis has
        /// been assigned.
        /// </summary>
        public ILayerBoundPointAnalysis PunktAnalyse
        {
            get
            {
                return Analyse as ILayerBoundPointAnalysis;
            }
        }

        /// <summary>
        /// The guard makes the command a no-op when nothing has been moved.
        /// </summary>
        public void OnResetAll(object sender, EventArgs args)
        {
            if (CanReset())
                Reset();
        }
        public void OnResetLocations(object sender, EventArgs args)
        {
            if (CanResetLocations())
                ResetLocations();
        }

        #endregion
        
        #region IResetable Members
        /// <summary>
        /// Moved locations are the only resettable state of this layer, so a full reset is the same
        /// as a location reset.
        /// </summary>
        public bool Reset()
        {
            return ResetLocations();            
        }
        public bool CanReset()
        {
            return CanResetLocations();            
        }

        #endregion

        public bool CanResetLocations()
        { return m_movedObjects.Count > 0;  }
        

        #region ILocationResetable Members

        /// <summary>
        /// Returns true even when there is nothing to clear. After clearing, the layer must
        /// repaint. The visibility cache must be recomputed because mask tests use the displayed
        /// centres. Virtual children must be rebuilt because their bounds were derived from the
        /// moved centres.
        /// </summary>
        public bool ResetLocations()
        {            
            if (m_movedObjects.Count==0)
                return true;
            m_movedObjects.Clear();
            Invalidate();
            InvalidateVisibilityCache();
            UpdateVirtualChilds(true);
            return true;
        }
        #endregion

        /// <summary>
        /// Virtual children are not visited for paint and polygon queries. Symbols are drawn by
        /// internalDrawContent, and polygon queries are answered by GetChildsIn.
        /// </summary>
        protected override bool InternalShouldGetAtProcessChilds(GetAtEventArgs e)
        {
            if (e.MessageType == MessageTypes.Paint || e.MessageType == MessageTypes.GetInPoly)
            {
                return false;
            }
            return base.InternalShouldGetAtProcessChilds(e);
        }
        /// <summary>
        /// The key is the object ID's ToString(). Each state's own Key is expected to equal its
        /// dictionary key: WriteObjectStates asserts this and ChangeKey keeps the two in step.
        /// </summary>
        internal Dictionary<string, SymbolicObjectState> m_movedObjects;
        #region Serialization
        /// <summary>
        /// Writes a Count attribute followed by elements named Item_0 to Item_{n-1}, in dictionary
        /// enumeration order. For example, three states give Count="3", Item_0, Item_1 and Item_2.
        /// ReadObjectStates relies on the names being consecutive from zero.
        /// </summary>
        public void WriteObjectStates(XmlWriter writer)
        {
            LTXmlWriterHelper xmlwriter = new LTXmlWriterHelper(writer);
            xmlwriter.WriteStartElement("ObjectStates");
            xmlwriter.WriteAttributeString("Count", m_movedObjects.Keys.Count);
            int counter = 0;
            foreach (string key in m_movedObjects.Keys)
            {
                TraceHelper.Assert(key.Equals(m_movedObjects[key].Key), false);
                xmlwriter.Write("Item_" + counter.ToString(), m_movedObjects[key]);
                counter++;
            }
            xmlwriter.WriteEndElement();
        }

        /// <summary>
        /// The base layer data is written first, then the object states go into the same writer.
        /// </summary>
        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper xwriter = new LTXmlWriterHelper(writer);
            xwriter.WriteBaseClass(base.WriteXml);
            WriteObjectStates(writer);
        }

        /// <summary>
        /// Reads Count, defaulting to 0, then clears the current states and reads the items by
        /// their sequential names. Each state is stored under its own Key, so the dictionary key
        /// comes from the state and not from the item position. A missing or zero Count leaves the
        /// dictionary empty.
        /// </summary>
        public void ReadObjectStates(XmlReader reader)
        {
            LTXmlReaderHelper xreader = new LTXmlReaderHelper(reader);
            int count = xreader.GetAttribute<int>("Count", 0);
            m_movedObjects.Clear();
            xreader.ReadElements();
            for (int i = 0; i < count; i++)
            {
                SymbolicObjectState soi = xreader.Read("Item_" + i.ToString(), null) as SymbolicObjectState;
                m_movedObjects[soi.Key] = soi;
            }
        }

        /// <summary>
        /// Registering the handler routes the ObjectStates element to ReadObjectStates, while every
        /// other element goes to base.ReadXml.
        /// </summary>
        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper xreader = new LTXmlReaderHelper(reader);
            xreader.AddCustomHandler("ObjectStates", ReadObjectStates);
            xreader.ReadElements(base.ReadXml);
        }

        #endregion
        /// <summary>
        /// Maps an object index to the analysis object ID. Yields null when no analysis is set.
        /// </summary>
        protected sealed override object InternalIndexToKey(int index)
        {
            return PunktAnalyse?.ObjectID(index);
        }


        /// <summary>
        /// Yields -1 when no analysis is set.
        /// </summary>
        protected sealed override int InternalKeyToIndex(object key)
        {
            return PunktAnalyse?.ObjectIndex(key)??-1;
        }

        /// <summary>
        /// Returns null when there is no analysis. The bounds are computed lazily by the provider.
        /// Because the centre argument is null, GetSymbolRect uses the current displayed centre and
        /// the Original scale, without signature scale adaption.
        /// </summary>
        protected sealed override IVirtualChild InternalCreateVirtualChild(object key)
        {
            int? idx = PunktAnalyse?.ObjectIndex(key);
            if (!idx.HasValue)
                return null;

            Func<RectangleF> boundsProvider=()=>GetSymbolRect(idx.Value, false, null,SymbolRectBezug.Original);

            return CreateVirtualSymbolCore(idx.Value, boundsProvider, null);
        }

        /// <summary>
        /// The number of virtual children equals the object count, or 0 without an analysis.
        /// </summary>
        protected sealed override int InternalGetVChildCount()
        {
            return PunktAnalyse?.ObjectCount ?? 0;
        }

        /// <summary>
        /// Reads only the cache. A missing cache and an Invalid entry both count as not visible
        /// here, whereas IsVisible computes Invalid entries on demand.
        /// </summary>
        protected override bool InternalIsElementVisble(IElementInfo elementInfo)
        {
            int idx = PunktAnalyse.ObjectIndex(elementInfo.Key);
            VisibilityState state = VisibilityCache?.GetVisibility((uint)idx) ?? VisibilityState.Invisible;
            return state == VisibilityState.Visible;
        }

        #region IHierarchySupport Members

        /// <summary>
        /// Builds one root node with one child node per object in index order, each labelled
        /// "Symbol" plus its ID. The whole tree is rebuilt on every call.
        /// </summary>
        HierarchicalRootNodeCollection IHierarchySupport.GetRoots()
        {
            var hrnc = new HierarchicalRootNodeCollection();
            var root = new HierarchicalNode(null, SymbolAnalysisLayer_Resources.AllSymbols);
            for (int i = 0; i < PunktAnalyse.ObjectCount; i++)
            {
                var node = new HierarchicalNode(PunktAnalyse.ObjectID(i), string.Format("{0} {1}", "Symbol", PunktAnalyse.ObjectID(i)));
                root.Childs.Add(node);
            }
            hrnc.Add(root);
            return hrnc;
        }

        #endregion

        #region IVisibilityMapping Members

        /// <summary>
        /// Builds a mask from the union of the requested objects' outlines as currently placed,
        /// including manual moves. The IDs go into a binary tree with the general key comparer so
        /// that each object's membership test is a lookup. The cast requires enumObjects to be a
        /// generic enumerable of reference-typed items, otherwise it throws InvalidCastException.
        /// </summary>
        IMask IMaskProvider.GetMask(System.Collections.IEnumerable enumObjects)
        {

            BST<object> bstObjects = new BST<object>();
            bstObjects.Comparer = LTGeneralKeyComparer.Instance;
            bstObjects.AddRange((IEnumerable<object>)enumObjects);

            PolyPolygonF ppf = new PolyPolygonF();
            // The symbol scale here is the inverse measurement scale without signature scale
            // adaption; for example, a MeasurementScale of 2 gives 0.5.
            float fMeasurementScale = 1 / MeasurementScale;
            List<PolyPolygonF> lstPolys = new List<PolyPolygonF>();
            for (int i = 0; i < PunktAnalyse.ObjectCount; i++)
            {
                if (bstObjects.Contains(PunktAnalyse.ObjectID(i)))
                {
                    PointF pt, pto;
                    // The displayed centre is used, so a moved symbol contributes its outline at
                    // the moved position.
                    InternalGetCenter(i, out pt, out pto);
                    // mdo maps symbol-local coordinates, whose origin is the symbol centre, to
                    // layer coordinates.
                    Matrix mdo = GetDrawObjectMatrix(fMeasurementScale, pt);
                    ILayerBoundPointAnalysisPolygonSupport ilbpapoly = PunktAnalyse as ILayerBoundPointAnalysisPolygonSupport;
                    PointAnalysisPaintArgs pparglabel = new PointAnalysisPaintArgs(i, new PointF(0, 0), DrawObjectAspects.DrawAll, mdo);
                    // Analyses that supply polygon shapes contribute their exact outline. All
                    // other analyses contribute the bounding rectangle that DrawObject reports,
                    // turned into a polygon.
                    if (ilbpapoly != null)
                    {
                        PolyPolygonF ppfShape = ilbpapoly.GetObjectShape(pparglabel);
                        ppfShape = ppfShape.Transform(mdo);
                        lstPolys.Add(ppfShape);
                    }
                    else
                    {
                        RectangleF rect = PunktAnalyse.DrawObject(pparglabel);
                        rect = rect.TransformRect(mdo);
                        PolygonF pgon = new PolygonF(rect);
                        lstPolys.Add(pgon);
                    }
                }

            }
            // The union merges overlapping outlines into one polygon set.
            ppf = PolyPolygonF.Union(lstPolys.ToArray());
            // The projection of a GeographicArea parent is attached so the mask's coordinates can
            // be related to it. Any other parent yields a mask without projection settings.
            if(Parent is GeographicArea)
                return new SimpleMask(ppf, ((GeographicArea)Parent).ProjectionSettings);
            return new SimpleMask(ppf, null);
        }

        #endregion

        /// <summary>
        /// Moves a stored state to the new key and updates the state's own Key so the two stay
        /// equal. The stored virtual child for the old key is always dropped and the visibility
        /// cache cleared, even when no state existed for the old key.
        /// </summary>
        public void ChangeKey(string oldKey, string newKey)
        {
            if (m_movedObjects.TryGetValue(oldKey, out SymbolicObjectState state))
            {
                if (state != null)
                {
                    m_movedObjects.Remove(oldKey);
                    state.Key = newKey;
                    m_movedObjects[newKey] = state;
                }
            }
            InternalRemoveStoredVChild(oldKey);
            InvalidateVisibilityCache();
        }

        /// <summary>
        /// An arrow back to the original position is drawn only when all of these hold: the
        /// analysis has persistent IDs, a state exists for this ID, ShowArrow is set, and the
        /// symbol covers a non-empty area.
        /// </summary>
        private bool DoPaintArrow(int idx)
        {
            if (!PunktAnalyse.HasPersistentObjectIDs)
                return false;
            object key = PunktAnalyse.ObjectID(idx);
            if (key != null)
                if (m_movedObjects.TryGetValue(key.ToString(), out SymbolicObjectState state))
                {
                    if (!state.ShowArrow)
                        return false;
                    // This DrawObject call only measures the symbol. An empty area means nothing
                    // would be drawn, so no arrow is drawn either.
                    PointAnalysisPaintArgs e = new PointAnalysisPaintArgs(idx, PointF.Empty, DrawObjectAspects.DrawObject, null);
                    if (PunktAnalyse.DrawObject(e).IsAreaEmpty())
                        return false;
                    return true;
                }
            return false;
        }

        /// <summary>
        /// Projects the analysis position into this layer's projection and ignores any manual move.
        /// </summary>
        public PointF GetOriginalCenter(int idx)
        {
            IGeoCoordinate co = PunktAnalyse.ObjectPosition(idx);
            return co.ToPoint(ProjectionSettings);
        }

        public IGeoCoordinate GetOriginalCenterCoordinate(int idx)
        {
            return PunktAnalyse.ObjectPosition(idx);
        }

        /// <summary>
        /// Passes no spatial filter, so the result is the moved centre if one applies and otherwise
        /// the original projected position.
        /// </summary>
        public PointF GetCenter(int idx)
        {
            PointF ret, orig;
            InternalGetCenter(idx, out ret, out orig);
            return ret;
        }

        private void InternalGetCenter(int idx, out PointF fptCenter, out PointF fptOriginalCenter)
        { InternalGetCenter(idx, null, out fptCenter, out fptOriginalCenter); }



        /// <summary>
        /// Returns whether the displayed centre lies inside frtSpatialFilter; a null filter accepts
        /// everything. Both outputs are PointF.Empty when the object is filtered out. A stored move
        /// is looked up only when states exist, IDs are persistent, the ID is non-null and the
        /// state holds a valid centre. A moved symbol can land inside the filter even though its
        /// original position is outside, so the original is recomputed in that case and the filter
        /// is tested again against the final centre.
        /// </summary>
        private bool InternalGetCenter(int idx, IGeoBounds frtSpatialFilter, out PointF fptCenter, out PointF fptOriginalCenter)
        {
            IGeoCoordinate co = GetOriginalCenterCoordinate(idx);
            bool contained = frtSpatialFilter == null || frtSpatialFilter.Contains(co);

            fptOriginalCenter = contained ? co.ToPoint(ProjectionSettings) : PointF.Empty;
            fptCenter = fptOriginalCenter;
            if (this.m_movedObjects.Count == 0)
                return contained;
            if (!PunktAnalyse.HasPersistentObjectIDs)
                return contained;
            var key = PunktAnalyse.ObjectID(idx);
            if (key == null)
                return contained;
            if (!this.m_movedObjects.TryGetValue(key.ToString(), out SymbolicObjectState soi))
                return contained;
            // A state whose Mittelpunkt.X equals InvalidPoint.X holds no stored centre, so the
            // original position stays in use.
            if (soi.Mittelpunkt.X == SymbolicObjectState.InvalidPoint.X)
                return contained;
            // The original position was blanked by the first filter test, but a stored move is
            // about to be applied. The unfiltered original position is therefore needed as the
            // reference.
            if (!contained)
            {
                TraceHelper.Assert(fptOriginalCenter.IsEmpty && fptCenter.IsEmpty);
                fptOriginalCenter = co.ToPoint(ProjectionSettings);
                fptCenter = fptOriginalCenter;
            }
            // A stored centre equal to the original position is no move at all, so the state's
            // location is reset.
            if (soi.Mittelpunkt == fptOriginalCenter)
                soi.ResetLocation();
            // Bezugspunkt records the original position the move was made against. An invalid one
            // adopts the current original position.
            if (soi.BezugspunktIsInvalid)
                soi.Bezugspunkt = fptOriginalCenter;
            // The stored centre is used unless the analysis position has drifted from Bezugspunkt
            // and the analysis asks for moves to be reset on position change. For example, with
            // Bezugspunkt (100,200), a current original of (100,250) and that flag set, the move
            // is rejected and the original centre remains.
            if (!ShouldRejectStoredMovement(soi, fptOriginalCenter, this.ProjectionSettings) || !PunktAnalyse.ResetManualMovementsIfObjectPositionChanged)
                fptCenter = soi.Mittelpunkt;

            // The filter is tested again as a rectangle in this layer's projection, against the
            // centre actually displayed.
            contained = frtSpatialFilter == null || frtSpatialFilter.ToRectangle(ProjectionSettings).Contains(fptCenter);

            if (!contained)
                fptCenter = PointF.Empty;
            return contained;
        }

        /// <summary>
        /// Without projection settings, any difference from Bezugspunkt rejects the move. With
        /// them, each axis has a tolerance of 1e-5 times the larger magnitude. For example, at X =
        /// 1,000,000 the tolerance is 10, so an X difference of 5 keeps the move and 11 rejects it.
        /// </summary>
        private static bool ShouldRejectStoredMovement(SymbolicObjectState sos, PointF fptOriginalCenter, ProjectionSettings sr)
        {
            if (sr == null)
                return sos.Bezugspunkt != fptOriginalCenter;
            const float fError = 0.00001f;
            // The tolerance is taken from the larger absolute coordinate, so it is never negative.
            float fdX = Math.Max(Math.Abs(fptOriginalCenter.X), Math.Abs(sos.Bezugspunkt.X)) * fError;
            float fdY = Math.Max(Math.Abs(fptOriginalCenter.Y), Math.Abs(sos.Bezugspunkt.Y)) * fError;
            if (Math.Abs(sos.Bezugspunkt.X - fptOriginalCenter.X) > fdX || Math.Abs(sos.Bezugspunkt.Y - fptOriginalCenter.Y) > fdY)
                return true;
            return false;
        }

        /// <summary>
        /// The labelling anchor comes from the stored state when the ID is persistent and a state
        /// exists. Otherwise Default is returned.
        /// </summary>
        internal AnchorStylesExt GetLabellingAnchor(int idx)
        {
            var key = PunktAnalyse.ObjectID(idx);
            if (key != null && this.PunktAnalyse.HasPersistentObjectIDs && this.m_movedObjects.TryGetValue(key.ToString(), out SymbolicObjectState soi))
                return soi.LabellingAnchor;
            return AnchorStylesExt.Default;
        }

        /// <summary>
        /// Both operations are prepended, so a symbol-local point is scaled first and then moved to
        /// fpt; the result is then passed through Mirroring.GetMirrored about (0,0). For example,
        /// with fScale 0.5 and fpt (10,20), the local point (4,0) becomes (2,0) and then (12,20)
        /// before mirroring.
        /// </summary>
        protected Matrix GetDrawObjectMatrix(float fScale, PointF fpt)
        {
            Matrix m = new Matrix();
            m.Translate(fpt.X, fpt.Y, MatrixOrder.Prepend);
            m.Scale(fScale, fScale, MatrixOrder.Prepend);
            m = BriveVik.Common.Graphics.Transformation.Mirroring.GetMirrored(m, new PointF(0, 0));
            return m;
        }

        /// <summary>
        /// Clearing the list makes the next SizeSortedIndex access measure every object again.
        /// </summary>
        public void InvalidateSizeSort() { m_sizeSortedIndex = null; }
        /// <summary>
        /// Holds one (size, index) entry per object, sorted by SizeIndexPair's ordering unless all
        /// symbols have equal size. Painting walks it in order and hit testing walks it backwards.
        /// </summary>
        List<SizeIndexPair> m_sizeSortedIndex;

        /// <summary>
        /// This guard makes a nested access during a build, for example from a DrawObject or
        /// DrawLabel callback, throw instead of recursing.
        /// </summary>
        bool m_bBuildingSizeSortedIndex;
        private List<SizeIndexPair> SizeSortedIndex
        {
            get
            {
                if (m_bBuildingSizeSortedIndex)
                    throw new InvalidOperationException("201109091141");
                m_bBuildingSizeSortedIndex = true;
                try { return InternalGetSizeSortedIndex(); }
                finally { m_bBuildingSizeSortedIndex = false; }
            }
        }

        /// <summary>
        /// The signature scale adaption at the last build. It lets the cached extent be rescaled
        /// when only the adaption changed.
        /// </summary>
        float m_LastScaleAdaption;
        /// <summary>
        /// The largest width and height of any symbol plus its label, in layer units. Empty means
        /// not yet computed. Clip bounds and hit-test rectangles are widened by this extent.
        /// </summary>
        SizeF m_maxObjExt = SizeF.Empty;
        /// <summary>
        /// When a list exists and both the old and new adaption are non-zero, the cached list is
        /// reused and only the extent is scaled by their ratio. For example, an old adaption of 1
        /// and a new one of 2 turn an extent of (5,3) into (10,6). Otherwise every object is
        /// measured once and the list is rebuilt.
        /// </summary>
        private List<SizeIndexPair> InternalGetSizeSortedIndex()
        {
            if (PunktAnalyse == null)
                throw new InvalidOperationException("201109091140");
            long lCount = this.PunktAnalyse.ObjectCount;
            // A size mismatch means the object count changed since the build, so the list is
            // discarded and rebuilt.
            if (m_sizeSortedIndex != null && m_sizeSortedIndex.Count != lCount)
            {                
                TraceHelper.Assert(false, "SymbolAnalysisLayer: m_sizeSortedIndex hat falsche Größe.");
                AnalysisTrace.TraceError("SymbolAnalysisLayer: m_sizeSortedIndex hat falsche Größe.");
                m_sizeSortedIndex = null;//neu machen... lieber Performancebremse als Absturz....
            }
            //Maßstabskorrektur:
            float fPTScale = WindowlessComponentHelper.GetSignatureScaleAdaption(this);
            if (m_sizeSortedIndex != null && m_LastScaleAdaption != 0.0f && fPTScale != 0.0f)
            {
                float faktor = fPTScale / m_LastScaleAdaption;
                m_maxObjExt = m_maxObjExt.Scale(new SizeF(faktor, faktor));
                m_LastScaleAdaption = fPTScale;
                return m_sizeSortedIndex;
            }
            m_LastScaleAdaption = fPTScale;
            m_sizeSortedIndex = new List<SizeIndexPair>((int)lCount);
            m_maxObjExt = new SizeF(0f, 0f);
            // Without the performance-hints interface, labels are assumed to be drawn, sizes are
            // assumed to differ, and width is the sort key.
            bool bAllObjectsEqualSize = this.PunktAnalyse is ILayerBoundPointAnalysisPerformanceHints && ((ILayerBoundPointAnalysisPerformanceHints)PunktAnalyse).SymbolsHaveEqualSize;
            bool bDrawsLabels= !(this.PunktAnalyse is ILayerBoundPointAnalysisPerformanceHints) || ((ILayerBoundPointAnalysisPerformanceHints)PunktAnalyse).DrawsLabels;
            bool bSymbolsDifferInHeight = this.PunktAnalyse is ILayerBoundPointAnalysisPerformanceHints && ((ILayerBoundPointAnalysisPerformanceHints)PunktAnalyse).SymbolsDifferInHeight;
            // Symbols are measured at the origin with scale fPTScale/MeasurementScale. For
            // example, a MeasurementScale of 4 with an adaption of 2 gives 0.5.
            Matrix m0 = GetDrawObjectMatrix(1f / (this.MeasurementScale / fPTScale), new PointF(0, 0));
            Matrix mInvertedZero = m0.Inverted();
            Matrix mLabel = CompositeTransform.Clone();
            mLabel.Multiply(m0, MatrixOrder.Prepend);
            DrawObjectMatrixHelper hUpperLevelTransformGetter = new DrawObjectMatrixHelper(this, m0);
            IStylingContext sc = StylingContextHelper.GetStylingContext(this).CreateForScaledOutput(m0);
            for (int i = 0; i < lCount; i++)
            {
                try
                {
                    PointAnalysisPaintArgs pparg = new PointAnalysisPaintArgs(i, new PointF(0, 0), DrawObjectAspects.DrawAll, mInvertedZero);
                    RectangleF rect = PunktAnalyse.DrawObject(pparg);
                    // The sort key is taken from the untransformed rectangle: the height when
                    // symbols differ in height, otherwise the width.
                    m_sizeSortedIndex.Add(new SizeIndexPair(bSymbolsDifferInHeight ? rect.Height : rect.Width, i));
                    //Textgröße wenn nötig einrechnen.
                    if (bDrawsLabels)
                    {
                        // The label rectangle is merged in so the maximum extent also covers
                        // labels.
                        RectangleF rectText = this.PunktAnalyse.DrawLabel(new DrawAnalysisLabelArgs(i, sc, mLabel, hUpperLevelTransformGetter.GetTransform, rect, MaxLabelPadding, GetLabellingAnchor(i), fPTScale));
                        rect = RectangleF.Union(rectText, rect);
                    }
                    // The rectangle is converted to layer units before it can update the maximum
                    // extent.
                    rect = rect.TransformRect(m0);
                    TraceHelper.Assert(!float.IsNaN(rect.Width));
                    TraceHelper.Assert(!float.IsNaN(rect.Height));
                    this.m_maxObjExt.Width = Math.Max(this.m_maxObjExt.Width, rect.Width);
                    this.m_maxObjExt.Height = Math.Max(this.m_maxObjExt.Height, rect.Height);
                    // With the equal-size hint, the first non-empty measurement is reused for all
                    // remaining indexes, so those objects are never measured and the loop ends.
                    if (bAllObjectsEqualSize && !rect.IsEmpty)
                    {
                        for (int j = i + 1; j < lCount; j++)
                        {
                            m_sizeSortedIndex.Add(new SizeIndexPair(rect.Width, j));
                        }
                        break;
                    }
                }
                catch
                {
                    // A failed measurement gets size 0 unless its entry was already added. This
                    // keeps exactly one entry per index, and GetSymbolsInRect skips size-0
                    // entries.
                    if (m_sizeSortedIndex.Count <= i)
                        m_sizeSortedIndex.Add(new SizeIndexPair(0f, i));
                }
            }
            TraceHelper.Assert(m_sizeSortedIndex.Count == lCount);
            // Sorting is only needed when sizes can differ; equal-size entries stay in index
            // order.
            if (!bAllObjectsEqualSize)
                m_sizeSortedIndex.Sort();
            return m_sizeSortedIndex;
        }

        /// <summary>
        /// Reading SizeSortedIndex fills m_maxObjExt as a side effect. The returned list itself is
        /// not used here.
        /// </summary>
        protected SizeF MaxObjectExt
        {
            get
            {
                if (m_maxObjExt.IsEmpty)
                {
                    List<SizeIndexPair> sii = this.SizeSortedIndex;
                }
                return m_maxObjExt;
            }
        }

        /// <summary>
        /// This padding is passed to every DrawLabel call through MaxLabelPadding.
        /// </summary>
        const float ConstMaxLabelPadding = 0.03f;
        protected float MaxLabelPadding { get { return ConstMaxLabelPadding; } }

        public override EstimatedPaintDuration EstimatedPaintDuration { get { return EstimatedPaintDuration.ExtremlyLong; } }

        /// <summary>
        /// The measured extent and index are in layer units and depend on the projection, so both
        /// are dropped. Each stored state receives the projection obtained for the previous map
        /// settings, enumerated over a snapshot of the values. The visibility cache is cleared
        /// after the base class has handled the change.
        /// </summary>
        protected override void OnMapProjectionChanged(GeoProjectionArgs e)
        {
            // Die gespeicherte Größe hängt von der Projektion ab und muss daher ungültig gemacht werden.
            m_maxObjExt = SizeF.Empty;
            m_sizeSortedIndex = null;
            if(this.m_movedObjects.Count>0)
            {
                var p = e.GetProjection(e.PreviousMapSettings);
                foreach (SymbolicObjectState soi in this.m_movedObjects.Values.ToArray() )
                {
                    soi.ChangeProjection(p);
                }
            }
            base.OnMapProjectionChanged(e);
            InvalidateVisibilityCache();
        }


        /// <summary>
        /// The mask decides visibility, so a new mask makes the cached visibilities stale.
        /// </summary>
        protected override void OnMaskChanged()
        {
            base.OnMaskChanged();
            InvalidateVisibilityCache();
        }

        /// <summary>
        /// The two arrays are parallel. The optional mapping converts an array position to an
        /// object index and defaults to the identity. In the first stage, an entry with an empty
        /// centre, or one rejected by the logical filter, is Invisible and every other entry is
        /// Visible. In the second stage, the geometric mask test can turn Visible candidates
        /// Invisible, but only when a mask exists and no logical filter was derived.
        /// </summary>
        private VisibilityState[] CalcVisibilitiesForMultiple(PointF[] centerPoints, PointF[] originalCenterPoints, Func<int, int> indexToRealObjectIndex = null)
        {
            if (centerPoints == null)
                throw new ArgumentNullException(nameof(centerPoints));
            if (originalCenterPoints == null)
                throw new ArgumentNullException(nameof(originalCenterPoints));
            int lCount = centerPoints.Length;
            if (originalCenterPoints.Length != lCount)
                throw new ArgumentException("centerPoints.Length != originalCenterPoints.Length");
            VisibilityState[] ret = new VisibilityState[centerPoints.Length];
            List<PointF> listCenterPoints = new List<PointF>(lCount);
            List<PointF> listOriginalCenterPoints = new List<PointF>(lCount);
            List<int> listIndexMapping = new List<int>(lCount);
            // A logical filter derived from the mask selects objects by ID and replaces the
            // geometric mask test.
            var filter = PunktAnalyse.GetLogicalFilter(this.Mask);
            for (int i = 0; i < lCount; i++)
            {
                int realIndex = i;
                if (indexToRealObjectIndex != null)
                {
                    realIndex = indexToRealObjectIndex.Invoke(i);
                }

                PointF ptLocation = centerPoints[i];//holt auch geänderte!
                PointF ptOriginalLocation = originalCenterPoints[i];
                ret[i] = VisibilityState.Invisible;
                // An empty point means the centre was filtered out or unavailable, so the entry
                // stays Invisible.
                if (!ptLocation.IsEmpty && !ptOriginalLocation.IsEmpty)
                {
                    if (filter == null || filter.Contains(PunktAnalyse.ObjectID(realIndex)))
                    {
                        // listIndexMapping records each candidate's array position so the mask
                        // results, which are indexed by candidate, can be mapped back.
                        listIndexMapping.Add(i);
                        listCenterPoints.Add(ptLocation);
                        listOriginalCenterPoints.Add(ptOriginalLocation);
                        ret[i] = VisibilityState.Visible;
                    }
                }
            }
            if (Mask?.Mask != null && listIndexMapping.Count > 0 && filter == null)
            {
                {
                    bool[] sichtbar = MaskedElementVisibility.IsVisible(Mask.Mask,
                        listCenterPoints.ToArray(), listOriginalCenterPoints.ToArray(),
                        MaskedElementVisibilityOptions.ChangedProjectionIgnored | MaskedElementVisibilityOptions.CanBeSeperatedProjection | MaskedElementVisibilityOptions.CenterPointIsRelevantForVisibilityEvenIfAreaIsVisible);
                    for (int i = 0; i < listIndexMapping.Count; i++)
                    {
                        int idx = listIndexMapping[i];
                        VisibilityState vs = ret[idx];
                        if (vs == VisibilityState.Visible && !sichtbar[i])
                        {
                            ret[idx] = VisibilityState.Invisible;
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns null without an analysis. The cache is rebuilt when it is missing or its
        /// capacity no longer matches the object count. A rebuild computes every centre first and
        /// then all visibilities in one batch.
        /// </summary>
        protected IndexBasedVisibilityCache VisibilityCache
        {
            get
            {
                if (PunktAnalyse == null)
                    return null;
                if (m_visCache != null && PunktAnalyse.ObjectCount != m_visCache.Capacity)
                    m_visCache = null;
                if (m_visCache == null)
                {
                    int lCount = PunktAnalyse.ObjectCount;
                    PointF[] centerPoints = new PointF[lCount];
                    PointF[] originalCenterPoints = new PointF[lCount];
                    for (int i = 0; i < lCount; i++)
                    {

                        InternalGetCenter(i, out centerPoints[i], out originalCenterPoints[i]);
                    }
                    var retlist = CalcVisibilitiesForMultiple(centerPoints, originalCenterPoints);
                    m_visCache = new IndexBasedVisibilityCache(lCount);
                    for (int i = 0; i < lCount; i++)
                        m_visCache.SetVisibility((uint)i, retlist[i]);
                }
                return m_visCache;
            }
        }

        /// <summary>
        /// Returns false without an analysis. A cached Visible or Invisible answer is returned
        /// directly. An Invalid entry is computed for this single index and written back into the
        /// cache.
        /// </summary>
        public bool IsVisible(uint objectIndex)
        {
            if (VisibilityCache == null)
                return false;
            VisibilityState vs = this.VisibilityCache.GetVisibility(objectIndex);
            if (vs != VisibilityState.Invalid)
                return vs == VisibilityState.Visible;
            InternalGetCenter((int)objectIndex, out PointF centerPoint, out PointF originalCenterPoint);

            VisibilityState[] visibilities = this.CalcVisibilitiesForMultiple(
                new[] { centerPoint },
                new[] { originalCenterPoint },
            n => (int)objectIndex);

            if (visibilities == null || visibilities.Length != 1)
                throw new InvalidOperationException();
            var visibility = visibilities[0];
            TraceHelper.Assert(visibility != VisibilityState.Invalid);
            m_visCache.SetVisibility(objectIndex, visibility);
            return visibility == VisibilityState.Visible;
        }

        /// <summary>
        /// Null means the cache is recomputed on its next access.
        /// </summary>
        IndexBasedVisibilityCache m_visCache;

        internal void InvalidateVisibilityCache()
        {
            m_visCache = null;
        }

        /// <summary>
        /// Paints one aspect of all objects in size-sorted order, in blocks of up to BlockDrawCount
        /// objects. It resumes at the position stored by GetBrokenPaintData and stores the current
        /// position when PerformPaintPartial asks for a break. These positions are indexes into the
        /// sorted list, not object indexes.
        /// </summary>
        private void internalDrawContent(PaintArgs e, DrawObjectAspects aspects, float fScalex, ILinearStyle lsArrows)
        {
            //Maßstabskorrektur:
            float fPTScale = WindowlessComponentHelper.GetSignatureScaleAdaption(this);
            // The signature scale adaption is folded into the symbol scale.
            fScalex *= fPTScale;
            float fScale = 1 / fPTScale;
            AnalysisPaintArgs ppa = new AnalysisPaintArgs(e);
            PunktAnalyse.BeginDraw(ppa);
            bool bDrawsLabels = !(PunktAnalyse is ILayerBoundPointAnalysisPerformanceHints) || ((ILayerBoundPointAnalysisPerformanceHints)PunktAnalyse).DrawsLabels;
            bool bClassifiedSymbolDrawing = (this.PunktAnalyse is ILayerBoundPointAnalysisPerformanceHints && ((ILayerBoundPointAnalysisPerformanceHints)PunktAnalyse).UsesClassifiedSymbols);
            // The bitmap replacement cache is used only for classified symbols drawn on bitmap
            // graphics.
            bool bReplacementCache = bClassifiedSymbolDrawing && AnalysisPaintArgs.IsBitmapGraphics(e.Graphics); // bei PDF und Platte geht es langsamer.
            List<SizeIndexPair> sortedIndex = this.SizeSortedIndex;
            // With no graphics the clip is empty, which disables all culling below.
            RectangleF frtInterchangeSpace = (ppa.Graphics == null) ? RectangleF.Empty : ppa.Graphics.ClipBounds;

            GeoBoundsWithCache bounds = null;
            // The query rectangle is the clip widened by the maximum extent, so a symbol whose
            // centre lies just outside the clip but whose body reaches into it is still found. For
            // example, a clip spanning X 0 to 100 with a maximum width of 8 becomes -8 to 108.
            if (!frtInterchangeSpace.IsEmpty)
            {
                RectangleF fBounds = frtInterchangeSpace;
                fBounds.Inflate(this.MaxObjectExt.Width, this.MaxObjectExt.Height);
                bounds = new GeoBoundsWithCache(fBounds, ProjectionSettings);
            }
            // j is a position in sortedIndex.
            int j = 0;
            BitmapReplacementCache bitReplaceCache = new BitmapReplacementCache();
            Stopwatch sw = new Stopwatch();
            int ticks = 0;
            object paintData = base.GetBrokenPaintData(e, true);
            if (paintData != null)
                j = (int)paintData;
            int nContinueIndex = j;
            while (j < this.PunktAnalyse.ObjectCount)
            {
                // The break check is skipped for the block at the resume position, so each call
                // draws at least one block before it can be interrupted.
                if (j > nContinueIndex)
                {
                    PaintPartialResults ppr = PerformPaintPartial(e);
                    if (ppr == PaintPartialResults.BreakPaint)
                    {
                        SetBrokenPaintData(e, j);
                        break;
                    }
                }
                int
    k = j;
                List<int> objIdxs = new List<int>(BlockDrawCount);
                List<PointF> centerPoints = new List<PointF>(BlockDrawCount);
                List<PointF> originalCenterPoints = new List<PointF>(BlockDrawCount);
                int blockCount = 0;
                int lCount = PunktAnalyse.ObjectCount;
                // Scans forward from j and collects objects whose displayed centre lies in the
                // query bounds, up to BlockDrawCount of them. Objects outside the bounds do not
                // count toward the block. k ends at the last scanned position so the next block
                // starts after it.
                for (int i = j; i < lCount; i++)
                {
                    int idx = sortedIndex[i].nIndex;
                    k = i;
                    if (InternalGetCenter(idx, bounds, out PointF ptLocation, out PointF origObjLocation))
                    {
                        blockCount++;
                        objIdxs.Add(idx);
                        centerPoints.Add(ptLocation);
                        originalCenterPoints.Add(origObjLocation);
                        if (blockCount >= BlockDrawCount)
                            break;
                    }
                }

                for (int i = 0; i < blockCount; i++)
                {
                    int idx = objIdxs[i];

                    PointF ptLocation = centerPoints[i];
                    PointF origObjLocation = originalCenterPoints[i];

                    // Without a cache, every object is treated as Visible.
                    VisibilityState visible = this.VisibilityCache?.GetVisibility((uint)idx) ?? VisibilityState.Visible;
                    if (visible == VisibilityState.Visible)
                    {
                        // Each object is culled individually: a box of plus or minus the maximum
                        // extent around its centre must intersect the clip.
                        RectangleF bounds2 = RectangleF.FromLTRB(ptLocation.X - MaxObjectExt.Width, ptLocation.Y - MaxObjectExt.Height,
                            ptLocation.X + MaxObjectExt.Width, ptLocation.Y + MaxObjectExt.Height);
                        if (frtInterchangeSpace.IsEmpty || frtInterchangeSpace.IntersectsWith(bounds2))
                        {
                            // The transform is saved and then restored in finally, so one symbol's
                            // matrix does not accumulate onto the next.
                            IGraphicsStateEx g = GraphicsStateHelper.SaveTransform(e.Graphics, true);
                            RectangleF rect4 = RectangleF.Empty;
                            Matrix m0 = GetDrawObjectMatrix(fScalex, ptLocation);
                            ppa.Graphics.MultiplyTransform(m0);
                            Matrix mInverted = m0.Inverted();
                            IStylingContext sc = StylingContextHelper.GetStylingContext(this).CreateForScaledOutput(m0);
                            try
                            {
                                TraceHelper.Assert(lsArrows == null || lsArrows.Unit == Units.Point, "Unit Point wird hier fest vorausgesetzt.");
                                // The arrow is drawn only in the object pass. It runs from the
                                // local origin, which is the displayed centre, to the original
                                // position mapped into symbol-local coordinates by the inverse
                                // matrix. A thin black line is used when no arrow style is given.
                                if (DoPaintArrow(idx) && ((aspects & DrawObjectAspects.DrawObject) == DrawObjectAspects.DrawObject))
                                {
                                    IGeoCoordinate tmpXY = PunktAnalyse.ObjectPosition(idx);

                                    PointF ptTar = tmpXY.ToPoint(ProjectionSettings).TransformPoint(mInverted);
                                    if (lsArrows == null)
                                        ppa.Graphics.DrawLine(new Pen(Color.Black, 0f), new PointF(0, 0), ptTar);
                                    else
                                        lsArrows.DrawLine(ppa.Graphics, sc, new PointF(0, 0), ptTar);
                                }

                                SymbolAnalysisPaintArgs pparga = new SymbolAnalysisPaintArgs(idx, ppa.Graphics, ppa.IsBitmapGraphics(), new PointF(0, 0), aspects, m0);
                                pparga.BitmapReplacementCache = bitReplaceCache;
                                pparga.UseBitmapReplacementCache = bReplacementCache;
                                rect4 = PunktAnalyse.DrawObject(pparga);
                                ticks += pparga.TickCountDrawCore;
                                // Labels are drawn only in the object pass and only for symbols
                                // with positive width and height.
                                if (bDrawsLabels && (rect4.Width > 0 && rect4.Height > 0) && ((aspects & DrawObjectAspects.DrawObject) == DrawObjectAspects.DrawObject))
                                {
                                    PunktAnalyse.DrawLabel(new DrawAnalysisLabelArgs(idx, e.Graphics, sc, new SymbolAnalysisLayer.DrawObjectMatrixHelper(this, m0).GetTransform, rect4, MaxLabelPadding, GetLabellingAnchor(idx), fPTScale));

                                }
                            }
                            catch (Exception ex)
                            {
                                // An error on one object is traced, and drawing continues with the
                                // next object.
                                TraceHelper.TraceError(ex, true);
                            }
                            finally
                            {
                                GraphicsStateHelper.RestoreTransform(ppa.Graphics, g);
                            }
                            rect4 = rect4.TransformRect(m0);
                            // A user abort is checked after every drawn symbol. Its exception
                            // propagates out through the public drawing method.
                            UserAbortDrawException.ThrowIfCanceled(() => this.Control as Control);
                            e.Flush();
                        }
                    }
                }
                j = k + 1;//plusplus hier! nach der Schleife ist j auf lCount, und die Teiloptimierung wird nicht gezündet!
            }
            PunktAnalyse.EndDraw(ppa);
            PerformanceMonitor?.InsertActionDirect("Zeichnen der Symbole (Core)", ticks, false);
            AnalysisTrace.TraceInformation($"{nameof(SymbolAnalysisLayer)} getVisibilities: {sw.ElapsedMilliseconds} ms");
        }

        /// <summary>
        /// One result of GetSymbolsInRect: an object index and its displayed centre.
        /// </summary>
        struct SymbolInRectResult
        {
            public int SymbolIndex { get; set; }
            public PointF CenterPoint { get; set; }
        }

        #region IDrawingLayer Members
        /// <summary>
        /// Nothing is drawn while the analysis is in editing mode. The shadow pass runs before the
        /// object pass, so objects cover the shadows. The scale is 1/MeasurementScale divided by
        /// the correction factor; for example, a MeasurementScale of 2 with a correction of 0.5
        /// gives 1. The smoothing mode is restored afterwards.
        /// </summary>
        protected override void internalDrawContent(PaintArgs e)
        {
            if (this.PunktAnalyse == null || this.PunktAnalyse.EditingMode)
                return;
            SmoothingMode sm = e.Graphics.SmoothingMode;
            long lCount = PunktAnalyse.ObjectCount;

            bool bDrawsShadows = !(this.PunktAnalyse is ILayerBoundPointAnalysisPerformanceHints) || ((ILayerBoundPointAnalysisPerformanceHints)PunktAnalyse).DrawsShadows;

            float fScaleX = 1 / MeasurementScale;
            fScaleX /= e.MeasurementScaleKorrektur;

            // An index whose size no longer matches the object count is dropped before drawing.
            if (this.SizeSortedIndex != null && this.SizeSortedIndex.Count != lCount)
                m_sizeSortedIndex = null;
            try
            {
                if (bDrawsShadows)
                    internalDrawContent(e, DrawObjectAspects.DrawShadow, fScaleX, PunktAnalyse.StylePosArrows);
                internalDrawContent(e, DrawObjectAspects.DrawObject, fScaleX, PunktAnalyse.StylePosArrows);
            }
            catch (UserAbortDrawException)
            {
                throw;//wird bei Eingabe dazu benötigt, daß der Aufrufer erfährt, ob alles gezeichnet wurde.
            }
            catch (Exception ex)
            {
                TraceHelper.TraceError(ex, true);
            }

            finally
            {
                e.Graphics.SmoothingMode = sm;
            }

        }

        /// <summary>
        /// Acts only on a child already generated for this key. A child whose key or parent does
        /// not match is asserted and ignored. Bounds equal to the current location cause no change.
        /// Empty bounds remove the child from Childs and from the store. Any other bounds replace
        /// the location while change events are suspended.
        /// </summary>
        void UpdateVirtualSymbol(object key, RectangleF frtUnscaledBounds)
        {
            if (key == null)
                return;
            if (!this.IsVChildGenerated(key))
                return;
            VirtualSymbol vs = GetVChild(key) as VirtualSymbol;
            if (vs != null)
            {
                if (!object.Equals(vs.Key, key) || vs.Parent == null)
                {
                    TraceHelper.Assert("050420121814: In der Liste der VirtualSymbols wurde ein Symbol unter falschem Schlüssel abgelegt oder der Parent ist null.", false);
                    vs = null;
                }
            }
            if (vs == null)
                return;
            ParallelogramF bounds = new ParallelogramF(frtUnscaledBounds);


            if (bounds.Equals(vs.Location))
                return;

            if(frtUnscaledBounds.IsEmpty)
            {
                // BeginInit and EndInit group the removal into one change of the layer.
                this.BeginInit();
                this.Childs.Remove(vs);
                this.EndInit();
                InternalRemoveStoredVChild(key);
                return;
            }
            vs.BeginInit();
            vs.SuspendChangedEvent();
            try
            {
                vs.Location = bounds;
            }

            finally
            {
                vs.ResumeChangedEvent();
                vs.EndInit();
            }

        }
        #endregion

        /// <summary>
        /// Returns the per-axis absolute differences, not a Euclidean distance; for example, (1,5)
        /// and (4,2) give (3,3).
        /// </summary>
        public static SizeF Distance(PointF fpt1, PointF fpt2)
        {
            SizeF ret = new SizeF(Math.Abs(fpt1.X - fpt2.X), Math.Abs(fpt1.Y - fpt2.Y));
            return ret;
        }

        /// <summary>
        /// Walks the size-sorted list from its last position to its first and yields results
        /// lazily. It skips size-0 entries, indexes outside the object range, and objects whose
        /// displayed centre lies outside frtTest. Objects whose cache entry is Invisible are left
        /// out, but Invalid entries are still yielded.
        /// </summary>
        private IEnumerable<SymbolInRectResult> GetSymbolsInRect(RectangleF frtTest)
        {
            GeoBoundsWithCache bounds = new GeoBoundsWithCache(frtTest, ProjectionSettings);
            List<SizeIndexPair> sortedIndex = this.SizeSortedIndex;
            long lCount = this.PunktAnalyse.ObjectCount;
            for (int j = (int)lCount - 1; j >= 0; j--)
            {
                if (sortedIndex[j].fSize == 0)
                    continue;
                int idx = sortedIndex[j].nIndex;
                if (idx >= lCount)
                {
                    TraceHelper.Assert(false);
                    AnalysisTrace.TraceError($"SizeSortedIndex liefert Index ({idx}) außerhalb des gültigen Bereichs (...{lCount})");
                    continue;
                }
                if (InternalGetCenter(idx, bounds, out PointF centerPoint, out PointF originalCenterPoint) && !centerPoint.IsEmpty)
                {
                    VisibilityState visible = this.VisibilityCache?.GetVisibility((uint)idx) ?? VisibilityState.Visible;
                    if (visible != VisibilityState.Invisible)
                    {
                        yield return new SymbolInRectResult()
                        {
                            SymbolIndex = idx,
                            CenterPoint = centerPoint
                        };
                    }

                }
            }
        }

        /// <summary>
        /// The search rectangle spans plus or minus the maximum extent around the point; for
        /// example, an extent of (10,6) at (50,50) gives (40,44,20,12). Each candidate must pass a
        /// coarse distance check, then either its scaled symbol rectangle or, when labels are
        /// tested, its label rectangle must contain the point. Each hit becomes a stored virtual
        /// symbol.
        /// </summary>
        public override List<WindowlessComponent> GetChildsAt(HitTestArgs args)
        {
            List<WindowlessComponent> childs = new List<WindowlessComponent>();
            if (!HitTest(args))
                return childs;
            if (PunktAnalyse == null)
                return childs;
            long lCount = PunktAnalyse.ObjectCount;
            float fScale = 1 / (MeasurementScale) / WindowlessComponentHelper.GetSignatureScaleAdaption(this);
            RectangleF rectFTest = new RectangleF(args.Point.X - MaxObjectExt.Width,
                args.Point.Y - MaxObjectExt.Height,
                2f * MaxObjectExt.Width, 2f * MaxObjectExt.Height);

            List<SizeIndexPair> sortedIndex = this.SizeSortedIndex;
            bool bTestLabelling = ShouldTestLabelling(args);
            foreach (SymbolInRectResult symbolInRectResult in GetSymbolsInRect(rectFTest))
            {
                if (!m_maxObjExt.IsEmpty)
                {
                    // Objects without an ID cannot become virtual symbols and are skipped.
                    if (PunktAnalyse.ObjectID(symbolInRectResult.SymbolIndex) == null)
                        continue;
                    SizeF distance = Distance(symbolInRectResult.CenterPoint, args.Point);
                    // The coarse filter allows up to the maximum width horizontally and twice the
                    // maximum height vertically.
                    if (distance.Width > m_maxObjExt.Width || distance.Height > 2 * m_maxObjExt.Height)
                        continue;
                }

                RectangleF frtObj = GetSymbolRect(symbolInRectResult.SymbolIndex, false, symbolInRectResult.CenterPoint, SymbolRectBezug.Skaliert);
                if (!frtObj.IsEmpty)
                {
                    bool bHit = frtObj.Contains(args.Point);
                    if (!bHit & bTestLabelling)
                    {
                        RectangleF frtText = this.GetTextRect(symbolInRectResult.SymbolIndex, frtObj, SymbolRectBezug.Skaliert);
                        bHit |= frtText.Contains(args.Point);
                    }
                    if (bHit)
                    {
                        Func<RectangleF> boundsProvider = () => frtObj;
                        // When the signature scale adaption is not 1, the stored bounds use the
                        // Original rectangle instead of the scaled rectangle used for the hit
                        // test.
                        if (WindowlessComponentHelper.GetSignatureScaleAdaption(this) != 1f)
                            boundsProvider = () => GetSymbolRect(symbolInRectResult.SymbolIndex, false, symbolInRectResult.CenterPoint, SymbolRectBezug.Original);
                        var vsArgument =CreateVirtualSymbolCore(symbolInRectResult.SymbolIndex, boundsProvider, symbolInRectResult.CenterPoint);

                        InternalStoreCreatedVChild(vsArgument);
                        childs.Add(vsArgument);
                    }
                }
            }
            return childs;
        }

        /// <summary>
        /// Computes every displayed centre first, then asks the handler about each centre through a
        /// point-only context. Accepted objects that are not Invisible become virtual symbols with
        /// Original bounds. Symbols with empty bounds are left out, and the results are not stored
        /// as children.
        /// </summary>
        public override List<WindowlessComponent> GetChildsIn(GetInPolygonHandler handler, PolyPolygonF poly, HitTestAccuracy accuracy)
        {
            List<WindowlessComponent> childs = new List<WindowlessComponent>();
            if (PunktAnalyse == null)
                return childs;
            long lCount = PunktAnalyse.ObjectCount;

            PointF[] centerPoints = new PointF[lCount];
            PointF[] originalCenterPoints = new PointF[lCount];
            for (int i = 0; i < lCount; i++)
            {
                InternalGetCenter(i, out centerPoints[i], out originalCenterPoints[i]);

            }

            Matrix mO = CompositeTransform;
            for (int i = 0; i < lCount; i++)
            {
                // The scan stops at the first object without an ID.
                if (PunktAnalyse.ObjectID(i) == null)
                    break;
                PointF ptLocation = centerPoints[i];
                if (ptLocation.IsEmpty)
                    continue;
                if (handler(poly, new SymbolGetInPolygonContext(ptLocation, mO)))
                {
                    var vis = VisibilityCache;
                    if (vis?.GetVisibility((uint)i) != VisibilityState.Invisible)
                    {
                        // CreateVirtualSymbolCore calls this provider immediately, while i still
                        // holds this object's index.
                        Func<RectangleF> boundsProvider = () => GetSymbolRect(i, false, centerPoints[i], SymbolRectBezug.Original);
                        VirtualSymbol vsArgument = CreateVirtualSymbolCore(i, boundsProvider, ptLocation);
                        if (vsArgument != null && vsArgument.Location != null)
                        {
                            if (!vsArgument.Location.Bounds.IsEmpty)
                                childs.Add(vsArgument);
                        }
                    }
                }

            }
            return childs;
        }

        /// <summary>
        /// An empty centre gives an empty rectangle. Skaliert multiplies in the signature scale
        /// adaption and Original does not; for example, a MeasurementScale of 2 with an adaption of
        /// 1.5 gives 0.75 for Skaliert and 0.5 for Original. When DrawObject reports nothing, a
        /// zero-size rectangle located at the centre is returned.
        /// </summary>
        protected internal RectangleF GetSymbolRect(int i, bool bIncludeText, PointF? mitte, SymbolRectBezug bez)
        {
            RectangleF ret = new RectangleF();
            PointF centerPoint = mitte==null? GetCenter(i): mitte.Value;
            if (centerPoint.IsEmpty)
                return ret;
            float fScale = 1 / (MeasurementScale) 
                * (bez == SymbolRectBezug.Skaliert? WindowlessComponentHelper.GetSignatureScaleAdaption(this):1) ;

            Matrix m0 = (GetDrawObjectMatrix(fScale, centerPoint));

            PointAnalysisPaintArgs pparArgumente = new PointAnalysisPaintArgs(i, new PointF(0, 0), DrawObjectAspects.DrawAll, m0);
            RectangleF rect = PunktAnalyse.DrawObject(pparArgumente);
            if (rect.IsEmpty)
            {
                ret.Location = centerPoint;
                return ret;
            }
            RectangleF rect2 = rect.TransformRect(m0);

            if (bIncludeText)
            {
                RectangleF frtTextRect = GetTextRect(i, rect2, bez);
                if (!frtTextRect.IsEmpty)
                    rect2 = RectangleF.Union(rect2, frtTextRect);
            }
            return rect2;
        }

        /// <summary>
        /// Measures the symbol rectangle without text first, then derives the label rectangle from
        /// it.
        /// </summary>
        protected internal RectangleF GetTextRect(int i, PointF? mitte, SymbolRectBezug bez)
        {
            return GetTextRect(i, GetSymbolRect(i, false, mitte,bez),bez);
        }


        /// <summary>
        /// Rebuilds the symbol matrix around the centre of the symbol rectangle and maps the
        /// rectangle back to symbol-local space. DrawLabel then measures the label, and the result
        /// is mapped to layer space. An empty symbol rectangle or an empty label gives
        /// RectangleF.Empty.
        /// </summary>
        protected internal RectangleF GetTextRect(int i, RectangleF symbolRect, SymbolRectBezug bez)
        {
            if (symbolRect.IsEmpty)
                return RectangleF.Empty;
            float fScale = 1 / (MeasurementScale) 
                * ((bez == SymbolRectBezug.Skaliert) ? WindowlessComponentHelper.GetSignatureScaleAdaption(this):1);

            Matrix m0 = (GetDrawObjectMatrix(fScale, symbolRect.GetCenter()));
            Matrix mInverted = m0.Inverted();
            RectangleF ret = symbolRect.TransformRect(mInverted);
            Matrix mLabel = CompositeTransform.Clone();
            mLabel.Multiply(m0, MatrixOrder.Prepend);
            IStylingContext sc = StylingContextHelper.GetStylingContext(this).CreateForScaledOutput(m0);
            RectangleF rectText = PunktAnalyse.DrawLabel(new DrawAnalysisLabelArgs(i,sc,mLabel,
                    new DrawObjectMatrixHelper(this, m0).GetTransform, ret, MaxLabelPadding, GetLabellingAnchor(i),
                    (bez == SymbolRectBezug.Skaliert) ? WindowlessComponentHelper.GetSignatureScaleAdaption(this) : 1f));

            if (rectText.IsEmpty)
                return RectangleF.Empty;

            rectText = rectText.TransformRect(m0);
            return rectText;
        }

        /// <summary>
        /// Subclasses can override this to supply a derived VirtualSymbol.
        /// </summary>
        protected virtual VirtualSymbol InternalCreateVirtualSymbol()
        {
            return new VirtualSymbol();
        }

        /// <summary>
        /// Returns null for a negative index, a null ID, a missing bounds provider or bounds with
        /// zero area. Init runs between BeginInit and EndInit, and EndInit is reached even if Init
        /// throws.
        /// </summary>
        private VirtualSymbol CreateVirtualSymbolCore(int index, Func<RectangleF> boundsProvider, PointF? mitte)
        {
            if (index < 0)
            {
                return null;
            }
            object id = InternalIndexToKey(index);
            if (id == null)
                return null;
            VirtualSymbol ret = null;

            if (boundsProvider == null)
            {
                TraceHelper.Assert(false, "boundsProvider == null");
                return null;
            }
            RectangleF rect = boundsProvider();
            if (rect.IsAreaEmpty())
                return null;

            ret = InternalCreateVirtualSymbol();
            ret.BeginInit();
            try { ret.Init(this, index, rect);                }
            finally
            { ret.EndInit();}

            return ret;
        }
        /// <summary>
        /// Original excludes the signature scale adaption and Skaliert includes it.
        /// </summary>
        protected internal enum SymbolRectBezug { Original, Skaliert }

        /// <summary>
        /// Supplies the per-component transform from symbol-local space into a given component's
        /// space. It applies the draw-object matrix, then the layer's composite transform, then the
        /// component's inverse composite transform. Results are cached per component for the
        /// lifetime of one helper.
        /// </summary>
        private class DrawObjectMatrixHelper
        {

            SymbolAnalysisLayer m_sal;
            Matrix m_drawObjectMatrix;
            Dictionary<WindowlessComponent, Matrix> m_schonBerechnet = new Dictionary<WindowlessComponent, Matrix>();

            public DrawObjectMatrixHelper(SymbolAnalysisLayer sal, Matrix drawObjectMatrix)
            {
                this.m_sal = sal;
                this.m_drawObjectMatrix = drawObjectMatrix;
            }

            public Matrix GetTransform(WindowlessComponent wc)
            {
                if (m_schonBerechnet.TryGetValue(wc, out Matrix r))
                    return r;

                Matrix ret = m_drawObjectMatrix.Clone();
                ret.Multiply(m_sal.CompositeTransform, MatrixOrder.Append);
                ret.Multiply(wc.InverseCompositeTransform, MatrixOrder.Append);
                m_schonBerechnet[wc] = ret;
                return ret;
            }

        }

        /// <summary>
        /// A point-only polygon context: it has no shape, and its pivot is the displayed centre
        /// whether or not forceInShape is set.
        /// </summary>
        public class SymbolGetInPolygonContext : WindowlessComponent.IGetInPolygonContext
        {
            public SymbolGetInPolygonContext(PointF pivot, Matrix compositeTransform)
            {
                m_pivot = pivot;
                m_compositeTransform = compositeTransform;
            }
            PointF m_pivot;
            Matrix m_compositeTransform;
            public PolyPolygonF GetShape()
            {
                return null;
            }

            public PointF GetPivot(bool forceInShape)
            {
                return m_pivot;
            }

            public Matrix GetCompositeTransform()
            {
                return m_compositeTransform;
            }
        }

        public static class EmUpgradeFix3Support
        {
            /// <summary>
            /// Puts every stored state into a 2D tree at its Bezugspunkt, then examines each state
            /// with a stored centre at least S away from its own Bezugspunkt. Returns true as soon
            /// as another state's Bezugspunkt lies within X of that moved centre. S is the smaller
            /// viewport side divided by 10000, and X is the mean of the absolute sides divided by
            /// 10^7. For example, a 20000 by 10000 viewport gives S = 1 and X = 0.0015.
            /// </summary>
            public static bool CheckBuggy(SymbolAnalysisLayer sal)
            {
                Dictionary<PointF, List<SymbolicObjectState>> dicObj =new Dictionary<PointF, List<SymbolicObjectState>>();

                M2DTree twObjects = new M2DTree();
                List<string> objKeys = new List<string>(sal.m_movedObjects.Keys);
                objKeys.Sort(new WirbelComparer<string>());
                foreach (string key in objKeys)
                {
                    _StoredPoint sp = new _StoredPoint();
                    sp.ObjectState = sal.m_movedObjects[key];
                    twObjects.insert(sp);
                }

                float X;
                float S = Math.Min(sal.Viewport.Width / 10000, sal.Viewport.Height / 10000);
                X = (float)((Math.Abs(sal.Viewport.Width) + Math.Abs(sal.Viewport.Height)) / 2 / Math.Pow(10, 7));
                // This square has side 2X and is recentred on each moved centre, so the tree query
                // covers plus or minus X before the exact Euclidean check.
                RectangleF bounds = new RectangleF(PointF.Empty, new SizeF(X * 2, X * 2));
                foreach (string itOrig in sal.m_movedObjects.Keys)
                {
                    SymbolicObjectState sOrigs = sal.m_movedObjects[itOrig];
                    if(sOrigs.Mittelpunkt.X!=SymbolicObjectState.InvalidPoint.X)
                    {

                        float fDist = (float)Math.Sqrt(Math.Pow(sOrigs.Mittelpunkt.X - sOrigs.Bezugspunkt.X, 2) + Math.Pow(sOrigs.Mittelpunkt.Y - sOrigs.Bezugspunkt.Y, 2));
                        if (fDist >= S)
                        {
                            bounds = bounds.CenterOn(sOrigs.Mittelpunkt);
                            foreach (_StoredPoint spoint in twObjects.getPointsInRect(bounds))
                            {
                                float fPointDistance = (float)Math.Sqrt(Math.Pow(sOrigs.Mittelpunkt.X - spoint.X, 2) + Math.Pow(sOrigs.Mittelpunkt.Y - spoint.Y, 2));
                                if (fPointDistance > X)
                                    continue;
                                if (sOrigs == spoint.ObjectState)
                                    continue;

                                return true;
                            }
                        }
                    }
                }
                return false;
            }
            /// <summary>
            /// Discards every stored move.
            /// </summary>
            public static void FixBug(SymbolAnalysisLayer sal)
            {
                sal.m_movedObjects.Clear();
            }

            /// <summary>
            /// Exposes a state's Bezugspunkt as the point, and the state's Key as the key, for
            /// storage in the M2DTree.
            /// </summary>
            class _StoredPoint:IPointF
            {
                #region IPointF Members

                public float X
                {
                    get
                    {
                        return this.ObjectState.Bezugspunkt.X;
                    }
                }

                public float Y
                {
                    get
                    {
                        return this.ObjectState.Bezugspunkt.Y;
                    }
                }

                public object Key
                {
                    get
                    {
                        return this.ObjectState.Key;
                    }
                }

                public SymbolicObjectState ObjectState { get; set;    }
                #endregion
            }
        }

    }

}
