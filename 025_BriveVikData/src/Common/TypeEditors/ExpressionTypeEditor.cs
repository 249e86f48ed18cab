/*
 * Type editor whose static constructor calls Initializer.Initialize once. It requests a drop-down
 * edit style for every context and hands value painting back to the base editor.
 */
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using System.ComponentModel;

namespace BriveVik.Data.Common.TypeEditors
{
    public class ExpressionTypeEditor : LTTypeEditor
    {
        static ExpressionTypeEditor()
        {
            Initializer.Initialize();
        }

        /// <summary>
        /// The context is ignored.
        /// </summary>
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
