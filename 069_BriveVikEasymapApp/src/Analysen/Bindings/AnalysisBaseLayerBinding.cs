/*
 * Connects a map-based analysis to the geographic layer it works on, identified by name so the
 * link can be stored and restored later. The constructors only record the names, BindFrom for the
 * analysis and BindTo for the layer. Bind resolves both names in the document, caches the objects
 * and sets the analysis's Layer. UnBind clears that link and the cache, so the next Bind resolves
 * the names again, and Dispose drops the cached references before handing on to the base class.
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
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.App.Analysen.Bindings
{
    [BoundPropertyAttribute("BindFrom", BindingType.forceDeletion)]
    [BoundPropertyAttribute("BindTo", BindingType.normal)]
    public class AnalysisBaseLayerBinding : BaseDataBinder
    {
        private GeographicLayer _Layer;
        private Maps.Analysis.Analysis _Analysis;

        #region Constructors
        public AnalysisBaseLayerBinding()
        {
        }

        /// <summary>
        /// Names are copied from the components at construction; the caption records both captions
        /// and names for display.
        /// </summary>
        public AnalysisBaseLayerBinding(EMDocument doc, ILTComponent analysis, ILTComponent layer)
            : base(doc)
        {
            if (layer == null || analysis == null)
                throw new ArgumentNullException("100620131640: layer == null || analysis == null");

            this.BindFrom = analysis.Name;
            this.BindTo = layer.Name;
            Caption = string.Format("AnalysisBaseLayerBinding {0} ({1})<->{2} ({3})", analysis.Caption, analysis.Name, layer.Caption, layer.Name);
        }

        /// <summary>
        /// Rejects null or empty names; only a generic caption is set because no component captions
        /// are available here.
        /// </summary>
        public AnalysisBaseLayerBinding(EMDocument doc, string analysisName, string layerName)
            : base(doc)
        {
            if (string.IsNullOrEmpty(layerName) || string.IsNullOrEmpty(analysisName))
                throw new ArgumentNullException("100620131641: analysisLayerName == null || analysisName == null");

            this.BindFrom = analysisName;
            this.BindTo = layerName;
            Caption = "AnalysisBaseLayerBinding";
        }
        #endregion //Constructors

        /// <summary>
        /// Does nothing for a deleted binding. A missing layer or analysis raises
        /// ObjectBindingException without marking the binding deleted, so a later call tries again
        /// and reuses whatever was already cached.
        /// </summary>
        public override void Bind()
        {
            if (Deleted)
                return;

            if (Document == null)
                throw new InvalidOperationException("100620131243: Document == null");

            // The layer is resolved through the document's named objects, but the analysis only
            // among the components of the AnalysisManager; an object of the wrong type fails the
            // cast with InvalidCastException.
            if (_Layer == null)
            {
                ILTComponent layer = Document.FindNamedObject(this.BindTo);
                if (layer == null)
                    throw new ObjectBindingException(this.BindTo, "AnalysisBaseLayerBinding: Layer");
                _Layer = (GeographicLayer)layer;
            }

            if (_Analysis == null)
            {
                ILTComponent analysis = LTComponentHelper.FindComponentByName(Document.AnalysisManager, this.BindFrom);
                if (analysis == null)
                    throw new ObjectBindingException(this.BindFrom, "AnalysisBaseLayerBinding: Analysis");
                _Analysis = (Maps.Analysis.Analysis)analysis;
            }

            // Only map-based analyses carry a layer, so any other analysis type is rejected, after
            // both objects have been cached.
            if (_Analysis is MapBasedAnalysis)
            {
                ((MapBasedAnalysis)_Analysis).Layer = _Layer;
            }
            else
                throw new InvalidOperationException("100620131647: !(_Analysis is BriveVik.Maps.Analysis.Mapbased.MapBasedAnalysis)");
        }

        /// <summary>
        /// Also works when Bind never ran or failed: a null _Analysis fails the type test, and the
        /// fields are cleared either way.
        /// </summary>
        public override void UnBind()
        {
            if (_Analysis is MapBasedAnalysis)
                ((MapBasedAnalysis)_Analysis).Layer = null;

            _Analysis = null;
            _Layer = null;
        }

        public override void Dispose()
        {
            _Layer = null;
            _Analysis = null;

            base.Dispose();
        }
    }
}
