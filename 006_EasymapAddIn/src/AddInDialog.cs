/*
 * Wraps the single add-in page in a dialog that shows the caption bar and hides the back, next and
 * apply buttons. On close it either saves the user's exclusion edits or discards them by reloading
 * both lists from the registry.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Logging;
using Easymap.AddIn.Properties;

namespace Easymap.AddIn
{
    internal class AddInDialog : SimpleDialog
    {
        private AddInDialogPage _Page;
        private IContainer components;

        public AddInDialog()
        {
            InitializeComponent();
            _Page = new AddInDialogPage();
            Pages.Add(_Page);
        }

        private void AddInDialog_Load(object sender, EventArgs e)
        {
        }

        private void AddInDialog_FormClosed(object sender, FormClosedEventArgs e)
        {
            // The page edits UserExcludedTypes in place, so a close without OK has to reload the
            // lists to drop those edits.
            if (DialogResult == DialogResult.OK)
                AddInLoader.Current.SaveExclusionList();
            else
                AddInLoader.Current.InitExclusionList();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AddInDialog));
            SuspendLayout();
            // 
            // AddInDialog
            // 
            ApplyPageCaption = false;
            ApplyPageDescription = false;
            ApplyPageImage = false;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            FormBorderStyle = FormBorderStyle.Sizable;
            Name = "AddInDialog";
            ShowApplyButton = false;
            ShowBackButton = false;
            ShowCaptionBar = true;
            ShowNextButton = false;
            FormClosed += AddInDialog_FormClosed;
            Load += AddInDialog_Load;
            ResumeLayout(false);
        }
    }
}
