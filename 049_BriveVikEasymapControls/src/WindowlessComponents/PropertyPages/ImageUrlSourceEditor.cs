/*
 * Lets a property grid edit an image source string: a file URI goes to the base image editor
 * unless Shift is held, and anything else opens a URL dialog whose result picks the new URL, the
 * base editor or the old value.
 */
using System;
using System.Drawing.Design;
using BriveVik.Common.Controls.Dialogs;
using BriveVik.Common.Controls.TypeEditors;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages
{
    public class ImageUrlSourceEditor:ImageSourceEditor
    {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            Uri uri=null;
            // A null or unparsable string leaves uri null, so it goes to the dialog.
            try { uri = new Uri((string)value); }
            catch { }
            if (Control.ModifierKeys!=Keys.Shift&&uri != null && uri.IsFile)
            {
                return base.EditValue(context, provider, value);
            }
            IWindowsFormsEditorService editorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            if (editorService == null)
            {
                // Without the editor service no dialog is shown, and null is returned.
                return null;
            }
            var dlg = new UrlOpenDialog();
            dlg.URL = (string)value;
            var dlgRes = dlg.ShowDialog(editorService as IWin32Window);
            var url = dlg.URL;
            dlg.Dispose();
            if (dlgRes==DialogResult.Ignore)
            {
                return base.EditValue(context, provider, value);
            }
            if (dlgRes==DialogResult.OK)
            {
                return url;
            }
            // Any other result, such as Cancel, keeps the old value.
            return value;
        }
    }
}
