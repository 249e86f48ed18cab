/*
 * Shows license details each time this wizard page is activated: the product edition, whether the
 * license is trial, single-user or multi-user, the network path when one is set, and a viewer for
 * each of EMLicense and DMLicense that is present. On activation it also relabels the wizard's
 * cancel button as close and turns off back and finish. Most values come from
 * EMApplication.Current; the Document is used only to ask for license info. The change-license
 * command opens the license change dialog and then closes the wizard.
 */
using System;
using System.Windows.Forms;
using BriveVik.Common.Controls.License;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Easymap.App.Doc;
using BriveVik.Services;

namespace BriveVik.Easymap.App.Dialogs.AppInfo
{
  public class PageDisplayLicense : WizardPage
  {
    /// <summary>
    /// Set on the first activation only: the empty check stops later activations from overwriting
    /// it with the close text that was already put on the button.
    /// </summary>
    private string _OriginalCancelButtonText;
    private System.ComponentModel.IContainer components;
    private BriveVik.Common.Controls.CommandLink cmdChangeLicense;
    private System.Windows.Forms.Label lblLicenseEditionText;
    private System.Windows.Forms.Label lblNetworkPathText;
    private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
    private System.Windows.Forms.Label lblNetworkPath;
    private LicXLicenseViewer licEMEditor;
    private LicXLicenseViewer licDMEditor;
    private System.Windows.Forms.Label lblTitle;
    private System.Windows.Forms.Label lblEditionTitle;
    private System.Windows.Forms.Label lblLicTitle;
    private System.Windows.Forms.Label lblLicenseTypeText;

    public PageDisplayLicense()
    {
      this.InitializeComponent();
    }

    /// <summary>
    /// The Document is handed to GetLicenseInfo; with the parameterless constructor it stays null.
    /// </summary>
    public PageDisplayLicense(EMDocument doc)
      : this()
    {
      this.Document = doc;
    }

    public EMDocument Document { get; private set; }

    protected override AutoScaleMode DefaultAutoScaleMode
    {
      get
      {
        return AutoScaleMode.Inherit;
      }
    }

    private void PageDisplayLicense_PageActivating(object sender, EventArgs e)
    {
      if (string.IsNullOrEmpty(this._OriginalCancelButtonText))
        this._OriginalCancelButtonText = this.ParentWizard.AbbrechenButton.Text;
      EMApplication.LicenseInfo licenseInfo = EMApplication.Current.GetLicenseInfo(this.Document);
      this.CanFinish = false;
      this.cmdChangeLicense.Visible = true;
      this.lblTitle.Visible = false;
      this.ParentWizard.AbbrechenButton.Text = AppInfoResources.Schliessen;
      this.CanBack = false;
      this.CanCancel = true;
      // Type text is picked in steps: trial for a demo; otherwise single-user unless a network
      // path is set or the mode is Client. For example, a non-demo license with no path in Client
      // mode gives multi-user.
      string str2 = AppInfoResources.TrialVersionText;
      if (!licenseInfo.IsDemoVersion)
      {
        str2 = AppInfoResources.SingleUserText;
        if (!string.IsNullOrEmpty(EMApplication.Current.License.LicenseInfo.NetworkPath) || EMApplication.Current.License.Mode == BriveVik.Services.Licenses.Model.LicXLicenseMode.Client)
          str2 = AppInfoResources.MultiUserText;
      }
      string productNameLong = EMApplication.GetProductNameLong((string) null);
      this.lblLicenseEditionText.Text = productNameLong;
      this.lblLicenseTypeText.Text = str2;
      // The null-conditional chain treats a missing License or LicenseInfo the same as an empty
      // path, which hides both network labels.
      this.lblNetworkPath.Visible = !string.IsNullOrEmpty(EMApplication.Current.License?.LicenseInfo?.NetworkPath);
      this.lblNetworkPathText.Visible = !string.IsNullOrEmpty(EMApplication.Current.License?.LicenseInfo?.NetworkPath);
      if (!string.IsNullOrEmpty(EMApplication.Current.License?.LicenseInfo?.NetworkPath))
        this.lblNetworkPathText.Text = EMApplication.Current.License?.LicenseInfo?.NetworkPath;
      this.licEMEditor.Visible = EMApplication.Current.EMLicense != null;
      this.licDMEditor.Visible = EMApplication.Current.DMLicense != null;
      if (EMApplication.Current.EMLicense != null)
      {
        LicXLicenseViewer licEmEditor = this.licEMEditor;
        string name = EMApplication.Current.EMLicense.Name;
        string companyName = EMApplication.Current.License?.CompanyName;
        // A missing expiry date is passed to the viewer as DateTime.MinValue, while Count is
        // passed on still nullable.
        DateTime? nullable = EMApplication.Current.EMLicense.ValidUntil;
        DateTime validUntil = nullable ?? DateTime.MinValue;
        int? count = EMApplication.Current.EMLicense.Count;
        licEmEditor.UpdateFromLicense(name, companyName, validUntil, count);
      }
      if (EMApplication.Current.DMLicense != null)
      {
        LicXLicenseViewer licDmEditor = this.licDMEditor;
        string name = EMApplication.Current.DMLicense.Name;
        string companyName = EMApplication.Current.License?.CompanyName;
        DateTime? nullable = EMApplication.Current.DMLicense.ValidUntil;
        DateTime validUntil = nullable ?? DateTime.MinValue;
        int? count = EMApplication.Current.DMLicense.Count;
        licDmEditor.UpdateFromLicense(name, companyName, validUntil, count);
      }
      // Telemetry is logged only after all labels and viewers are filled.
      Telemetry.LogAction(nameof (PageDisplayLicense));
    }

