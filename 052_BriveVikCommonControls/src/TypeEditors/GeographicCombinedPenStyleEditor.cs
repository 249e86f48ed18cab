using System;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using BriveVik.Common.Controls.TypeEditors.Controls;
using BriveVik.Common.Graphics;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Common.Controls.TypeEditors
{

    public class GeographicCombinedPenStyleEditor : UITypeEditor
    {
        private IWindowsFormsEditorService edSvc;

        public GeographicCombinedPenStyleEditor()
        {
        }

        /// <summary>
        /// Indicate that we will be showing a drop down to edit the values.
        /// </summary>
        /// <param name="context">ITypeDescriptorContext</param>
        /// <returns>UITypeEditorEditStyle enum value</returns>
        public override UITypeEditorEditStyle GetEditStyle(
            System.ComponentModel.ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        /// <summary>
        /// Display the drop down editor.
        /// </summary>
        /// <param name="context">ITypeDescriptorContext</param>
        /// <param name="value">The current value of the object</param>
        /// <param name="provider">An IServiceProvider</param>
        /// <returns>An object representing the new property value</returns>
        public override object EditValue(
            System.ComponentModel.ITypeDescriptorContext context,
            System.IServiceProvider provider, object value)
        {
            edSvc = (IWindowsFormsEditorService)provider.GetService(
                typeof(IWindowsFormsEditorService));
            if (edSvc == null)
                return null;
            // The owning object is needed to filter styles, so without full context the property
            // is set to null.
            if (context == null || context.Instance == null || context?.PropertyDescriptor == null)
                return null;

            // GetPropertyOwner resolves the real owner when the instance is wrapped, e.g. by a
            // custom type descriptor.
            object owner = System.ComponentModel.TypeDescriptor.GetProvider(context.Instance).GetTypeDescriptor(context.Instance).GetPropertyOwner(context.PropertyDescriptor);
            IGeographicCombinedPenStyleProvider gc = owner as IGeographicCombinedPenStyleProvider;

            GeographicCombinedPenStyleList lc = new GeographicCombinedPenStyleList();
            if (gc != null)
            {
                // Iterates backwards so RemoveAt does not shift items that have not been checked
                // yet.
                for (int i = lc.Items.Count - 1; i >= 0; i--)
                {
                    if (gc.IsStyleSupported((GeographicCombinedPenStyle)lc.Items[i]) == false)
                        lc.Items.RemoveAt(i);
                }
            }
            // Throws if value is null or not a GeographicCombinedPenStyle.
            lc.SelectedItem = (GeographicCombinedPenStyle)value;
            // Any selection change closes the drop-down, so one click commits the value.
            lc.SelectedIndexChanged += new EventHandler(lcc_SelectedIndexChanged);
            edSvc.DropDownControl(lc);
            object result = lc.SelectedItem;
            lc.Dispose();
            return result;
        }

        private void lcc_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (edSvc == null)
                return;

            edSvc.CloseDropDown();
        }


        /// <summary>
        /// Indicate that the value portion of the Properties window can
        /// display its own OWNER DRAW UI. This is also known as "Live
        /// Preview". This feature is supported only by those types that
        /// already have a graphic representation and whose UITypeEditor
        /// derived classes override the PaintValue() method.
        /// </summary>
        /// <param name="context">ITypeDescriptorContext</param>
        /// <returns>True to indicate we will paint a preview</returns>
        public override bool GetPaintValueSupported(
            System.ComponentModel.ITypeDescriptorContext context)
        {
            return true;
        }

        protected virtual BriveVik.Drawing.Color GetColor()
        {
            return BriveVik.Drawing.Color.Black;
        }

        /// <summary>
        /// Paint a representation of the value.
        /// </summary>
        /// <param name="e">PaintValueEventArgs object providing details on the
        /// object to paint (value), the bounds of the drawable area and the current
        /// graphics context</param>
        public override void PaintValue(PaintValueEventArgs e)
        {
            base.PaintValue(e);

            if (!(e.Value is GeographicCombinedPenStyle))
                return;
            GeographicCombinedPenStyle gcps = (GeographicCombinedPenStyle)e.Value;

            using (WFGraphics g = new WFGraphics(e.Graphics))
            {
                // Pen width scales with cell height, e.g. a 17 px cell gives about 4 px.
                var pen = new Pen(GetColor(), e.Bounds.Height / 4.3f);
                int y = e.Bounds.Top + e.Bounds.Height / 2;

                var oldSmoothingMode = e.Graphics.SmoothingMode;
                e.Graphics.SmoothingMode =
                    System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                // The line is inset by 2 px at both ends so it does not touch the cell border.
                GeographicCombinedPenStyleAdapter.DrawLine(g, pen, gcps, e.Bounds.Left + 2, y, e.Bounds.Left + e.Bounds.Width - 2, y);
                e.Graphics.SmoothingMode = oldSmoothingMode;
            }
        }
    }
}
