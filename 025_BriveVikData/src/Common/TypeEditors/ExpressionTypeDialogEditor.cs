/*
 * Type editor that runs Initializer.Initialize from its static constructor and always reports a
 * drop-down edit style; checking and painting of values are passed unchanged to the base editor.
 */
using System.ComponentModel;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;

namespace BriveVik.Data.Common.TypeEditors
{
    public class ExpressionTypeDialogEditor : LTTypeEditor
    {
        /// <summary>
        /// Runs once, before the type is first used.
        /// </summary>
        static ExpressionTypeDialogEditor()
        {
            Initializer.Initialize();
        }

        public override LTTypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return LTTypeEditorEditStyle.DropDown;
        }

        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return base.GetPaintValueSupported(context);
        }

        public override void PaintValue(PaintValueEventArgs e)
        {
            base.PaintValue(e);
        }

    }
}
