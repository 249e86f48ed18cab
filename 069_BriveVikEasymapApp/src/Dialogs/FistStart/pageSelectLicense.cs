/*
 * A wizard page where the user picks a trial, a full license or exit, each by running the license
 * manager executable from the startup folder or closing the wizard. The trial path waits for the
 * process, marks the edition as District and non-Pro, and then either closes with OK or goes on.
 * It closes when the update-policy and install-maps pages are both skipped. The license path does
 * not wait: its Exited handler re-enables the wizard on the UI thread and closes it with Retry.
 * Activation restores fonts and queues a warning about the license state.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using BriveVik.Common;
using BriveVik.Common.Controls;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Logging;
using BriveVik.WinApi;
using BriveVik.Common.Winforms;


namespace BriveVik.Easymap.App.Dialogs.FistStart
{
  public partial class pageSelectLicense : WizardPage, ISetPanelVisible
  {
    public pageSelectLicense()
    {
      InitializeComponent();
      WpfIntro.Link(elementHost1, this);
    }


    protected override AutoScaleMode DefaultAutoScaleMode
    {
      get { return AutoScaleMode.Inherit; }
    }


    public bool PanelVisible
    {
      get { return panelSelect.Visible; }
      set { panelSelect.Visible = value; }
    }


    /// <summary>
    /// The whole launch runs under a wait cursor because WaitForExit blocks the UI thread until the
    /// manager closes. Edition, IsPro and CanNext are set after the catch, so they change even if
    /// the launch failed.
    /// </summary>
    private void cmdSelectTrial_Click(object sender, EventArgs e)
    {
      FirstStartDialog wiz;
      using (new WaitCursor())
      {
        try
        {
          // The window handle is passed as lowercase hex; for example, handle 6699 with prefix ABC
          // gives /ApplicationStart /Mode:trial /hwnd:1a2b /LicensePrefix:"ABC".
          string options = "/ApplicationStart /Mode:trial /hwnd:" + Handle.ToString("x");
          if (!String.IsNullOrEmpty(EMApplication.Current.LicensePrefix))
          {
            options += " /LicensePrefix:\"" + EMApplication.Current.LicensePrefix + "\"";
          }

          ProcessStartInfo si = new ProcessStartInfo(Path.Combine(Application.StartupPath, "LicenseManager.exe"), options);
          // With ErrorDialog false, a start failure is not shown in a shell dialog and surfaces as
          // an exception for the catch below.
          si.ErrorDialog = false;
          si.UseShellExecute = true;

          Process p = Process.Start(si);
          p.WaitForExit();
        }
        catch (Exception ex)
        {
          TraceHelper.DisplayError(this.ToIWindow(), ex, true);
        }

        EMApplication.Current.Edition = EMApplication.EMEdition.District;
        EMApplication.Current.IsPro = false;
        CanNext = true;
      }

      // We only show both pages, if there is a least one more optional page next.
      // Otherwise, we close the dialog right away.
      wiz = (FirstStartDialog)ParentWizard;
      // The cast requires the page to be hosted in a FirstStartDialog; any other wizard would
      // throw InvalidCastException here.
      if (wiz.PageSelectUpdatePolicy.Skip && wiz.PageInstallMaps.Skip)
      {
        ParentWizard.DialogResult = DialogResult.OK;
        ParentWizard.Close();
      }
      else
      {
        ParentWizard.GoNext();
      }
    }


    /// <summary>
    /// Unlike the trial path, this path returns as soon as the process starts, so the wait cursor
    /// only covers the launch. The wizard is disabled only if Start succeeded; on an error it stays
    /// enabled.
    /// </summary>
    private void cmdSelectLicense_Click(object sender, EventArgs e)
    {
      using (new WaitCursor())
      {
        try
        {
          string options = "/ApplicationStart /hwnd:" + Handle.ToString("x");
          if (!String.IsNullOrEmpty(EMApplication.Current.LicensePrefix))
          {
            options += " /LicensePrefix:\"" + EMApplication.Current.LicensePrefix + "\"";
          }

          ProcessStartInfo si = new ProcessStartInfo(Path.Combine(Application.StartupPath, "LicenseManager.exe"), options);

          Process p = new Process();
          p.StartInfo = si;
          // Without EnableRaisingEvents the Exited event would never fire, and the wizard would
          // stay disabled.
          p.EnableRaisingEvents = true;
          p.Exited += P_Exited;
          p.Start();

          // Don't wait for process to exit. Disable the wizard and use the Exited event for that.
          ParentWizard.Enabled = false;
        }
        catch (Exception ex)
        {
          TraceHelper.DisplayError(this.ToIWindow(), ex, true);
        }
      }
    }


    /// <summary>
    /// With no SynchronizingObject set, Process raises Exited on a thread-pool thread, so all
    /// wizard work is marshalled through BeginInvoke.
    /// </summary>
    private void P_Exited(object sender, EventArgs e)
    {
      Process p;
      p = (Process)sender;
      p.Exited -= P_Exited;

      this.BeginInvoke((MethodInvoker)delegate() {
        try
        {
          ParentWizard.Enabled = true;
          ParentWizard.BringToFront();
          ParentWizard.Focus();
          try
          {
            Win32.SetForegroundWindow(ParentWizard.Handle);
          }
          catch (DllNotFoundException) { }
          catch (EntryPointNotFoundException) { }

          // The close is queued at low priority instead of being done inside the BeginInvoke
          // delegate.
          Deferrer.EnqueueDeferredAction(delegate() {
            // Initiate recheck of license. Fired in application startcode.
            ParentWizard.DialogResult = DialogResult.Retry;
            ParentWizard.Close();
          }, Deferrer.Priority.Low);
        }
        catch (Exception ex)
        {
          TraceHelper.DisplayError(this.ToIWindow(), ex, true);
        }
      });
    }


    private void pageSelectLicense_PageActivating(object sender, EventArgs e)
    {
      // The WPF control may have restored its own font, so we restore this class' font
      //  in the license and trial command controls.
      this.cmdSelectLicense.Font = this.Font;
      this.cmdSelectTrial.Font = this.Font;

      if ((EMApplication.Current.License != null) && EMApplication.Current.License.LicenseInfo.HasLicXLicense && (EMApplication.Current.EMLicense == null))
      {
        Deferrer.EnqueueDeferredAction(delegate () {
          MessageBox.Show(this, String.Format(Properties.Resources.ErrNoEMLicense, EMApplication.AppVersion.ToString(2)), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }, Deferrer.Priority.Low);
      }
      if ((EMApplication.Current.License != null) && EMApplication.Current.License.LicenseInfo.HasLicXLicense && (EMApplication.Current.EMLicense != null) && (!EMApplication.Current.EMLicense.IsValid))
      {
        if (EMApplication.Current.EMLicense.IsTimedOut)
        {
          Deferrer.EnqueueDeferredAction(delegate () {
            MessageBox.Show(this, String.Format(Properties.Resources.ErrEMLicenseTimedOut, EMApplication.AppVersion.ToString(2), EMApplication.Current.EMLicense.ValidUntil), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
          }, Deferrer.Priority.Low);
        }
        else
        {
          Deferrer.EnqueueDeferredAction(delegate () {
            MessageBox.Show(this, String.Format(Properties.Resources.ErrEMLicenseNotValid, EMApplication.AppVersion.ToString(2)), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
          }, Deferrer.Priority.Low);
        }
      }
    }


    private void cmdSelectExit_Click(object sender, EventArgs e)
    {
      // The designer also sets Cancel on the button itself; this sets the wizard's result
      // explicitly before closing.
      ParentWizard.DialogResult = DialogResult.Cancel;
      ParentWizard.Close();
    }


    protected override void Dispose(bool disposing)
    {
      // Reverses the constructor's Link before components are disposed.
      WpfIntro.Link(elementHost1, null);

      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Vom Windows Form-Designer generierter Code

    /// <summary>
    /// Erforderliche Methode für die Designerunterstützung.
    /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(pageSelectLicense));
      this.panel1 = new System.Windows.Forms.Panel();
      this.panelSelect = new System.Windows.Forms.Panel();
      this.cmdSelectTrial = new BriveVik.Common.Controls.CommandLink();
      this.cmdSelectLicense = new BriveVik.Common.Controls.CommandLink();
      this.cmdSelectExit = new BriveVik.Common.Controls.CommandLink();
      this.elementHost1 = WpfIntro.CreateHost();
      this.panel1.SuspendLayout();
      this.panelSelect.SuspendLayout();
      this.SuspendLayout();
      // 
      // panel1
      // 
      resources.ApplyResources(this.panel1, "panel1");
      this.panel1.Controls.Add(this.panelSelect);
      this.panel1.Name = "panel1";
      // 
      // panelSelect
      // 
      resources.ApplyResources(this.panelSelect, "panelSelect");
      this.panelSelect.Controls.Add(this.cmdSelectTrial);
      this.panelSelect.Controls.Add(this.cmdSelectLicense);
      this.panelSelect.Controls.Add(this.cmdSelectExit);
      this.panelSelect.Name = "panelSelect";
      // 
      // cmdSelectTrial
      // 
      resources.ApplyResources(this.cmdSelectTrial, "cmdSelectTrial");
      this.cmdSelectTrial.ImageVerticalAlign = BriveVik.Common.Controls.CommandLink.VerticalAlign.Middle;
      this.cmdSelectTrial.Name = "cmdSelectTrial";
      this.cmdSelectTrial.Click += new System.EventHandler(this.cmdSelectTrial_Click);
      // 
      // cmdSelectLicense
      // 
      resources.ApplyResources(this.cmdSelectLicense, "cmdSelectLicense");
      this.cmdSelectLicense.ImageVerticalAlign = BriveVik.Common.Controls.CommandLink.VerticalAlign.Middle;
      this.cmdSelectLicense.Name = "cmdSelectLicense";
      this.cmdSelectLicense.Click += new System.EventHandler(this.cmdSelectLicense_Click);
      // 
      // cmdSelectExit
      // 
      resources.ApplyResources(this.cmdSelectExit, "cmdSelectExit");
      this.cmdSelectExit.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.cmdSelectExit.ImageVerticalAlign = BriveVik.Common.Controls.CommandLink.VerticalAlign.Middle;
      this.cmdSelectExit.Name = "cmdSelectExit";
      this.cmdSelectExit.Click += new System.EventHandler(this.cmdSelectExit_Click);
      // 
      // elementHost1
      // 
      resources.ApplyResources(this.elementHost1, "elementHost1");
      this.elementHost1.Name = "elementHost1";
      // 
      // pageSelectLicense
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.SystemColors.Window;
      this.CanFinish = false;
      this.CanNext = false;
      this.Controls.Add(this.elementHost1);
      this.Controls.Add(this.panel1);
      this.ForeColor = System.Drawing.SystemColors.WindowText;
      this.Name = "pageSelectLicense";
      this.ShowBack = false;
      this.ShowFinish = false;
      this.ShowNext = false;
      this.PageActivating += new System.EventHandler(this.pageSelectLicense_PageActivating);
      this.panel1.ResumeLayout(false);
      this.panelSelect.ResumeLayout(false);
      this.ResumeLayout(false);

    }
    private System.ComponentModel.IContainer components;

    #endregion

    private Control elementHost1;
    private Panel panel1;
    private CommandLink cmdSelectTrial;
    private CommandLink cmdSelectLicense;
    /// <summary>
    /// Internal, unlike the other controls, so code in the same assembly can reach the choice panel
    /// directly.
    /// </summary>
    internal Panel panelSelect;
    private CommandLink cmdSelectExit;
  }
}
