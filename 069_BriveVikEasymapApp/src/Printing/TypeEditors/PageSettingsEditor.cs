/*
 * Lets a property grid edit DeviceIndependentPageSettings in a modal wizard dialog that holds a
 * single CtrlPageSettings page and has no welcome or finish step. EditValue needs the
 * IWindowsFormsEditorService from the provider and returns null without it. The page is given the
 * current value; an OK result returns a clone of the page's settings, and any other result returns
 * the original value unchanged. No preview painting is offered.
 */
using System.Windows.Forms.Design;
using System;
using System.ComponentModel;

using BriveVik.Common.Controls.Wizard;
using System.Windows.Forms;
using BriveVik.Drawing.Design;
using BriveVik.Easymap.Controls.Dialogs.PageSetup;
using BriveVik.Common.Printing;

namespace BriveVik.Easymap.App.Printing.TypeEditors
{
    public class PageSettingsEditor : LTTypeEditor
    {

        public PageSettingsEditor() : base() { }

        public override LTTypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
        {
            return LTTypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, System.IServiceProvider provider, object value)
        {
            //get the editor service
            IWindowsFormsEditorService editorService = (IWindowsFormsEditorService)
             provider.GetService(typeof(IWindowsFormsEditorService));

            if (editorService == null)
            {
                return null;
            }

            DeviceIndependentPageSettings pageSettings = value as DeviceIndependentPageSettings;
            CtrlPageSettings ctrlPageSettings = new CtrlPageSettings();
            // A value of another type arrives here as null.
            ctrlPageSettings.LogicalPageSettings = (DeviceIndependentPageSettings)pageSettings;

            WizardDialog wizardDialog = new WizardDialog();
            wizardDialog.WizardMode = WizardModes.ENoWelcomeNoFinish;
            wizardDialog.UsePageCaptionAsTitle = false;
            wizardDialog.ConstantHeader = true;
            wizardDialog.Pages.Add(ctrlPageSettings);

            ctrlPageSettings.Caption = Printing_Resources.StandardSeiteneinstellung;
            wizardDialog.Caption = Printing_Resources.StandardSeiteneinstellung;
            wizardDialog.Text = Printing_Resources.StandardSeiteneinstellung;
            wizardDialog.Description = Printing_Resources.StandardSeiteneinstellungDescription;


            // The editor service becomes the owner window only if it implements IWin32Window;
            // otherwise the as cast passes null.
            if (wizardDialog.ShowDialog(editorService as IWin32Window) != DialogResult.OK)
            {
                // The dialog is disposed on both paths before returning.
                wizardDialog.Dispose();
                return value;
            }

            DeviceIndependentPageSettings result = (DeviceIndependentPageSettings)ctrlPageSettings.LogicalPageSettings.Clone();
            wizardDialog.Dispose();
            return result;
        }


        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return false;
        }

    }
}
