/*
 * Edits brush templates by delegating to an inner BrushEditorWinforms whose edit form can be
 * adjusted. The constructor creates a private subclass that runs the base form setup and then
 * calls this class's virtual OnCreatedEditForm, which disables the first colour. Subclasses
 * override that hook to restrict the form further. GetEditStyle and EditValue only forward to the
 * inner editor.
 */
namespace BriveVik.Maps.Layout.Winforms.Styles.Special
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using Common;
    using Common.Controls.TypeEditors;
    using Common.Controls.TypeEditors.Forms;
    using Common.Graphics;
    using Common.TypeEditors;
    using BriveVik.Drawing.Design;
    using Layout.Styles.Special;

    [BaseTypeEditor(typeof (BrushVorlageEditor))]
    public class BrushVorlageEditorWinforms : BrushVorlageEditor
    {
        public BrushVorlageEditorWinforms()
        {
            // The callback is set in the initializer, so it is in place before any edit form can
            // be created.
            InnerEditor = new BrushEditorWinformsAdaptForm()
                {
                    EditFormCreated = OnCreatedEditForm
                };
        }

        protected BrushEditorWinforms InnerEditor { get; private set; }

        protected virtual void OnCreatedEditForm(BrushEditForm form)
        {
            // Overrides should call the base method to keep the first colour disabled.
            form.DisableEditColor1();
        }

        public override LTTypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return ((LTTypeEditor)InnerEditor).GetEditStyle(context);
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            return ((LTTypeEditor)InnerEditor).EditValue(context, provider, value);
        }

        private class BrushEditorWinformsAdaptForm : BrushEditorWinforms
        {
            public override void OnCreatedEditForm(BrushEditForm form)
            {
                base.OnCreatedEditForm(form);
                EditFormCreated?.Invoke(form);
            }

            public EditFormCreatedDelegate EditFormCreated { get; set; }
        }

        private delegate void EditFormCreatedDelegate(BrushEditForm form);
    }
}
