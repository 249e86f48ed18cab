/*
 * Attaches a Scale to a GeographicArea; both are looked up by name among the document's nodes.
 * Bind assigns the area as the Scale's Master, UnBind sets it back to null, and Dispose calls
 * UnBind first. Both objects are cached between Bind and UnBind.
 */
namespace BriveVik.Easymap.App.DataBinding.WindowlessComponents {

    using BriveVik.WindowlessComponents.Special.Predefined.Decoration;

    [BriveVik.Easymap.App.Doc.Attributes.BoundProperty("BindFrom",
        BriveVik.Easymap.App.Doc.Attributes.BindingType.normal)]
    [BriveVik.Easymap.App.Doc.Attributes.BoundProperty("BindTo",
        BriveVik.Easymap.App.Doc.Attributes.BindingType.forceDeletion)]
    internal class ScaleBinding : BaseDataBinder {
        private BriveVik.WindowlessComponents.Special.Predefined.Decoration.Scale _Scale;
        private BriveVik.WindowlessComponents.Special.Predefined.GeographicArea _GeographicArea;

#pragma warning disable

        public ScaleBinding() {
        }

#pragma warning restore

        public override void Bind() {
            // Both lookups and casts run before the null checks. A node of the wrong type throws
            // InvalidCastException instead of ObjectBindingException.
            _Scale = (BriveVik.WindowlessComponents.Special.Predefined.Decoration.Scale)
                Common.ComponentModel.LTComponentHelper.FindComponentByName(
                Document.NodeManager, this.BindTo);
            _GeographicArea = (BriveVik.WindowlessComponents.Special.Predefined.GeographicArea)
                Common.ComponentModel.LTComponentHelper.FindComponentByName(
                Document.NodeManager, this.BindFrom);

            if (_Scale == null) {
                throw new ObjectBindingException(BindTo, "Scale");
            }
            if (_GeographicArea == null) {
                // The label for a missing area is "Master", the property the area is assigned to.
                throw new ObjectBindingException(BindFrom, "Master");
            }

            _Scale.Master = _GeographicArea;
        }

        /// <summary>
        /// Only the Scale needs clearing, because the link is held in its Master property.
        /// </summary>
        public override void UnBind() {
            if (_Scale != null) {
                _Scale.Master = null;
                _Scale = null;
            }
            _GeographicArea = null;
        }

        public override void Dispose() {
            UnBind();
            base.Dispose();
        }
    }
}
