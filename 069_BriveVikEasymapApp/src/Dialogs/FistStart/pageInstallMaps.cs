/*
 * A wizard page that offers to install maps and then moves the wizard on. On activation it shows
 * either Finish or Next, depending on whether another page follows. Clicking install runs the
 * install command, subscribes to its ProcessExited event and disables the parent wizard without
 * waiting. When that event fires, the page re-enables the wizard on the UI thread and advances or
 * finishes. PanelVisible lets any ISetPanelVisible holder show or hide the button panel.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Threading;

using BriveVik.Common;
using BriveVik.Common.Controls;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Logging;
using BriveVik.Easymap.App.MainFormCommands.Extras;
using BriveVik.WinApi;
using BriveVik.Common.Winforms;

namespace BriveVik.Easymap.App.Dialogs.FistStart
{
  public partial class pageInstallMaps : WizardPage, ISetPanelVisible
  {
    public pageInstallMaps()
    {
      InitializeComponent();
      // Passing this links the host to the page; Dispose passes null to undo the link.
      WpfIntro.Link(elementHost1, this);
    }


    /// <summary>
    /// Inherit makes the page follow its parent's scaling unless a mode is set explicitly, as
    /// InitializeComponent does with Font.
    /// </summary>
    protected override AutoScaleMode DefaultAutoScaleMode
    {
      get { return AutoScaleMode.Inherit; }
    }


    /// <summary>
    /// panelSelect holds all three command links, so this shows or hides every choice at once.
    /// </summary>
    public bool PanelVisible
    {
      get { return panelSelect.Visible; }
      set { panelSelect.Visible = value; }
    }


    private void pageInstallMaps_PageActivating(object sender, EventArgs e)
    {
      // Exactly one of Finish and Next is visible: with no following page, Finish shows and Next
      // is hidden.
      var lastPage = ParentWizard.NextPage == null;
      cmdFinish.Visible = lastPage;
      cmdNext.Visible = !lastPage;

      // The WPF control may have restored its own font, so we restore this class' font
      //  in all command controls.
      this.cmdFinish.Font = this.Font;
      this.cmdInstallMaps.Font = this.Font;
      this.cmdNext.Font = this.Font;
    }


    /// <summary>
    /// Because this is async void, any failure from ExecuteAsync has to be caught here. The handler
    /// is attached before the command runs. The wizard is disabled only after ExecuteAsync returns
    /// without throwing; on an error it stays enabled and the error is displayed.
    /// </summary>
    private async void cmdInstallMaps_Click(object sender, EventArgs e)
    {
      try
      {
        var cmd = new ExtrasInstallMaps(null);
        cmd.ProcessExited += Cmd_ProcessExited;

        await cmd.ExecuteAsync(this, false);

        // Don't wait for process to exit. Disable the wizard and use the Exited event for that.
        ParentWizard.Enabled = false;
      }
      catch (Exception ex)
      {
        TraceHelper.DisplayError(this.ToIWindow(), ex, true);
      }
    }


    private void Cmd_ProcessExited(object sender, EventArgs e)
    {
      var cmd = (ExtrasInstallMaps)sender;
      // Detaching means one click yields at most one advance, and the command no longer references
      // this page.
      cmd.ProcessExited -= Cmd_ProcessExited;

      // BeginInvoke queues the work onto this control's thread, so the wizard is only touched
      // there whatever thread raised the event.
      this.BeginInvoke((MethodInvoker)delegate() {
        try
        {
          ParentWizard.Enabled = true;
          ParentWizard.BringToFront();
          ParentWizard.Focus();
          try
          {
            // If the native function can't be loaded, the page skips it and keeps the BringToFront
            // and Focus already done.
            Win32.SetForegroundWindow(ParentWizard.Handle);
          }
          catch (DllNotFoundException) { }
          catch (EntryPointNotFoundException) { }

          // Pretend that map installation succeeded.
          // Onwards to next page, or finish the wizard immediately.
          this.CanNext = true;
          if (ParentWizard.NextPage == null) {
            CanFinish = true;
            // On the last page, GoFinish is queued through Deferrer at low priority rather than
            // called inside this callback.
            Deferrer.EnqueueDeferredAction(delegate () { ParentWizard.GoFinish(); }, Deferrer.Priority.Low);
          }
          else {
            ParentWizard.GoNext();
          }
        }
        catch (Exception ex)
        {
          TraceHelper.DisplayError(this.ToIWindow(), ex, true);
        }
      });
    }


    /// <summary>
    /// Uses the same decision as cmdNext_Click, so either visible button ends up finishing or
    /// advancing correctly.
    /// </summary>
    private void cmdFinish_Click(object sender, EventArgs e)
    {
      // In case somebody re-used the wizard, allow Next.
      this.CanNext = true;
      if (ParentWizard.NextPage == null) {
        CanFinish = true;
        ParentWizard.GoFinish();
      }
      else {
        ParentWizard.GoNext();
      }
    }

    private void cmdNext_Click(object sender, EventArgs e)
    {
      // In case somebody re-used the wizard, allow Next.
      this.CanNext = true;
      if (ParentWizard.NextPage == null)
      {
        CanFinish = true;
        ParentWizard.GoFinish();
      }
      else
      {
        ParentWizard.GoNext();
      }
    }

    protected override void Dispose(bool disposing)
    {
      // Unlinks the host before the components are disposed, reversing the constructor's Link
      // call.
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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(pageInstallMaps));
      this.panel1 = new System.Windows.Forms.Panel();
      this.panelSelect = new System.Windows.Forms.Panel();
      this.cmdInstallMaps = new BriveVik.Common.Controls.CommandLink();
      this.cmdFinish = new BriveVik.Common.Controls.CommandLink();
      this.cmdNext = new BriveVik.Common.Controls.CommandLink();
      this.elementHost1 = WpfIntro.CreateHost();
      this.panel1.SuspendLayout();
      this.panelSelect.SuspendLayout();
      this.SuspendLayout();
      // 
      // panel1
      // 
      this.panel1.Controls.Add(this.panelSelect);
      resources.ApplyResources(this.panel1, "panel1");
      this.panel1.Name = "panel1";
      // 
      // panelSelect
      // 
      this.panelSelect.Controls.Add(this.cmdInstallMaps);
      this.panelSelect.Controls.Add(this.cmdFinish);
      this.panelSelect.Controls.Add(this.cmdNext);
      resources.ApplyResources(this.panelSelect, "panelSelect");
      this.panelSelect.Name = "panelSelect";
      // 
      // cmdInstallMaps
      // 
      resources.ApplyResources(this.cmdInstallMaps, "cmdInstallMaps");
      this.cmdInstallMaps.ImageVerticalAlign = BriveVik.Common.Controls.CommandLink.VerticalAlign.Middle;
      this.cmdInstallMaps.Name = "cmdInstallMaps";
      this.cmdInstallMaps.Click += new System.EventHandler(this.cmdInstallMaps_Click);
      // 
      // cmdFinish
      // 
      resources.ApplyResources(this.cmdFinish, "cmdFinish");
      this.cmdFinish.ImageVerticalAlign = BriveVik.Common.Controls.CommandLink.VerticalAlign.Middle;
      this.cmdFinish.Name = "cmdFinish";
      this.cmdFinish.Click += new System.EventHandler(this.cmdFinish_Click);
      // 
      // cmdNext
      // 
      resources.ApplyResources(this.cmdNext, "cmdNext");
      this.cmdNext.ImageVerticalAlign = BriveVik.Common.Controls.CommandLink.VerticalAlign.Middle;
      this.cmdNext.Name = "cmdNext";
      this.cmdNext.Click += new System.EventHandler(this.cmdNext_Click);
      // 
      // elementHost1
      // 
      resources.ApplyResources(this.elementHost1, "elementHost1");
      this.elementHost1.Name = "elementHost1";
      // 
      // pageInstallMaps
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.SystemColors.Window;
      this.CanFinish = false;
      this.CanNext = false;
      this.Controls.Add(this.elementHost1);
      this.Controls.Add(this.panel1);
      this.ForeColor = System.Drawing.SystemColors.WindowText;
      this.Name = "pageInstallMaps";
      this.ShowBack = false;
      this.ShowFinish = false;
      this.ShowNext = false;
      this.PageActivating += new System.EventHandler(this.pageInstallMaps_PageActivating);
      this.panel1.ResumeLayout(false);
      this.panelSelect.ResumeLayout(false);
      this.ResumeLayout(false);

    }
    private System.ComponentModel.IContainer components;

    #endregion

    /// <summary>
    /// Typed as Control because WpfIntro.CreateHost supplies the instance.
    /// </summary>
    private Control elementHost1;
    private Panel panel1;
    private Common.Controls.CommandLink cmdInstallMaps;
    private Common.Controls.CommandLink cmdFinish;
    internal Panel panelSelect;
    private Common.Controls.CommandLink cmdNext;
  }
}
