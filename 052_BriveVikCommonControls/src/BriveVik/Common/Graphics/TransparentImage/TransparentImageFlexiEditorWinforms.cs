using System;
using System.ComponentModel;
using BriveVik.Common.Controls.TypeEditors.Controls;
using BriveVik.Drawing.Design;

namespace BriveVik.Common.Graphics.TransparentImage
{
    /// <summary>
    /// Image editor for the property grids of the WinForms program that chooses its inner editor:
    /// the drop-down of recently used images when there are many of them, else the image dialog.
    /// Derived editors choose otherwise through <see cref="CreateInnerEditor"/>.
    /// </summary>
    public class TransparentImageFlexiEditorWinforms : BriveVik.Common.TypeEditors.TransparentImageFlexiEditor
    {
        private LTTypeEditor m_innerEditor;

        public TransparentImageFlexiEditorWinforms()
        {
        }

        /// <summary>
        /// The editor that does the work; created on first use.
        /// </summary>
        public LTTypeEditor InnerEditor
        {
            get
            {
                if (m_innerEditor == null)
                    m_innerEditor = CreateInnerEditor();
                return m_innerEditor;
            }
        }

        protected virtual LTTypeEditor CreateInnerEditor()
        {
            if (TransparentImageMruList.Instance.Count > 10)
            {
                TransparentImageDropDownEditorWinforms dropDownEditor = new TransparentImageDropDownEditorWinforms();
                dropDownEditor.TransparentImageEqualityComparer = TransparentImageEqualityComparer;
                return dropDownEditor;
            }
            TransparentImageEditorWinforms editor = new TransparentImageEditorWinforms();
            editor.TransparentImageEqualityComparer = TransparentImageEqualityComparer;
            return editor;
        }

        /// <summary>
        /// The inner editor is created again so that it uses the new comparer.
        /// </summary>
        protected override void OnTransparentImageEqualityComparerChanged()
        {
            m_innerEditor = null;
        }

        public override LTTypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return InnerEditor.GetEditStyle(context);
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            return InnerEditor.EditValue(context, provider, value);
        }

        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return InnerEditor.GetPaintValueSupported(context);
        }

        public override void PaintValue(PaintValueEventArgs e)
        {
            InnerEditor.PaintValue(e);
        }
    }
}
