/*
 * Resolves both names against the document on every call rather than keeping references. Bind
 * throws ObjectBindingException for a missing end, then validates the source as a table before
 * handing it to the filter element, and UnBind only clears the element's source.
 */
namespace BriveVik.Easymap.App.DataBinding.WindowlessComponents {

    /// <summary>
    /// Binds a filter element to a named data source; deleting the source also removes the filter
    /// element.
    /// </summary>
    [BriveVik.Easymap.App.Doc.Attributes.BoundProperty("BindFrom",
        BriveVik.Easymap.App.Doc.Attributes.BindingType.normal)]
    [BriveVik.Easymap.App.Doc.Attributes.BoundProperty("BindTo",
        BriveVik.Easymap.App.Doc.Attributes.BindingType.forceDeletion)]
    public class FilterElementBinding : BaseDataBinder {

        public FilterElementBinding() {
        }

        public object DataSource {
            get {
                return Document?.FindNamedObject(BindFrom);
            }
        }

        public Controls.WindowlessComponents.EMDataSourceFilterElement FilterElement {
            get {
                return Document?.FindNamedObject(BindTo) as
                    Controls.WindowlessComponents.EMDataSourceFilterElement;
            }
        }

        public override void Bind() {
            var ds = DataSource;
            if (ds == null) {
                throw new ObjectBindingException(BindFrom, Caption);
            }
            var fe = FilterElement;
            if (fe == null) {
                throw new ObjectBindingException(BindTo, Caption);
            }
            // ValidateTable throws when the source is deleted or supplies no rows, or when it is
            // not an ILTComponent (the cast yields null), so the element keeps its old source. It
            // also gives the table the document's row-state column if it has none.
            EMDataSourceValidation.ValidateTable(ds as BriveVik.Common.ComponentModel.ILTComponent, Document);
            fe.DataSource = ds;
        }

        /// <summary>
        /// Only the filter element is needed here, so a source already gone from the document does
        /// not stop the unbinding.
        /// </summary>
        public override void UnBind() {
            var fe = FilterElement;
            if (fe == null) {
                throw new ObjectBindingException(BindTo, Caption);
            }
            fe.DataSource = null;
        }
    }
}
