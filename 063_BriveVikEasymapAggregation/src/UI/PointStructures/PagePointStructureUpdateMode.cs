/*
 * Wizard page offering three update modes for an existing point structure as command links: a new
 * table, a merge that keeps old data, and a properties-only update. The two partial modes are
 * enabled only when AllowPartialUpdates is set, which is also what ShouldSkip reports. Clicking a
 * link stores its mode and advances the wizard. On exit the mode goes into Properties, and the
 * placement page is skipped for properties-only updates.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Common.Controls;
using BriveVik.Easymap.Aggregation.Factories.PointStructures;
using System.Linq;

namespace BriveVik.Easymap.Aggregation.UI.PointStructures
{
	internal class PagePointStructureUpdateMode : PagePointStructure
	{
    private EMPointStructureFactory.InitProperties.UpdateModes m_updMode;

    protected BriveVik.Common.Controls.CommandLink btnLoadNewTable;
    protected BriveVik.Common.Controls.CommandLink btnErsetzenPriorAlt;
    protected BriveVik.Common.Controls.CommandLink btnNurNummernFarbe;
    private System.ComponentModel.IContainer components;

    public PagePointStructureUpdateMode() : base()
    {
      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();
      TraceHelper.Assert(this.AutoScaleMode == DefaultAutoScaleMode);
      this.ApplyAutoScaleModeFont(typeof(PagePointStructureUpdateMode));
    }


    #region Modi aktivieren
    /// <summary>
    /// Values other than the three listed modes leave every button unchanged.
    /// </summary>
    internal void EnableMode(EMPointStructureFactory.InitProperties.UpdateModes m, bool bEnabled)
    {
      switch (m)
      {
        case EMPointStructureFactory.InitProperties.UpdateModes.NewTable :
          this.btnLoadNewTable.Enabled = bEnabled;
          break;
        case EMPointStructureFactory.InitProperties.UpdateModes.MergeLeaveOld :
          this.btnErsetzenPriorAlt.Enabled = bEnabled;
          break;
        case EMPointStructureFactory.InitProperties.UpdateModes.PropertiesOnly:
          this.btnNurNummernFarbe.Enabled = bEnabled;
          break;
      }
    }
    #endregion



    protected override void OnEnterPage()
    {
      base.OnEnterPage();
      // Button states are recomputed on each entry, because AllowPartialUpdates may change between
      // visits.
      DetectValidModes();
    }

    private void SetSkipPages()
    {
      // Finds the first placement page among the wizard's pages; without one, nothing is changed.
      PagePointStructurePlatzierung cTargetPlacement = ((PagePointStructurePlatzierung)(ParentWizard.Pages.Cast<BriveVik.Common.Controls.Wizard.WizardPage>().Where(_p => _p is PagePointStructurePlatzierung)).FirstOrDefault());
      if (cTargetPlacement != null)
      {
        // A properties-only update needs no placement, so that page is skipped.
        cTargetPlacement.Skip = (this.Properties.UpdateMode == EMPointStructureFactory.InitProperties.UpdateModes.PropertiesOnly);
        var cStructureProperties = (PagePointStructureBasisdaten)ParentWizard.Pages.Cast<BriveVik.Common.Controls.Wizard.WizardPage>().Where(_p => _p is PagePointStructureBasisdaten).FirstOrDefault();
        // The basic-data page may finish exactly when the placement page is skipped.
        cStructureProperties.CanFinish = cTargetPlacement.Skip;
      }
    }

    protected override void OnExitPage()
    {
      base.OnExitPage();
      // Until a link is clicked, m_updMode holds the enum's default value.
      this.Properties.UpdateMode = m_updMode;
      // Must run after the mode is stored, since the skip decision reads Properties.UpdateMode.
      SetSkipPages();
    }

    #region Klick-Handler
    private void btnLoadNewTable_Click(object sender, EventArgs e)
    {
      m_updMode = EMPointStructureFactory.InitProperties.UpdateModes.NewTable;
      // Stores the choice first because leaving the page copies m_updMode into Properties.
      DoAutoNext();
    }

    private void btnErsetzenPriorAlt_Click(object sender, EventArgs e)
    {
      m_updMode = EMPointStructureFactory.InitProperties.UpdateModes.MergeLeaveOld;
      DoAutoNext();
    }
    private void btnNurNummernFarbe_Click(object sender, EventArgs e)
    {
      m_updMode = EMPointStructureFactory.InitProperties.UpdateModes.PropertiesOnly;
      DoAutoNext();
    }
    #endregion

    #region Properties
    private EMPointStructureFactory.InitProperties.UpdateModes UpdateMode
    {
      get
      {
        return m_updMode;
      }
    }

    public bool AllowPartialUpdates
    {
      get;
      set;
    }

    /// <summary>
    /// Refreshes the button states first, so the result follows AllowPartialUpdates: false for both
    /// partial modes means true.
    /// </summary>
    public bool ShouldSkip
    {
      get
      {
        DetectValidModes();
        return (
          (!this.btnErsetzenPriorAlt.Enabled) &&
          (!this.btnNurNummernFarbe.Enabled));
      }
    }

    #endregion

    #region Hilfsfunktionen
    private void DetectValidModes()
    {
      EnableMode(EMPointStructureFactory.InitProperties.UpdateModes.NewTable, true);
      EnableMode(EMPointStructureFactory.InitProperties.UpdateModes.MergeLeaveOld, this.AllowPartialUpdates);
      EnableMode(EMPointStructureFactory.InitProperties.UpdateModes.PropertiesOnly, this.AllowPartialUpdates);
    }
    #endregion

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Vom Komponenten-Designer generierter Code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PagePointStructureUpdateMode));
      this.btnLoadNewTable = new BriveVik.Common.Controls.CommandLink();
      this.btnErsetzenPriorAlt = new BriveVik.Common.Controls.CommandLink();
      this.btnNurNummernFarbe = new BriveVik.Common.Controls.CommandLink();
      this.SuspendLayout();
      // 
      // btnLoadNewTable
      // 
      resources.ApplyResources(this.btnLoadNewTable, "btnLoadNewTable");
      this.btnLoadNewTable.Name = "btnLoadNewTable";
      this.btnLoadNewTable.Click += new System.EventHandler(this.btnLoadNewTable_Click);
      // 
      // btnErsetzenPriorAlt
      // 
      resources.ApplyResources(this.btnErsetzenPriorAlt, "btnErsetzenPriorAlt");
      this.btnErsetzenPriorAlt.Name = "btnErsetzenPriorAlt";
      this.btnErsetzenPriorAlt.Click += new System.EventHandler(this.btnErsetzenPriorAlt_Click);
      // 
      // btnNurNummernFarbe
      // 
      resources.ApplyResources(this.btnNurNummernFarbe, "btnNurNummernFarbe");
      this.btnNurNummernFarbe.Name = "btnNurNummernFarbe";
      this.btnNurNummernFarbe.Click += new System.EventHandler(this.btnNurNummernFarbe_Click);
      // 
      // PagePointStructureUpdateMode
      // 
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.btnNurNummernFarbe);
      this.Controls.Add(this.btnErsetzenPriorAlt);
      this.Controls.Add(this.btnLoadNewTable);
      this.LtHelpProviderEntry = "PagePointStructureUpdateMode";
      this.Name = "PagePointStructureUpdateMode";
      this.ResumeLayout(false);

		}
    #endregion

	}
}
