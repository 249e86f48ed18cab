/*
 * Links an analysis with the layer that displays it, in both directions: the analysis's
 * AnalyseLayer points to the layer and the layer's Analysis points back. BindFrom holds the
 * analysis name and BindTo the layer name. Bind resolves and caches both, and UnBind clears both
 * links and the cache. After binding, a trace assertion checks that the layer offers a performance
 * monitor service.
 */
using System;
using BriveVik.Data.Common.Interfaces;
using BriveVik.Easymap.App.Doc;
using BriveVik.Common.PropertyGrid;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Common.Xml;
using BriveVik.Common;
using BriveVik.Maps.Analysis.Bindings;
using BriveVik.Common.Strings;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Logging;

namespace BriveVik.Easymap.App.Analysen.Bindings
{
    [BoundPropertyAttribute("BindTo", BindingType.forceDeletion)]
    [BoundPropertyAttribute("BindFrom", BindingType.forceDeletion)]
    public class AnalysisLayerBinding : BaseDataBinder
    {
        private BriveVik.WindowlessComponents.WindowlessComponent _AnalysisLayer;
        private BriveVik.Maps.Analysis.Analysis _Analysis;

        #region Constructors
        public AnalysisLayerBinding()
        {
        }

        public AnalysisLayerBinding(EMDocument doc, ILTComponent analysis, ILTComponent analysisLayer)
            : base(doc)
        {
            if (analysisLayer == null || analysis == null)
                throw new ArgumentNullException("100620131240: analysisLayer == null || analysis == null");

            this.BindFrom = analysis.Name;
            this.BindTo = analysisLayer.Name;
        }

        public AnalysisLayerBinding(EMDocument doc, string analysisName, string analysisLayerName)
            : base(doc)
        {
            if (string.IsNullOrEmpty(analysisLayerName) || string.IsNullOrEmpty(analysisName))
                throw new ArgumentNullException("100620131241: analysisLayerName == null || analysisName == null");

            this.BindFrom = analysisName;
            this.BindTo = analysisLayerName;
        }

        #endregion //Constructors

        /// <summary>
        /// Does nothing once deleted. A name that cannot be resolved throws ObjectBindingException
        /// without marking the binding deleted; objects already cached are kept, so a retry only
        /// looks up what is still missing.
        /// </summary>
        public override void Bind()
        {
            if (Deleted)
                return;

            if (Document == null)
                throw new InvalidOperationException("100620131243: Document == null");

            if (_AnalysisLayer == null)
            {
                // The layer comes from the document's named objects and must be a
                // WindowlessComponent, while the analysis is searched only within the
                // AnalysisManager.
                ILTComponent layer = Document.FindNamedObject(this.BindTo);
                if (layer == null)
                    throw new ObjectBindingException(this.BindTo, "AnalysisLayerBinding: AnalysisLayer");
                _AnalysisLayer = (WindowlessComponents.WindowlessComponent)layer;
            }

            if (_Analysis == null)
            {
                ILTComponent analysis = LTComponentHelper.FindComponentByName(Document.AnalysisManager, this.BindFrom);
                if (analysis == null)
                    throw new ObjectBindingException(this.BindFrom, "AnalysisLayerBinding: Analysis");
                _Analysis = (Maps.Analysis.Analysis)analysis;
            }

            // The layer must also implement IAnalysisLayer, otherwise the cast below throws
            // InvalidCastException.
            _Analysis.AnalyseLayer = _AnalysisLayer;
            ((Maps.Analysis.Layers.IAnalysisLayer)_AnalysisLayer).Analysis = _Analysis;

            InitPerformanceMonitor();
        }

        /// <summary>
        /// Each side is cleared only if present, so calling it without a prior Bind just resets the
        /// fields.
        /// </summary>
        public override void UnBind()
        {
            if (_Analysis != null)
                _Analysis.AnalyseLayer = null;

            var analysisLayer = _AnalysisLayer as Maps.Analysis.Layers.IAnalysisLayer;
            if (analysisLayer != null)
                analysisLayer.Analysis = null;

            _Analysis = null;
            _AnalysisLayer = null;
        }

        public override void Dispose()
        {
            _AnalysisLayer = null;
            _Analysis = null;

            base.Dispose();
        }

        /// <summary>
        /// Only checks and changes nothing: asserts through TraceHelper that the layer is an
        /// IServiceProvider offering an IPerformanceMonitor. Skipped when there is no document or
        /// layer.
        /// </summary>
        private void InitPerformanceMonitor()
        {
            if (Document == null)
                return;
            if (_AnalysisLayer == null)
                return;

            var sp = _AnalysisLayer as IServiceProvider;
            TraceHelper.Assert(sp != null && sp.GetService<IPerformanceMonitor>() != null);            
        }
    }
}