    private void cmdChangeLicense_Click(object sender, EventArgs e)
    {
      // Uses the wizard's owner as the dialog parent, then closes the wizard, so the page is not
      // refilled with the changed license.
      LicenseErrorDialog.RunChangeLicense(this.ParentWizard.Owner);
      this.ParentWizard.Close();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
        this.components.Dispose();
      base.Dispose(disposing);
    }

    /// <summary>
    /// Puts all labels and both viewers into one flow panel in display order, sets CanNext to false
    /// and hooks PageActivating, which fills the content.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof (PageDisplayLicense));
      this.cmdChangeLicense = new BriveVik.Common.Controls.CommandLink();
      this.lblLicenseEditionText = new System.Windows.Forms.Label();
      this.lblNetworkPathText = new System.Windows.Forms.Label();
      this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
      this.lblTitle = new System.Windows.Forms.Label();
      this.lblEditionTitle = new System.Windows.Forms.Label();
      this.lblLicTitle = new System.Windows.Forms.Label();
      this.lblLicenseTypeText = new System.Windows.Forms.Label();
      this.lblNetworkPath = new System.Windows.Forms.Label();
      this.licEMEditor = new BriveVik.Common.Controls.License.LicXLicenseViewer();
      this.licDMEditor = new BriveVik.Common.Controls.License.LicXLicenseViewer();
      this.flowLayoutPanel1.SuspendLayout();
      this.SuspendLayout();
      componentResourceManager.ApplyResources((object) this.cmdChangeLicense, "cmdChangeLicense");
      this.cmdChangeLicense.Name = "cmdChangeLicense";
      this.cmdChangeLicense.Click += new EventHandler(this.cmdChangeLicense_Click);
      componentResourceManager.ApplyResources((object) this.lblLicenseEditionText, "lblLicenseEditionText");
      this.lblLicenseEditionText.Name = "lblLicenseEditionText";
      componentResourceManager.ApplyResources((object) this.lblNetworkPathText, "lblNetworkPathText");
      this.lblNetworkPathText.Name = "lblNetworkPathText";
      this.flowLayoutPanel1.Controls.Add((System.Windows.Forms.Control) this.lblTitle);
      this.flowLayoutPanel1.Controls.Add((System.Windows.Forms.Control) this.lblEditionTitle);
      this.flowLayoutPanel1.Controls.Add((System.Windows.Forms.Control) this.lblLicenseEditionText);
      this.flowLayoutPanel1.Controls.Add((System.Windows.Forms.Control) this.lblLicTitle);
      this.flowLayoutPanel1.Controls.Add((System.Windows.Forms.Control) this.lblLicenseTypeText);
      this.flowLayoutPanel1.Controls.Add((System.Windows.Forms.Control) this.lblNetworkPath);
      this.flowLayoutPanel1.Controls.Add((System.Windows.Forms.Control) this.lblNetworkPathText);
      this.flowLayoutPanel1.Controls.Add((System.Windows.Forms.Control) this.licEMEditor);
      this.flowLayoutPanel1.Controls.Add((System.Windows.Forms.Control) this.licDMEditor);
      componentResourceManager.ApplyResources((object) this.flowLayoutPanel1, "flowLayoutPanel1");
      this.flowLayoutPanel1.Name = "flowLayoutPanel1";
      componentResourceManager.ApplyResources((object) this.lblTitle, "lblTitle");
      this.lblTitle.Name = "lblTitle";
      componentResourceManager.ApplyResources((object) this.lblEditionTitle, "lblEditionTitle");
      this.lblEditionTitle.Name = "lblEditionTitle";
      componentResourceManager.ApplyResources((object) this.lblLicTitle, "lblLicTitle");
      this.lblLicTitle.Name = "lblLicTitle";
      componentResourceManager.ApplyResources((object) this.lblLicenseTypeText, "lblLicenseTypeText");
      this.lblLicenseTypeText.Name = "lblLicenseTypeText";
      componentResourceManager.ApplyResources((object) this.lblNetworkPath, "lblNetworkPath");
      this.lblNetworkPath.Name = "lblNetworkPath";
      componentResourceManager.ApplyResources((object) this.licEMEditor, "licEMEditor");
      this.licEMEditor.Name = "licEMEditor";
      componentResourceManager.ApplyResources((object) this.licDMEditor, "licDMEditor");
      this.licDMEditor.Name = "licDMEditor";
      componentResourceManager.ApplyResources((object) this, "$this");
      this.AutoScaleMode = AutoScaleMode.Font;
      this.BackColor = System.Drawing.SystemColors.Window;
      this.CanNext = false;
      this.Controls.Add((System.Windows.Forms.Control) this.flowLayoutPanel1);
      this.Controls.Add((System.Windows.Forms.Control) this.cmdChangeLicense);
      this.ForeColor = System.Drawing.Color.Black;
      this.Name = nameof (PageDisplayLicense);
      this.PageActivating += new EventHandler(this.PageDisplayLicense_PageActivating);
      this.flowLayoutPanel1.ResumeLayout(false);
      this.flowLayoutPanel1.PerformLayout();
      this.ResumeLayout(false);
    }
  }
}
