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
    public class TransparenzEditor : UITypeEditor
    {
        private IWindowsFormsEditorService edSvc;

        public TransparenzEditor()
        {
        }

        /// <summary>
        /// Indicate that we will be showing a drop down to edit the values.
        /// </summary>
        /// <param name="context">ITypeDescriptorContext</param>
        /// <returns>UITypeEditorEditStyle enum value</returns>
        public override UITypeEditorEditStyle GetEditStyle(
            ITypeDescriptorContext context)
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
            ITypeDescriptorContext context,
            IServiceProvider provider, object value)
        {
            edSvc = (IWindowsFormsEditorService)provider.GetService(
                typeof(IWindowsFormsEditorService));
            // Without an editor service the property is set to null, not left unchanged.
            if (edSvc == null)
                return null;

            using (TransparencSlider lbc = new TransparencSlider())
            {
            // Non-integer values leave the slider at its own default, whose value is then
            // returned.
            if (value is Int32)
                lbc.Transparency = (int)value;
            edSvc.DropDownControl(lbc);
            // Always returns the slider value, even if the drop-down was dismissed without a
            // change.
            return lbc.Transparency;
            }
        }

        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override void PaintValue(PaintValueEventArgs e)
        {
            ColorAllowTransparencyDropDownEditor ei=new ColorAllowTransparencyDropDownEditor();
            // The integer is used as the alpha of white, so the swatch shows the transparency
            // level; non-integer values paint nothing.
            if(e.Value is Int32)
                ei.PaintValue(BriveVik.Drawing.Color.FromArgb(System.Convert.ToInt32(e.Value), BriveVik.Drawing.Color.White), e.Graphics, e.Bounds);
        }
    }

}
