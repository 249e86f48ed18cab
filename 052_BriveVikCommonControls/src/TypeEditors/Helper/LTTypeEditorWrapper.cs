/*
 * Adapts a WinForms UITypeEditor to the LTTypeEditor base by holding one instance of T and
 * forwarding each override to it. The edit style is cast from one enum to the other, and painting
 * first converts the event's graphics and bounds to GDI types before the inner editor draws.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Drawing;
using BriveVik.Drawing.Winforms;
using BriveVik.Drawing.Design;

namespace BriveVik.Common.Controls.TypeEditors.Helper
{
    /// <summary>
    /// Wrapper class that converts a UITypeEditor into a <see cref="LTTypeEditor"/>.
    /// </summary>
    /// <typeparam name="T">Type of UITypeEditor to wrap. Type must implement <see cref="UITypeEditor"/> and have parameterless constructor.</typeparam>
    public class LTTypeEditorWrapper<T> : LTTypeEditor where T : UITypeEditor, new()
    {
        /// <summary>
        /// One inner editor per wrapper, created with the wrapper through the new() constraint;
        /// every forwarded call uses this same instance.
        /// </summary>
        T inner = new T();

        public override LTTypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // The cast keeps the underlying number of the inner editor's style.
            return (LTTypeEditorEditStyle)inner.GetEditStyle(context);
        }

        public override void PaintValue(BriveVik.Drawing.Design.PaintValueEventArgs e)
        {
            var sde = new System.Drawing.Design.PaintValueEventArgs(e.Context, e.Value, e.Graphics.ToGDI(), e.Bounds.ToGDI());

            inner.PaintValue(sde);
        }

        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return inner.GetPaintValueSupported(context);
        }

        public override bool IsDropDownResizable => inner.IsDropDownResizable;

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            return inner.EditValue(context, provider, value);
        }
    }
}
