using BriveVik.Common.Logging;
using BriveVik.Common.Winforms.Utilities;
using BriveVik.Maps.Layout.Styles.UI;
using BriveVik.Maps.Providers.MELRANIA.Styles.MapsLayoutStyles;
using BriveVik.Maps.Providers.Properties;

namespace BriveVik.Maps.Providers.MELRANIA.Winforms.PropertyPageEditors.Internal
{
    /// <summary>
    /// Builds the style editor pages for a MELRANIA layer.
    /// </summary>
    class StyleEditorHelper
    {
        /// <summary>
        /// Editor für den MELRANIA-Layer erstellen
        /// </summary>
        /// <param name="layer">Layer auf dem editiert wird</param>
        /// <param name="styleTypes">filter für die entsprechenden Darstellungsarten</param>
        /// <returns>erstellten editor</returns>
        public static Layout.Styles.UI.StylesEditor CreateStylesEditor(MelraniaLogicalLayer layer, StyleTypes styleTypes, string pageCaption)
        {
            var editor = StylesEditor.CreateStylesEditor(layer);
            // The listener's CreateNewStyleRequest also sets the layer as service provider, so
            // both are expected to match.
            TraceHelper.Assert(editor.EditServiceProvider == layer);

            editor.Name = pageCaption;
            editor.AllowCreateNew = LogicalLayerEditExtensions.SupportsCreateNewStyle(styleTypes);
            editor.AllowDelete = LogicalLayerEditExtensions.SupportsDeleteStyle(styleTypes);
            editor.AllowDuplicate = LogicalLayerEditExtensions.SupportsCreateNewStyle(styleTypes);

            //for some Assemblies the darstellung editor does not allow duplicate-Editing but instead offers copy/paste-functionality
            bool extendedEditingAllowed = AssemblyGlobalProperties.AllowExtendedEditing();
            // Where extended editing is on, copy/paste replaces duplication; it is only offered
            // when duplication itself would have been.
            if (editor.AllowDuplicate && extendedEditingAllowed)
            {
                editor.AllowDuplicate = false;
                editor.AllowCopyPaste = true;
            }

            // Must be set before EditedStyles is assigned, so the layer's order is kept when the
            // list is loaded.
            editor.MaintainStyleOrder = true;

            editor.EditedStyles = layer.GetStyles(styleTypes);

            EditingChangeListener changeListener = new EditingChangeListener(editor, styleTypes, layer);
            //remove listener, as soon as the editor is disposed.
            editor.Disposed += (s, e) => changeListener.Dispose();

            return editor;
        }
    }
}
