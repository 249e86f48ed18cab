using System;
using System.ComponentModel;

using BriveVik.Drawing.Design;
using BriveVik.Common.TypeEditors;
using BriveVik.Common.Controls.TypeEditors;
using BriveVik.Maps.Providers.MELRANIA.Converter;

namespace BriveVik.Maps.Providers.MELRANIA.Winforms.UI.TypeEditors
{
    /// <summary>
    /// Type editor for editing a multiline text
    /// </summary>
    [BaseTypeEditor( typeof(MelraniaMultilineTextEditor )) ]
    public class MelraniaMultilineTextEditorWinforms : MelraniaMultilineTextEditor
    {
        /// <summary>
        /// Editing, edit style and paint support are all taken from this editor.
        /// </summary>
        private MultilineTextEditorWinforms winbase;

        /// <summary>
        /// Constructor
        /// </summary>
        public MelraniaMultilineTextEditorWinforms()
        {
            winbase = new MultilineTextEditorWinforms();
        }

        /// <summary>
        /// Gets the LTTypeEditorEditStyle to the specific context.
        /// </summary>
        /// <param name="context"></param>
        /// <returns>The edit style of the multiline text editor.</returns>
        public override LTTypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
        {
            return winbase.GetEditStyle(context);
        }

        /// <summary>
        /// Edits the text and returns the new text.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="provider"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // A value that is not a string is passed on as null.
            string oldValue = value as string;
            string newValue = winbase.EditValue(context, provider, oldValue) as string;
            // A result that is not a string becomes null.
            return newValue;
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
