using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using BriveVik.Common.Controls.TypeEditors.Controls;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Common.Controls.TypeEditors
{

    public class LineCapEditor : UITypeEditor
    {
        private IWindowsFormsEditorService edSvc;

        public LineCapEditor()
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

            LineCapsList lc = new LineCapsList();
            // Non-LineCap values leave the list without a selection.
            if (value is BriveVik.Drawing.Drawing2D.LineCap)
                lc.SelectedItem = (BriveVik.Drawing.Drawing2D.LineCap)value;
            lc.SelectedIndexChanged += new EventHandler(lcc_SelectedIndexChanged);
            edSvc.DropDownControl(lc);

            object result = lc.SelectedItem;
            lc.SelectedIndexChanged -= new EventHandler(lcc_SelectedIndexChanged);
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

        /// <summary>
        /// Paint a representation of the value.
        /// </summary>
        /// <param name="e">PaintValueEventArgs object providing details on the
        /// object to paint (value), the bounds of the drawable area and the current
        /// graphics context</param>
        public override void PaintValue(PaintValueEventArgs e)
        {
            base.PaintValue(e);

            if (!(e.Value is BriveVik.Drawing.Drawing2D.LineCap))
                return;

            System.Drawing.Graphics g = e.Graphics;
            // Only the start cap is set, so the cap shows at the left end; the 4 px width makes it
            // visible.
            BriveVik.Drawing.Pen pen = new BriveVik.Drawing.Pen(BriveVik.Drawing.Color.Black, 4);
            pen.StartCap = (BriveVik.Drawing.Drawing2D.LineCap)e.Value;

            float y = e.Bounds.Top + e.Bounds.Height / 2f;
            var oldSmoothingMode = g.SmoothingMode;
            g.SmoothingMode =
                System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            // The left end is inset by 8 px so a wide start cap is not clipped by the cell edge.
            g.DrawLine(pen.ToGDI(true), e.Bounds.Left + 8, y, e.Bounds.Left + e.Bounds.Width - 2, y);
            g.SmoothingMode = oldSmoothingMode;
        }
    }
}
