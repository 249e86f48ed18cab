/*
 * Binds a table element to a data source, looking up both by name in the document each time.
 * Before handing the source over, Bind validates it as a table and runs the CheckAutoKopplung
 * checks for geographic layers and analyses. It then installs a filter-row factory and sets
 * OriginalDataSource. UnBind only sets OriginalDataSource back to null.
 */
namespace BriveVik.Easymap.App.DataBinding.WindowlessComponents {
    using BriveVik.Easymap.App.CalculatedData;
    using BriveVik.Data.Common.Specialized;
    using BriveVik.WindowlessComponents.Special.Predefined;

    [BriveVik.Easymap.App.Doc.Attributes.BoundProperty("BindFrom",
        BriveVik.Easymap.App.Doc.Attributes.BindingType.normal)]
    [BriveVik.Easymap.App.Doc.Attributes.BoundProperty("BindTo",
        BriveVik.Easymap.App.Doc.Attributes.BindingType.forceDeletion)]
    internal class TableElementDataSourceBinding : BaseDataBinder {

        public TableElementDataSourceBinding() {
        }

        /// <summary>
        /// BindFrom is set only when dataSource is an ILTComponent; otherwise it stays null and
        /// Bind will throw.
        /// </summary>
        public TableElementDataSourceBinding(Doc.EMDocument doc,
            Controls.WindowlessComponents.EMTableElement te, object dataSource) {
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

        public Controls.WindowlessComponents.EMTableElement TableElement {
            get {
                var result = Document?.FindNamedObject(BindTo) as
                    Controls.WindowlessComponents.EMTableElement;
                return result;
            }
        }

        public override void Bind() {
            var ds = DataSource;
            if (ds == null) {
                throw new ObjectBindingException(BindFrom, Caption);
            }
            var te = TableElement;
            if (te == null) {
                throw new ObjectBindingException(BindTo, Caption);
            }
          
            // These checks run before the element is touched, so if one of them throws, the
            // element keeps its previous source.
            EMDataSourceValidation.ValidateTable(ds as BriveVik.Common.ComponentModel.ILTComponent, Document);
            var gl = ds as GeographicLayer;
            if (gl != null) {
                EMDataSourceValidation.CheckAutoKopplung(Document, gl, "Key");
            }
            var analysis = ds as Maps.Analysis.Analysis;
            if (analysis != null) {
                AnalysisTableViewBinder.CheckAutoKopplung(Document,
                    analysis,
                    AnalysisTableViewBinder.GetKopplungTarget(analysis));
            }

            // The lambda captures this binding, so every filter row created from then on is an
            // EMFilterRow that uses the binding's Document at the moment it is created.
            te.CreateFilterRowFunc = (GridViewDataSource tDs) => new EMFilterRow(Document, tDs);
            te.OriginalDataSource = ds;
        }

        /// <summary>
        /// Unbinding needs only the element; a missing element throws even here.
        /// </summary>
        public override void UnBind() {
            var te = TableElement;
            if (te == null) {
                throw new ObjectBindingException(BindTo, Caption);
            }
            te.OriginalDataSource = null;
        }
    }
}
