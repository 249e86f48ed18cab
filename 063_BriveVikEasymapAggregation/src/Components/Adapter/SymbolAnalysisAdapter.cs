/*
 * Presents the point symbols of a layer-bound analysis as elements of a LatLon adapter structure.
 * Element count and key type come from the analysis. Key-to-index lookups use a lazily built
 * dictionary over the analysis layer's virtual children, which is cleared whenever the analysis is
 * replaced or reports a change other than a value change. Per-element data resolves its symbol
 * through the analysis layer on every access. Picking, list binding and icons are forwarded to the
 * analysis or its layer when those support them.
 */
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Data.Common;
using BriveVik.Maps.Aggregation.Physical.VirtualAdapterStructures.LatLon;
using BriveVik.Drawing;
using BriveVik.Common;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Analysis.Layers.Elements;
using BriveVik.Common.Graphics;
using System;
using System.Collections;
using System.Collections.Generic;
using BriveVik.Common.Comparison;
using BriveVik.Maps.Analysis;
using BriveVik.Common.ComponentModel;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Maps.Providers;
using BriveVik.Projection;
using BriveVik.WindowlessComponents;
using BriveVik.Common.Controls.PropertyEditors;

namespace BriveVik.Easymap.Aggregation.Components.Adapter
{
    /// <summary>
    /// Stellt eine 2-stufige Adapter-Struktur über einen LatLon-Agg-Adapter bereit.
    /// Derzeit angedacht für SymbolAnalysisAdapter
    /// </summary>
    public class SymbolAnalysisAdapter : LatLonAdapterStructure, System.ComponentModel.IListSource, IIconProvider
    {
        /// <summary>
        /// Interne Struktur für Element-Daten.
        /// </summary>
        class VirtualSymbolElementData : IElementData
        {
            /// <summary>
            /// Both fields are checked in the constructor and never change afterwards; the index is
            /// a position among the analysis objects.
            /// </summary>
            private ILayerBoundPointAnalysis m_analysis;
            private uint m_nIndex;

            /// <summary>
            /// Ctor
            /// </summary>
            /// <param name="analysis"></param>
            /// <param name="nIndex"></param>
            public VirtualSymbolElementData(ILayerBoundPointAnalysis analysis, uint nIndex)
            {
                if (analysis == null)
                {
                    throw new ArgumentNullException("analysis");
                }
                // The index is unsigned, so this single check covers the whole valid range 0 to
                // ObjectCount - 1. For example, index 5 with 5 objects throws.
                if (nIndex >= analysis.ObjectCount)
                {
                    throw new IndexOutOfRangeException("nIndex");
                }
                m_analysis = analysis;
                m_nIndex = nIndex;
            }

            /// <summary>
            /// Soll über das Layer aufgerufen werden, da die Analyse nach notwendigen Layeränderungen ausgetauscht
            /// werden muss.
            /// </summary>
            private VirtualSymbol VirtualSymbol
            {
                get
                {
                    // Each access looks the symbol up again through the analysis's current layer
                    // rather than keeping one. The direct cast throws if the analysis is not an
                    // Analysis, which the Analyse setter rules out.
                    var analysis = (Analysis)m_analysis;
                    var vcpl = analysis.AnalyseLayer as IVirtualChildProvidingLayer;
                    var s = vcpl.GetVChild((int)m_nIndex) as VirtualSymbol;
                    return s;
                }
            }

            /// <summary>
            /// IElementData.Key
            /// </summary>
            public object Key
            {
                get
                {
                    // The getter runs the layer lookup on each use, so this property resolves the
                    // symbol twice; a missing symbol gives DBNull.Value as key.
                    if (VirtualSymbol != null)
                    {
                        return VirtualSymbol.Key;
                    }
                    return DBNull.Value;
                }
            }

            /// <summary>
            /// IElementData.Name
            /// </summary>
            public string Name
            {
                get
                {
                    if (VirtualSymbol != null)
                    {
                        return VirtualSymbol.Caption;
                    }
                    // A missing symbol gives an empty caption rather than null, and
                    // ParentPlacement below gives an empty rectangle.
                    return string.Empty;
                }
            }

            /// <summary>
            /// IElementData.ParentPlacement
            /// </summary>
            public RectangleF ParentPlacement
            {
                get
                {
                    if (VirtualSymbol != null)
                    {
                        return VirtualSymbol.Location.Bounds;
                    }
                    return RectangleF.Empty;
                }
            }
        }

