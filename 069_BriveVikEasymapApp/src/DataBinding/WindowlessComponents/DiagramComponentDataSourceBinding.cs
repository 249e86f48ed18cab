/*
 * Connects a diagram component to a data source, looking up both by name in the document each time
 * a property is read. Bind hands the resolved source to the diagram's DataSource, and UnBind sets
 * it to null. The constructor records the source's name only when the source is an ILTComponent;
 * otherwise BindFrom stays null and Bind cannot resolve it.
 */
namespace BriveVik.Easymap.App.DataBinding.WindowlessComponents {

    [BriveVik.Easymap.App.Doc.Attributes.BoundProperty("BindFrom",
        BriveVik.Easymap.App.Doc.Attributes.BindingType.normal)]
    [BriveVik.Easymap.App.Doc.Attributes.BoundProperty("BindTo",
        BriveVik.Easymap.App.Doc.Attributes.BindingType.forceDeletion)]
    internal class DiagramComponentDataSourceBinding : BaseDataBinder {

        public DiagramComponentDataSourceBinding() {
        }

        public DiagramComponentDataSourceBinding(Doc.EMDocument doc,
            Controls.WindowlessComponents.EMDataSourceBoundDiagramComponent te,
            object dataSource) {
            Document = doc;
            var ltc = dataSource as BriveVik.Common.ComponentModel.ILTComponent;
            BindFrom = ltc == null ? null : ltc.Name;
            BindTo = te == null ? null : te.Name;
            GenerateAutoCaption();
        }

        public object DataSource {
            get {
                var result = Document == null ? null : Document.FindNamedObject(BindFrom);
                return result;
            }
        }

        public Controls.WindowlessComponents.EMDataSourceBoundDiagramComponent Diagramm {
            get {
                var result = Document?.FindNamedObject(BindTo) as
                    Controls.WindowlessComponents.EMDataSourceBoundDiagramComponent;
                return result;
            }
        }

        /// <summary>
        /// The source is checked before the diagram. Each failure throws ObjectBindingException
        /// with the unresolved name and the caption.
        /// </summary>
        public override void Bind() {
            var ds = DataSource;
            if (ds == null) {
                throw new ObjectBindingException(BindFrom, Caption);
            }
            var dia = Diagramm;
            if (dia == null) {
                throw new ObjectBindingException(BindTo, Caption);
            }
            dia.DataSource = DataSource;
        }

        /// <summary>
        /// Only the diagram has to resolve: a source that is gone does not stop unbinding, but a
        /// missing diagram throws.
        /// </summary>
        public override void UnBind() {
            var dia = Diagramm;
            if (dia == null) {
                throw new ObjectBindingException(BindTo, Caption);
            }
            dia.DataSource = null;
        }
    }
}
