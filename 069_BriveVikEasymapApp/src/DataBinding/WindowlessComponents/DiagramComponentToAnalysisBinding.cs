/*
 * Connects a diagram component, found among the document's nodes, to an analysis found in the
 * analysis manager, by setting the diagram's Analyse property. Both lookups run before either null
 * check, and the results are cached in fields so UnBind can clear the link without looking them up
 * again. Dispose calls UnBind before the base disposal.
 */
namespace BriveVik.Easymap.App.DataBinding.WindowlessComponents {

    [BriveVik.Easymap.App.Doc.Attributes.BoundProperty("BindFrom",
        BriveVik.Easymap.App.Doc.Attributes.BindingType.normal)]
    [BriveVik.Easymap.App.Doc.Attributes.BoundProperty("BindTo",
        BriveVik.Easymap.App.Doc.Attributes.BindingType.forceDeletion)]
    internal class DiagramComponentToAnalysisBinding : BaseDataBinder {
        private Easymap.Controls.WindowlessComponents.EMAnalysisBoundDiagramComponent _Einzeldiagramm;
        private Maps.Analysis.Analysis _Analysis;

#pragma warning disable

        public DiagramComponentToAnalysisBinding() {
        }

#pragma warning restore

        public Maps.Analysis.Analysis Analyse {
            get {
                return _Analysis;
            }
        }

        public override void Bind() {
            // The explicit casts throw InvalidCastException when a name resolves to a component of
            // another type. A name that is not found yields null and reaches the checks below.
            _Einzeldiagramm = (Easymap.Controls.WindowlessComponents.EMAnalysisBoundDiagramComponent)
                Common.ComponentModel.LTComponentHelper.FindComponentByName(
                Document.NodeManager, this.BindTo);
            _Analysis = (Maps.Analysis.Analysis)
                Common.ComponentModel.LTComponentHelper.FindComponentByName(
                Document.AnalysisManager, this.BindFrom);

            if (_Einzeldiagramm == null) {
                throw new ObjectBindingException(BindTo, "Diagram");
            }

            if (_Analysis == null) {
                throw new ObjectBindingException(BindFrom, "Analysis");
            }

            _Einzeldiagramm.Analyse = _Analysis;
        }

        /// <summary>
        /// Calling it again, or before Bind, only resets the fields.
        /// </summary>
        public override void UnBind() {
            if (_Einzeldiagramm != null) {
                _Einzeldiagramm.Analyse = null;
                _Einzeldiagramm = null;
            }
            _Analysis = null;
        }

        public override void Dispose() {
            UnBind();
            base.Dispose();
        }
    }
}
