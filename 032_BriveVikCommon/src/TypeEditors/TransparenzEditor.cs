/*
 * Shows an int transparency value as a white color swatch, painted by a shared color drop-down
 * editor.
 */
using System;
using System.ComponentModel;
using BriveVik.Drawing.Design;
using BriveVik.Drawing;

namespace BriveVik.Common.TypeEditors
{
    public class TransparenzEditor : LTTypeEditor
    {
        private readonly ColorAllowTransparencyDropDownEditor _editor = new ColorAllowTransparencyDropDownEditor();

        public TransparenzEditor() : base()
        {
        }

        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override void PaintValue(PaintValueEventArgs e)
        {
            // Valiedieren des Wertes
            if (!(e.Value is int))
                return;

            int tr = Convert.ToInt32(e.Value);
            // Turns transparency into alpha: 0 gives opaque white, 255 gives fully transparent,
            // and 55 gives alpha 200.
            tr = 255 - tr;
            _editor.PaintValue(Color.FromArgb(tr, Color.White), e.Graphics, e.Bounds);
        }
    }
}
