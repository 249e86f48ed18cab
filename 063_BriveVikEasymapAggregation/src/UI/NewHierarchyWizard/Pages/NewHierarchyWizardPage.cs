/*
 * Common base of all new-hierarchy wizard pages: it turns the wizard's activation and apply
 * callbacks into the simpler OnEnterPage, OnCheckCanExitPage and OnExitPage hooks, and exposes the
 * parent wizard, its document and creation info. On the preferred-next action it leaves this page
 * as Finish and then pushes every following page through Next, so the wizard can complete in one
 * step.
 */
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Controls.Wizard.Special;

using BriveVik.Easymap.App.Doc;

using BriveVik.Common.Logging;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Windows.Forms;

using BriveVik.Maps.Aggregation.Physical;

namespace BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.Pages
{
  /// <summary>
  /// Wizard-Seite, von denne alle anderen referenzieren. Nucht direkt referenzieren, hierzu dient <seealso cref="NewHierarchyStrutureWizardPage"/>.
  /// </summary>
  public class NewHierarchyWizardPage : WizardPageWithHelp
  {
    protected enum ExitPageModes
    {
      Next,
      Finish,
      Back
    }

    public NewHierarchyWizardPage()
    {
      InitializeComponent();

      TraceHelper.Assert(this.AutoScaleMode == this.DefaultAutoScaleMode);
      ApplyAutoScaleModeFont(typeof(NewHierarchyWizardPage));
    }

    /// <summary>
    /// Inherit makes pages take scaling from their wizard container; the constructors assert that
    /// this default is in effect.
    /// </summary>
    protected override System.Windows.Forms.AutoScaleMode DefaultAutoScaleMode => AutoScaleMode.Inherit;

    protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
    {
      base.ScaleControl(factor, specified);
    }

    protected override void OnParentChanged(EventArgs e)
    {
      base.OnParentChanged(e);
      // Copies the wizard's caption image once the page is placed into a wizard.
      if (ParentWizard != null)
        this.CaptionImage = ParentWizard.CaptionImage;
    }

    internal StructureCommonCreationInfo CreationInfo => ParentWizard?.CreationInfo;

    internal NewHierarchyWizard ParentWizard
    {
      get => (NewHierarchyWizard) base.ParentWizard;
    }

    protected EMDocument Document => ParentWizard.Document;

    /// <summary>
    /// Moves on as if the user pressed Next, or Finish when this is the last page; the matching
    /// event is raised before the wizard navigates.
    /// </summary>
    protected void DoAutoNext()
    {
      if (ParentWizard.NextPage != null)
      {
        FireNextPressed();
        ParentWizard.GoNext();
      }
      else
      {
        FireFinishPressed();
        ParentWizard.GoFinish();
      }
    }

    /// <summary>
    /// Ereignis-Handler, der aufgerufen wird, wenn diese Seite im Wizard angezeigt wird.
    /// </summary>
    protected virtual void OnEnterPage()
    {
    }

    protected virtual void OnExitPage(ExitPageModes m)
    {
    }

    /// <summary>
    /// Prüft konkret erst, wenn man auf die Seite NACH dieser Seite wandert
    /// </summary>
    protected virtual bool OnCheckCanExitPage(bool allowUI)
    {
      return true;
    }

    protected override void OnPageActivating()
    {
      base.OnPageActivating();
      this.OnEnterPage();
    }

    protected override bool OnPageApply(WizardPage.ApplyReasons r)
    {
      if (!base.OnPageApply(r))
        return false;

      // Help is not expected to reach this point; the assert flags it, and the apply still
      // succeeds.
      if (r == WizardPage.ApplyReasons.Help)
      {
        TraceHelper.Assert(false);
        return true;
      }
      else if (r == WizardPage.ApplyReasons.Cancel)
      {
        // Cancel never blocks: the check runs without UI, and only a page that would pass it gets
        // its Back exit hook.
        if (this.OnCheckCanExitPage(false))
          this.OnExitPage(ExitPageModes.Back);

        return true;
      }

      // For Next and preferred next the check may show messages, and false keeps the wizard on
      // this page.
      if (!this.OnCheckCanExitPage(true))
        return false;

      // PreferredNext is reported to the page as Finish, every other remaining reason as Next.
      OnExitPage(r == WizardPage.ApplyReasons.PreferredNext ? ExitPageModes.Finish : ExitPageModes.Next);

      if (r == WizardPage.ApplyReasons.PreferredNext)
      {
        // Steps through every remaining page by calling Next on each one until none is left; this
        // page was checked and left above.
        while (true)
        {
          if (ParentWizard.NextPage == null)
            break;

          ParentWizard.ActivePage = ParentWizard.NextPage;
          ParentWizard.ActivePage.Next();
        }
      }

      return true;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private System.ComponentModel.IContainer components = null;

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NewHierarchyWizardPage));
      this.SuspendLayout();
      // 
      // $this
      // 
      resources.ApplyResources(this, "$this");
      this.Name = "NewHierarchyWizardPage";
      this.ResumeLayout(false);

    }
  }
}
