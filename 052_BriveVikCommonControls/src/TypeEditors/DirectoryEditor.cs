using BriveVik.Drawing.Design;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace BriveVik.Common.Controls.TypeEditors
{
    public class DirectoryEditor : LTTypeEditor
    {
        public DirectoryEditor()
        {
        }

        public override LTTypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return LTTypeEditorEditStyle.Modal;
        }

#if !NO_COMMON_CONTROLS     
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(System.Windows.Forms.Design.IWindowsFormsEditorService));
            if (edSvc == null) { return null; }
            var parent = edSvc as IWin32Window;                

            var dlg= new FileDialogs.OpenFileDialogArgs();
            dlg.IsFolderPicker = true;
                  
            string path = value as string;
            if (path != null)
            {
                dlg.InitialDirectory = path;
            }
           
            var dialog = FileDialogs.UI.FileOpenOrSaveDialog.CreateOpen(dlg);
            if (dialog.ShowDialog(parent) != DialogResult.OK)
            {
                return value;
            }

            string tempPath = dialog.PathSelected;
            return tempPath;
        }
#endif
        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return false;
        }
    }
}
