/*
 * Final wizard page that lists the message of each TourPlanWorker warning, one per line, in a
 * read-only text box. The text is rebuilt on every activation, and back and next are disabled and
 * hidden.
 */
namespace CYRINO.Easymap.Tours.UI
{
    using BriveVik.Common.Controls.Wizard;
    using System;

    public class pageWarnings : WizardPage
    {

        #region Private Fields

        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.TextBox txtWarnings;

        #endregion

        #region Public Constructors
        public pageWarnings()
        {
            this.InitializeComponent();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Must be set before the page activates, because the activation handler reads its
        /// Warnings.
        /// </summary>
        public TourPlanWorker TourPlanWorker { get; set; }

        #endregion

        #region Private Methods

        private void pageWarnings_PageActivating(object sender, EventArgs e)
        {
            // The box is cleared first, so an empty warning list shows no text.
            this.txtWarnings.Text = string.Empty;
            var sb = new System.Text.StringBuilder();
            foreach (var error in this.TourPlanWorker.Warnings)
            {
                // AppendLine adds a line break after every message, including the last.
                sb.AppendLine(error.Message);
            }

            this.txtWarnings.Text = sb.ToString();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(pageWarnings));
            this.txtWarnings = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // txtWarnings
            // 
            this.txtWarnings.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.txtWarnings, "txtWarnings");
            this.txtWarnings.Name = "txtWarnings";
            this.txtWarnings.ReadOnly = true;
            // 
            // pageWarnings
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CanBack = false;
            this.CanNext = false;
            this.Controls.Add(this.txtWarnings);
            this.Name = "pageWarnings";
            this.ShowBack = false;
            this.ShowNext = false;
            this.PageActivating += new System.EventHandler(this.pageWarnings_PageActivating);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
