using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms.Design;
using BriveVik.Common.Controls.TypeEditors.Controls;
using BriveVik.Drawing.Design;

namespace BriveVik.Common.Graphics.TransparentImage
{
    /// <summary>
    /// Drop-down image editor for the property grids of the WinForms program: offers the images of
    /// a recently-used list (the program-wide one unless another is set) and paints like
    /// <see cref="TransparentImageEditorWinforms"/>.
    /// </summary>
    public class TransparentImageDropDownEditorWinforms : LTTypeEditor
    {
        private IWindowsFormsEditorService m_edSvc;

        /// <summary>
        /// List offered instead of the program-wide recently-used list.
        /// </summary>
        public TransparentImageMruList UseAlternateTransparentList { get; set; }

        /// <summary>
        /// Decides which list entry shows as the current image.
        /// </summary>
        public IEqualityComparer<TransparentImage> TransparentImageEqualityComparer { get; set; }

        public override LTTypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return LTTypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            m_edSvc = provider == null ? null : (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            // Without an editor service no drop-down can be shown, so the value stays unchanged.
            if (m_edSvc == null)
                return value;

            TransparentImagePicker picker = new TransparentImagePicker();
            picker.EditServiceProvider = provider;
            picker.MruList = UseAlternateTransparentList;
            picker.EqualityComparer = TransparentImageEqualityComparer;
            picker.TransparentImage = value as TransparentImage;
            picker.Size = picker.GetPreferredSize(new System.Drawing.Size(0, 50));
            picker.ImageSelected += Picker_ImageSelected;
            try
            {
                m_edSvc.DropDownControl(picker);
            }
            finally
            {
                picker.ImageSelected -= Picker_ImageSelected;
            }
            return picker.TransparentImage;
        }

        private void Picker_ImageSelected(object sender, EventArgs e)
        {
            if (m_edSvc != null)
                m_edSvc.CloseDropDown();
        }

        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override void PaintValue(PaintValueEventArgs e)
        {
            new TransparentImageEditorWinforms().PaintValue(e);
        }
    }
}
