using System;
using System.ComponentModel;

namespace BriveVik.Drawing.Design
{
    /// <summary>
    /// Base class of the property editors of this drawing layer; mirrors
    /// System.Drawing.Design.UITypeEditor but paints on IGraphics. UIOnLTTypeEditor and
    /// LTOnUITypeEditor (Winforms back end) adapt between both.
    /// </summary>
    public class LTTypeEditor
    {
        public LTTypeEditor()
        {
        }

        /// <summary>
        /// Whether the drop-down window may be resized; false unless overridden.
        /// </summary>
        public virtual bool IsDropDownResizable
        {
            get { return false; }
        }

        public object EditValue(IServiceProvider provider, object value)
        {
            return EditValue(null, provider, value);
        }

        /// <summary>
        /// Edits value and returns the new value; the base returns value unchanged.
        /// </summary>
        public virtual object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            return value;
        }

        public LTTypeEditorEditStyle GetEditStyle()
        {
            return GetEditStyle(null);
        }

        public virtual LTTypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return LTTypeEditorEditStyle.None;
        }

        public bool GetPaintValueSupported()
        {
            return GetPaintValueSupported(null);
        }

        public virtual bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return false;
        }

        public void PaintValue(object value, IGraphics canvas, Rectangle rectangle)
        {
            PaintValue(new PaintValueEventArgs(null, value, canvas, rectangle));
        }

        /// <summary>
        /// Paints a small picture of the value into e.Bounds; the base paints nothing.
        /// </summary>
        public virtual void PaintValue(PaintValueEventArgs e)
        {
        }
    }
}
