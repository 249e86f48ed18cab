/*
 * Hosts the data-management pages as a flip-page wizard: external data, views, structures,
 * geographic data and analysis results, added in that order. Setting Document pushes it into the
 * geographic and analysis pages only; the other pages read it back through their parent wizard, so
 * Document must be set before those pages use it. The cancel button is relabelled as a close
 * button.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;

using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.Documents;


using BriveVik.Common;

using BriveVik.WindowlessComponents;

using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Document;

using BriveVik.Maps.Layout.Winforms;

using BriveVik.Data.Common;


using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Help;



using Resources = BriveVik.Common.Resources;

namespace BriveVik.Easymap.App.Dialogs.TableSettings;

[LTHelp("Dialog_Daten_Verwalten")]
public class TableSettingsDialog : WizardDialog
{
 
    ExterneDaten m_PageTables;
    GeografischeDaten m_PageGeo;
    AnalyseErgebnisse m_PageAnalyse;
    Structures m_PageStrukturdaten;
    Views m_PageViews;

    bool m_EnableExtensions;


    public TableSettingsDialog()
    {
    InitializeComponent();
    // The extensions flag is read once, at construction, from the application's global settings.
    m_EnableExtensions = EMApplication.Current.GlobalSettings.EnableExtensions;
    AbbrechenButton.Text = Dialogs_Resources.Schliessen;

    WizardMode = WizardModes.FlipPage;

    m_PageTables = new ExterneDaten();
    Pages.Add(m_PageTables);

    m_PageViews = new Views();
    Pages.Add(m_PageViews);

    m_PageStrukturdaten = new Structures();
    Pages.Add(m_PageStrukturdaten);

    m_PageGeo = new GeografischeDaten();
    Pages.Add(m_PageGeo);

    m_PageAnalyse = new AnalyseErgebnisse();
    Pages.Add(m_PageAnalyse);

        CaptionXamlImageDefinition = Resources.DatenVerwalten;
    }

   

    EMDocument m_Document;

    public BriveVik.Easymap.App.Doc.EMDocument Document
    {
        get { return m_Document; }
        // Only the geographic and analysis pages receive the document here, each time it is set.
        set
        {
            m_Document = value;
            m_PageGeo.Document = m_Document;
            m_PageAnalyse.Document = m_Document;
        }
    }

    #region Designer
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

    this.components = new System.ComponentModel.Container();
    System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TableSettingsDialog));
    this.lstTables = new SelectTypedILTComponentControl();
    this.tabPage1 = new System.Windows.Forms.TabPage();
    this.tabPage2 = new System.Windows.Forms.TabPage();
    this.tabPage3 = new System.Windows.Forms.TabPage();
    this.tabPage4 = new System.Windows.Forms.TabPage();
    this.tabPage5 = new System.Windows.Forms.TabPage();
    this.SuspendLayout();
    // 
    // lstTables
    // 
    resources.ApplyResources(this.lstTables, "lstTables");
    this.lstTables.FullRowSelect = true;
    this.lstTables.HideSelection = false;
    this.lstTables.MultiSelect = true;
    this.lstTables.Name = "lstTables";
    this.lstTables.ObjectNavigator = null;
    this.lstTables.SelectObjectHandler = null;
    this.lstTables.TileSize = new System.Drawing.Size(290, 32);
    this.lstTables.Types = null;
    this.lstTables.UseCompatibleStateImageBehavior = false;
    this.lstTables.View = System.Windows.Forms.View.Tile;
    // 
    // tabPage1
    // 
    resources.ApplyResources(this.tabPage1, "tabPage1");
    this.tabPage1.Name = "tabPage1";
    // 
    // tabPage2
    // 
    resources.ApplyResources(this.tabPage2, "tabPage2");
    this.tabPage2.Name = "tabPage2";
    // 
    // tabPage3
    // 
    resources.ApplyResources(this.tabPage3, "tabPage3");
    this.tabPage3.Name = "tabPage3";
    // 
    // tabPage4
    // 
    resources.ApplyResources(this.tabPage4, "tabPage4");
    this.tabPage4.Name = "tabPage4";
    // 
    // tabPage5
    // 
    resources.ApplyResources(this.tabPage5, "tabPage5");
    this.tabPage5.Name = "tabPage5";
    // 
    // TableSettingsDialog
    // 
    resources.ApplyResources(this, "$this");
    this.Name = "TableSettingsDialog";
    this.WizardMode = BriveVik.Common.Controls.Wizard.WizardModes.FlipPage;
    this.ResumeLayout(false);

    }

    private SelectTypedILTComponentControl lstTables;
    private TabPage tabPage1;
    private TabPage tabPage2;
    private TabPage tabPage3;
    private TabPage tabPage4;
    private TabPage tabPage5;
    #endregion
}