        /// <summary>
        /// Always null or an Analysis instance, as the Analyse setter enforces; KeyToIndex and
        /// GetPickedElementKeys depend on that cast.
        /// </summary>
        private ILayerBoundPointAnalysis m_analysis;

        /// <summary>
        /// Die Analyse, die evtl. verwendet werden soll
        /// </summary>
        public ILayerBoundPointAnalysis Analyse
        {
            get
            {
                return m_analysis;
            }
            // Order matters: the handler on the old analysis is removed before the swap, so a
            // replaced analysis can no longer clear this adapter's cache. The cache is reset
            // because keys and indexes belong to the old analysis.
            set
            {
                if (value != null && !(value is Analysis))
                {
                    throw new ArgumentException("Das Objekte muss von Analysis abgeleitet sein.");
                }

                if (m_analysis != null && m_analysis is Analysis)
                {
                    ((Analysis)m_analysis).Changed -= a_Changed;
                }
                m_analysis = value;
                m_keyToIndexCache = null;
                Analysis an = value as Analysis;
                // Projection settings are copied from the enclosing geographic area only when the
                // analysis has a layer and that layer has such an ancestor. Caption and name are
                // then both taken from the analysis caption.
                if (an?.AnalyseLayer != null)
                {
                    GeographicArea area = an.AnalyseLayer.FindTypedParent<GeographicArea>();
                    if (area != null)
                    {
                        ProjectionSettings = area.ProjectionSettings.CloneTyped();
                        m_projObject = ProjectionCache.Instance.Get(m_projObject.Source, m_projObject.Source);
                    }
                    SetEntityName(EntityNameArgs.Caption, an.Caption);
                    SetEntityName(EntityNameArgs.Name, an.Caption);
                }
                // The handler is attached to any non-null analysis, even one with no layer.
                if (an != null)
                {
                    an.Changed += a_Changed;
                }
            }
        }

        /// <summary>
        /// Value changes leave keys and positions unchanged and keep the cache. Every other change,
        /// including events that are not AnalysisEventArgs, drops it so that the next KeyToIndex
        /// rebuilds it.
        /// </summary>
        private void a_Changed(object sender, LTComponentChangedEventArgs e)
        {
            var ae = e as AnalysisEventArgs;
            if ((ae != null) && ae.ChangeType == AnalysisChangeType.Value)
            {
                return;
            }
            m_keyToIndexCache = null;
        }

        /// <summary>
        /// IListSource.ContainsListCollection
        /// </summary>
        bool System.ComponentModel.IListSource.ContainsListCollection
        {
            get
            {
                // Forwarded to the analysis; false when the analysis is null or does not implement
                // IListSource.
                System.ComponentModel.IListSource ls = m_analysis as System.ComponentModel.IListSource;
                return ls != null && ls.ContainsListCollection;
            }
        }

        /// <summary>
        /// IListSource.GetList
        /// </summary>
        /// <returns></returns>
        IList System.ComponentModel.IListSource.GetList()
        {
            System.ComponentModel.IListSource ls = m_analysis as System.ComponentModel.IListSource;
            if (ls == null)
            {
                return null;
            }
            return ls.GetList();
        }

        /// <summary>
        /// Hat intern auch einen Index zu Key. 
        /// </summary>
        /// <returns></returns>
        protected override Type GetKeyType()
        {
            // The key type is taken from the runtime type of the first object ID, which assumes
            // all IDs share that type; an empty analysis falls back to string.
            if (m_analysis.ObjectCount != 0)
            {
                return m_analysis.ObjectID(0).GetType();
            }
            return typeof(string);
        }

        /// <summary>
        /// Normale Anzahl vom AggregationsAdapter
        /// </summary>
        /// <returns></returns>
        protected override uint GetElementCount()
        {
            return (uint)m_analysis.ObjectCount;
        }

