using BriveVik.Easymap.App.Doc.Attributes;

namespace BriveVik.Easymap.App.ControlUI.GridControlForViews {
    /// <summary>
    /// Um bei den GridControlBasedLibraryViews das Layout beim Speichern eines EasymapDocuments (.emdz) mitführen zu können, 
    /// wird es im Document als GridControlUI abgelegt. Hier wird es für jeden Layer separat abgelegt.
    /// </summary>
    [BoundProperty("ControlName", BindingType.forceDeletion)]
    public class LayerBoundGridControlUI : GridControlUI {
        /// <summary>
        /// Parameterless constructor, kept so the document can create the holder when loading.
        /// </summary>
        public LayerBoundGridControlUI() {
        }
    }

    /// <summary>
    /// Um bei den GridControlBasedLibraryViews das Layout beim Speichern eines EasymapDocuments (.emdz) mitführen zu können, 
    /// wird es im Document als GridControlUI abgelegt. Hier wird es für jede Sicht und Fremdsicht separat abgelegt.
    /// </summary>
    [BoundProperty("ControlName", BindingType.forceDeletion)]
    public class ViewGridControlUI : GridControlUI {
        /// <summary>
        /// Parameterless constructor, kept so the document can create the holder when loading.
        /// </summary>
        public ViewGridControlUI() {
        }
    }
}
