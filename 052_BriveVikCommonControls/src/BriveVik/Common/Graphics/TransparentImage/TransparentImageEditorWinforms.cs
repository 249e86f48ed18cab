using System;
using System.ComponentModel;
using System.Drawing.Design;
using BriveVik.Common.TypeEditors;
using BriveVik.Drawing.Design;

namespace BriveVik.Common.Graphics.TransparentImage
{
    /// <summary>
    /// Image editor for the property grids of the WinForms program: paints the image like
    /// <see cref="BriveVik.Common.TypeEditors.TransparentImageEditor"/> and edits it with the image
    /// dialog of <see cref="BriveVik.Common.Controls.TypeEditors.TransparentImageEditor"/>.
    /// </summary>
    [BaseTypeEditor(typeof(BriveVik.Common.TypeEditors.TransparentImageEditor))]
    public class TransparentImageEditorWinforms : BriveVik.Common.TypeEditors.TransparentImageEditor
    {
        private readonly BriveVik.Common.Controls.TypeEditors.TransparentImageEditor m_dialogEditor = new BriveVik.Common.Controls.TypeEditors.TransparentImageEditor();

        public TransparentImageEditorWinforms()
            : base()
        { }

        /// <summary>
        /// Modal while an image dialog is registered, else not editable.
        /// </summary>
        public override LTTypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return m_dialogEditor.GetEditStyle(context) == UITypeEditorEditStyle.Modal ? LTTypeEditorEditStyle.Modal : LTTypeEditorEditStyle.None;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            return m_dialogEditor.EditValue(context, provider, value);
        }
    }
}
