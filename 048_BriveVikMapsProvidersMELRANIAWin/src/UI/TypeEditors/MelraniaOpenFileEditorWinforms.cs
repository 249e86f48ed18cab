using System;

using BriveVik.Drawing.Design;
using BriveVik.Maps.Providers.MELRANIA.UI.TypeEditors;
using BriveVik.Common.TypeEditors;
using BriveVik.Common.Controls.TypeEditors;

namespace BriveVik.Maps.Providers.MELRANIA.Winforms.UI.TypeEditors
{
    /// <summary>
    /// Type editor for selecting a single file
    /// </summary>
    [BaseTypeEditor( typeof(MelraniaOpenFileEditor )) ]
    public class MelraniaOpenFileEditorWinforms : MelraniaOpenFileEditor
    {
        /// <summary>
        /// Every override forwards to this FileEditor.
        /// </summary>
        private FileEditor winbase;

        /// <summary>
        /// Constructor
        /// </summary>
        public MelraniaOpenFileEditorWinforms()
        {
            // The filter description comes from the resources, while the pattern and the default
            // extension are fixed. For example, this gives "<description>|*.melrania".
            winbase = new FileEditor(BriveVik.Maps.Providers.MELRANIA.Properties.Resources.MelraniaFilefilter + "|*.melrania", ".melrania");
        }

        /// <summary>
        /// Gets the LTTypeEditorEditStyle to the specific context.
        /// </summary>
        /// <param name="context"></param>
        /// <returns>The edit style of the file editor.</returns>
        public override LTTypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
        {
            return winbase.GetEditStyle(context);
        }

        /// <summary>
        /// Raises the file browser dialogs and returns the selected filestring.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="provider"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // The result comes back from FileEditor unchanged.
            return winbase.EditValue(context, provider, value);
        }

        /// <summary>
        /// determine whether this type editor supports PaintValue or not.
        /// </summary>
        /// <param name="context"></param>
        /// <returns>Returns true if this type editor supports PaintValue method.</returns>
        public override bool GetPaintValueSupported(System.ComponentModel.ITypeDescriptorContext context)
        {
            return winbase.GetPaintValueSupported(context);
        }
    }
}
