using System;
using BriveVik.Common.Controls.FileDialogs;
using BriveVik.Common.Utilities;
using BriveVik.Common.Utilities.UI_Helper.MRUList;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using FileDialog = BriveVik.Common.Controls.FileDialogs.FileDialog;


namespace BriveVik.Common.Controls.TypeEditors
{
    public class ImageSourceEditor : LTTypeEditor
    {
        public ImageSourceEditor()
        {
        }

        public override LTTypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return LTTypeEditorEditStyle.Modal;
        }


        protected virtual string FileFilter
        {
            get
            {
                return TypeEditors_Resources.ImageFormatString;
            }
        }


        /// <summary>
        ///  Get the Imagesfiles Mru list.
        /// </summary>
        public static IMRUList GetImagesMruList()
        {
            var imagesMru = new MRUList()
            {
                SubKey = "MRU\\Images"
            };
         
            imagesMru.Load();              
            return imagesMru;
        }


#if !NO_COMMON_CONTROLS      
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            var edSvc = (IWindowsFormsEditorService)provider.GetService<IWindowsFormsEditorService>();
            if (edSvc == null) { return value; }

            var parent = provider.GetService<IWin32Window>();
            if (parent == null) { return value; }

            var input = value as string;
            string initialDir = null;
            if (!string.IsNullOrEmpty(input))
            {
                try
                {
                    initialDir = Path.GetDirectoryName(input);
                }catch { }
            }
          
            var dlg = new OpenFileDialogArgs();           
            dlg.Parent = parent;
            dlg.Filter = FileFilter;
            dlg.InitialDirectory = initialDir ?? Common.GarlaRio.CommonPaths.SymbolPath;
            dlg.DefaultExtension = "emf";
            dlg.DialogViewType = DialogViewTypes.Thumbnails;
            dlg.MRUList = GetImagesMruList();

            var result = FileDialog.ShowOpenFileDialog(dlg, false);

            if (result != DialogResult.OK)
            {
                return value;
            }

            var path = dlg.Filename;
            
            return path;
           
        }
#endif

        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {            
            return true;
        }


        public override void PaintValue(PaintValueEventArgs e)
        {
            base.PaintValue(e);
            var path = e.Value as string;
            if (path == null)
            {
                return;
            }
           
            Drawing.IImage image = null;
            try
            {         
                if(!System.IO.File.Exists(path))
                {
                    return;
                }

                image = Drawing.Winforms.WinformsFactory.Default.CreateImage(path);
                var gr = e.Graphics;
                gr.DrawImage(image, e.Bounds);               
            }
            catch
            {
            }

            image?.Dispose();            
        }
    }
}
