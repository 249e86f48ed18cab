using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using BriveVik.Common.Controls.TypeEditors.Controls;

namespace BriveVik.Common.Controls.TypeEditors
{

    public class MultilineTextEditor : UITypeEditor
    {
        private IWindowsFormsEditorService edSvc;

        public MultilineTextEditor()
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

            MultilineTextfield mltf = new MultilineTextfield();
            // The value is shown through ToString, so non-string values are returned as strings
            // after editing.
            if (value != null)
                mltf.Text = value.ToString();
            mltf.CloseRequested += new EventHandler(mltf_CloseRequested);
            edSvc.DropDownControl(mltf);

            // Only an explicit cancel keeps the old value; closing the drop-down any other way
            // accepts the text.
            if (!mltf.Cancelled)
                return mltf.Text;

            return value;
        }

        private void mltf_CloseRequested(object sender, EventArgs e)
        {
            if (edSvc == null)
                return;

            edSvc.CloseDropDown();
        }

        public override bool GetPaintValueSupported(System.ComponentModel.ITypeDescriptorContext context)
        {
            return false;
        }
    }
}
