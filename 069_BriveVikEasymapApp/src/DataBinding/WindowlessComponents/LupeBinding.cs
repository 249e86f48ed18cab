/*
 * Attaches a Lupe to a zoomable container; both are looked up by name among the document's nodes.
 * Bind sets the Lupe's Master, and UnBind sets it back to null. Both objects are cached so UnBind
 * needs no further lookup, and Dispose calls UnBind before the base disposal.
 */
namespace BriveVik.Easymap.App.DataBinding.WindowlessComponents {

    [BriveVik.Easymap.App.Doc.Attributes.BoundProperty("BindFrom",
        BriveVik.Easymap.App.Doc.Attributes.BindingType.normal)]
    [BriveVik.Easymap.App.Doc.Attributes.BoundProperty("BindTo",
        BriveVik.Easymap.App.Doc.Attributes.BindingType.forceDeletion)]
    internal class LupeBinding : BaseDataBinder {
        private BriveVik.WindowlessComponents.Special.Predefined.Lupe _Lupe;
        private BriveVik.WindowlessComponents.WindowlessZoomableContainer _Master;

#pragma warning disable

        public LupeBinding() {
        }

#pragma warning restore

        public override void Bind() {
            // The casts throw InvalidCastException when a name belongs to a node of another type.
            // A name that is not found gives null and is handled by the checks below.
            _Lupe = (BriveVik.WindowlessComponents.Special.Predefined.Lupe)
                Common.ComponentModel.LTComponentHelper.FindComponentByName(
                Document.NodeManager, this.BindTo);
            _Master = (BriveVik.WindowlessComponents.WindowlessZoomableContainer)
                Common.ComponentModel.LTComponentHelper.FindComponentByName(
                Document.NodeManager, this.BindFrom);

            if (_Lupe == null) {
                throw new ObjectBindingException(BindTo, "Lupe");
            }
            if (_Master == null) {
                throw new ObjectBindingException(BindFrom, "Master");
            }

            _Lupe.Master = _Master;
        }

        /// <summary>
        /// Works only on what Bind cached, so repeated calls just reset the fields.
        /// </summary>
        public override void UnBind() {
            if (_Lupe != null) {
                _Lupe.Master = null;
                _Lupe = null;
            }
            _Master = null;
        }

        public override void Dispose() {
            UnBind();
            base.Dispose();
        }
    }
}
