/*
 * Asks the user whether a change should apply to the current document, to the global settings, or
 * to both, and turns the two check boxes into an ApplyMethod value. The check states are kept in
 * static fields shared by every instance: Load copies them into the boxes, and FormClosing writes
 * them back unless the dialog was cancelled, so the next dialog opens with the last confirmed
 * choice.
 */
using System;
using System.Windows.Forms;
using BriveVik.Common.Controls;

namespace BriveVik.Easymap.App.Dialogs
{
    public partial class DlgAskModifyGlobalSetting : Form
    {
        public DlgAskModifyGlobalSetting()
        {
            InitializeComponent();
        }

        private void DlgAskModifyGlobalSetting_Load(object sender, EventArgs e)
        {
            this.chkDocument.Checked = DefaultDocument;
            this.chkGlobal.Checked = DefaultGlobal; 

            Services.Telemetry.LogAction(nameof(DlgAskModifyGlobalSetting));
        }

        private void DlgAskModifyGlobalSetting_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (this.DialogResult != DialogResult.Cancel)
            {
                DefaultDocument = this.chkDocument.Checked;
                DefaultGlobal = this.chkGlobal.Checked;
            }
        }

        /// <summary>
        /// A null owner skips the dialog entirely and answers Document, without touching the
        /// remembered defaults.
        /// </summary>
        public static ApplyMethod AskModify(IWin32Window wnd)
        {
            if (wnd == null)
            {
                return ApplyMethod.Document;
            }
            using (var dlg = new DlgAskModifyGlobalSetting())
            {
                var result = dlg.ShowDialog(wnd);
                // Unchecking both boxes counts as Cancel, even when OK was pressed.
                if (result == DialogResult.Cancel || (!dlg.chkDocument.Checked && !dlg.chkGlobal.Checked))
                {
                    return ApplyMethod.Cancel;
                }
                // The flags are ORed, so with both boxes checked the result is Document |
                // Settings; with only Global checked it is Settings alone.
                return (ApplyMethod)((dlg.chkDocument.Checked ? ((int)ApplyMethod.Document) : 0) | (dlg.chkGlobal.Checked ? ((int)ApplyMethod.Settings) : 0));
            }
        }
    }
}