        /// <summary>
        /// Maps a virtual child key to its position. It is null until the first lookup and set back
        /// to null by Analyse and a_Changed.
        /// </summary>
        Dictionary<object, uint> m_keyToIndexCache = null;
        /// <summary>
        /// Erzeugt einen internen Cache da über den SymbolHost dies schneller gehen kann.
        /// </summary>
        /// <param name="vcpl"></param>
        private void CreateKeyToIndexCache(IVirtualChildProvidingLayer vcpl)
        {
            // The general key comparer handles equality and hashing, so keys match by its rules
            // rather than by default object equality.
            var comp = LTGeneralKeyComparer.Instance;
            m_keyToIndexCache = new Dictionary<object, uint>(vcpl.VChildCount, comp);
            for (int i = 0; i < vcpl.VChildCount; i++)
            {
                // Null children are skipped but keep their positions. Duplicate keys are
                // overwritten, so the last one wins: keys "A","B","A" map "A" to 2.
                IVirtualChild vch = vcpl.GetVChild(i);
                if (vch != null)
                {
                    m_keyToIndexCache[vch.Key] = (uint)i;
                }
            }
        }

        /// <summary>
        /// Hat intern auch einen Index zu Key.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        protected override uint KeyToIndex(object key)
        {
            // uint.MaxValue is the "not found" result: no analysis, no virtual-child-providing
            // layer, or an unknown key all return it.
            if (m_analysis == null)
            {
                return uint.MaxValue;
            }
            IVirtualChildProvidingLayer vcpl = ((Analysis)m_analysis).AnalyseLayer as IVirtualChildProvidingLayer;
            if (vcpl == null)
            {
                return uint.MaxValue;
            }
            // lazy
            if (m_keyToIndexCache == null)
            {
                CreateKeyToIndexCache(vcpl);
            }
            if (m_keyToIndexCache == null)
            {
                return uint.MaxValue;
            }
            uint result;
            if (m_keyToIndexCache.TryGetValue(key, out result))
            {
                return result;
            }
            return uint.MaxValue;
        }

        /// <summary>
        /// Daten zu einem Element sammeln
        /// </summary>
        /// <param name="n"></param>
        /// <returns></returns>
        protected override IElementData GetElementData(uint n)
        {
            // Index bounds are checked in the element data constructor, which throws for an index
            // at or past ObjectCount.
            return new VirtualSymbolElementData(m_analysis, n);
        }


        /// <summary>
        /// Das angeklickte Element im Layer zurück geben.
        /// </summary>
        /// <param name="wcon"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        private static IEnumerable GetPickedAnakysisSymbolKeys(WindowlessContainer wcon, HitTestArgs args)
        {
            // Yields the keys of the components under the hit point that are virtual children,
            // lazily and in the order GetChildsAt returns them; other components are skipped.
            foreach (WindowlessComponent wco in wcon.GetChildsAt(args))
            {
                if (wco is IVirtualChild)
                {
                    yield return ((IVirtualChild)wco).Key;
                    continue;
                }
            }
        }

        /// <summary>
        /// IElementProvider.GetPickedElementKeys
        /// </summary>
        /// <param name="pickArgs"></param>
        /// <returns></returns>
        protected override System.Collections.IEnumerable 
            
            
            GetPickedElementKeys(Maps.Providers.SpecialSupports.PickArgs pickArgs)
        {
            // Only a self-drawn analysis layer takes part in this hit testing; any other layer
            // type falls back to the base picking.
            var analysisLayer = ((Analysis)m_analysis).AnalyseLayer as SelfDrawnAnalysisLayer;
            if (analysisLayer == null)
            {
                return base.GetPickedElementKeys(pickArgs);
            }
            // Low hit-test accuracy is used at the pick point; the result is a lazy sequence, so
            // the hit test runs only when the caller enumerates it.
            var args = new HitTestArgs(pickArgs.Point, HitTestAccuracy.Low);
            return GetPickedAnakysisSymbolKeys(analysisLayer, args);
        }


        #region IIconProvider Members
        /// <summary>
        /// IIconProvider.GetIcon()
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        IImage IIconProvider.GetIcon(IconProviderArgs args)
        {
            // The icon comes from the analysis when it provides one; otherwise none is shown.
            IIconProvider innerICP = m_analysis as IIconProvider;
            if (innerICP != null)
            {
                return innerICP.GetIcon(args);
            }
            return null;
        }
        #endregion

        /// <summary>
        /// Ob eine Bindungen benötigt werden.
        /// </summary>
        /// <param name="ast"></param>
        /// <returns></returns>
        public static bool CheckBindingNeeded(Maps.Aggregation.Components.AggregationStructureComponent ast)
        {
            // True only when the structure's base layer is a symbol analysis adapter.
            return ast.BaseLayer is SymbolAnalysisAdapter;
        }
    }
}
