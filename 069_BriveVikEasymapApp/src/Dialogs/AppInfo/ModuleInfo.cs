/*
 * Fills a wizard page with a sorted table of modules in the running process, plus one label for
 * the process start time and one for the number of open documents. On Load, names from
 * NativeAssemblies.Reported are resolved to file paths and added as native rows. Then each managed
 * assembly in the current AppDomain that has a disk location is added, the list is sorted and both
 * labels are set. The toolbar copies the table as tab-separated text to the clipboard, opens the
 * application log file, or clears that log. Each page activation records a telemetry action.
 */
using System;
using System.IO;
using System.Windows.Forms;
using BriveVik.Common.Logging;
using BriveVik.Services;
using BriveVik.WinApi;

namespace BriveVik.Easymap.App.Dialogs.AppInfo
{
  public class ModuleInfo : BriveVik.Common.Controls.Wizard.WizardPage
  {
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.ListView listView1;
    private System.Windows.Forms.ColumnHeader columnHeader1;
    private System.Windows.Forms.ColumnHeader columnHeader3;
    private System.Windows.Forms.ColumnHeader columnHeader2;
    private System.Windows.Forms.ColumnHeader columnHeader4;
    private System.Windows.Forms.ColumnHeader columnHeader5;
    private BriveVik.Common.Controls.Toolstrips.DefaultSizeToolStrip toolStrip1;
    private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton toolStripButton1;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
    private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton toolStripButtonViewLog;
    private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton toolStripButtonClearLog;
    private System.Windows.Forms.Label labelProcStartedAt;
    private BriveVik.Common.Controls.Localization.LocalizedText localizedTextProzessGestartet;
    private System.Windows.Forms.Label label_AnzahlInstanzen;
    private BriveVik.Common.Controls.Localization.LocalizedText localizedTextAnzahlInstanzen;
    private BriveVik.Common.Controls.Localization.LocalizedText localizedTextMsgLogdateiKannNichtAngezeigtWerden;

    public ModuleInfo()
    {
      this.InitializeComponent();
      this.CaptionXamlImageDefinition = BriveVik.Common.Resources.SettingsPanel_16x;
    }

    protected override void OnPageActivating()
    {
      base.OnPageActivating();
      Telemetry.LogAction(nameof (ModuleInfo));
    }

    private void ModuleInfo_Load(object sender, EventArgs e)
    {
      // Names for which GetModulePath returns null, or a path with no file on disk, are skipped
      // without a row.
      foreach (string key in NativeAssemblies.Reported)
      {
        string module = key;
        string modulePath = Win32.GetModulePath(module);
        // Native rows leave the fourth column empty and put a fixed marker in the fifth, where
        // managed rows hold the full assembly name.
        if (modulePath != null && File.Exists(modulePath))
          this.listView1.Items.Add(new ListViewItem(new string[5]
          {
            Path.GetFileNameWithoutExtension(modulePath),
            System.Diagnostics.FileVersionInfo.GetVersionInfo(modulePath).FileVersion,
            modulePath,
            null,
            "(nativ)"
          }));
      }
      // Each assembly gets its own try block, so one that throws is traced and the rest are still
      // listed.
      foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
      {
        try
        {
          // The array is built before the filter below, but dynamic assemblies and those with an
          // empty Location, such as ones loaded from a byte array, never get a row.
          string[] items = new string[5]
          {
            assembly.GetName().Name,
            null,
            null,
            null,
            null
          };
          if (!assembly.IsDynamic && !string.IsNullOrEmpty(assembly.Location))
          {
            string fileVersion = (string) null;
            // Reading the version resource can throw; the empty catch leaves fileVersion null so
            // the fallback below applies.
            try
            {
              fileVersion = System.Diagnostics.FileVersionInfo.GetVersionInfo(assembly.Location).FileVersion;
            }
            catch
            {
            }
            if (string.IsNullOrEmpty(fileVersion))
              fileVersion = assembly.GetName().Version.ToString();
            items[1] = fileVersion;
            items[2] = assembly.Location;
            // Shows the flag as the text "True" or "False".
            items[3] = assembly.GlobalAssemblyCache.ToString();
            items[4] = assembly.FullName;
            this.listView1.Items.Add(new ListViewItem(items));
          }
        }
        catch (Exception ex)
        {
          TraceHelper.TraceError(ex, true);
        }
      }
      // Sorting is Ascending in InitializeComponent, so rows are ordered by the first column's
      // text, and native and managed rows mix by name.
      this.listView1.Sort();
      this.SetProcessStartTime();
      this.SetAnzahlInstanzen();
    }

    private void SetProcessStartTime()
    {
      // The application's recorded start time is kept as the fallback if reading the process start
      // time throws.
      DateTime dateTime = EMApplication.Current.StartTime;
      try
      {
        dateTime = System.Diagnostics.Process.GetCurrentProcess().StartTime;
      }
      catch
      {
      }
      this.labelProcStartedAt.Text = string.Format("{0}: {1}", (object) this.localizedTextProzessGestartet.Value, (object) dateTime);
    }

    private void SetAnzahlInstanzen()
    {
      this.label_AnzahlInstanzen.Text = string.Format("{0}: {1}", (object) this.localizedTextAnzahlInstanzen.Value, (object) EMApplication.Current.Documents.Count);
    }

    private void toolStrip1_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
    {
      // ItemClicked fires for every item on the strip; only the copy button is handled here,
      // because the log buttons have their own Click handlers.
      if (e.ClickedItem != this.toolStripButton1)
        return;
      System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
      try
      {
        foreach (ListViewItem listViewItem in this.listView1.Items)
        {
          int subItemIndex = 0;
          foreach (ListViewItem.ListViewSubItem subItem in listViewItem.SubItems)
          {
            stringBuilder.Append(subItem.Text);
            // The post-increment compares before advancing: with 5 subitems, indices 0 to 3 append
            // a tab and index 4 appends the newline ending the row.
            if (subItemIndex++ == listViewItem.SubItems.Count - 1)
              stringBuilder.Append("\n");
            else
              stringBuilder.Append("\t");
          }
        }
        // With an empty list the text is empty, which Clipboard.SetText rejects with an exception;
        // the catch below traces it.
        Clipboard.Clear();
        Clipboard.SetText(stringBuilder.ToString());
      }
      catch (Exception ex)
      {
        TraceHelper.TraceError(ex, true);
      }
    }

    private void toolStripButtonViewLog_Click(object sender, EventArgs e)
    {
      try
      {
        string filename = EMApplication.Current.LogFile.Filename;
        // Starting a file path opens it with its associated program; any failure, such as no file
        // or no association, shows the localized message instead.
        System.Diagnostics.Process.Start(filename);
      }
      catch (Exception)
      {
        MessageBox.Show((IWin32Window) this, this.localizedTextMsgLogdateiKannNichtAngezeigtWerden.Value, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
      }
    }

    private void toolStripButtonClearLog_Click(object sender, EventArgs e)
    {
      EMApplication.Current.LogFile.Clear();
    }

    /// <summary>
    /// components owns the three LocalizedText instances that InitializeComponent creates with it.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
        this.components.Dispose();
      base.Dispose(disposing);
    }

    /// <summary>
    /// Wires Load, ItemClicked and the two log buttons' Click handlers; the copy button has no
    /// Click handler of its own and is reached through ItemClicked.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof (ModuleInfo));
      this.listView1 = new System.Windows.Forms.ListView();
      this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
      this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
      this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
      this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
      this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
      this.toolStrip1 = new BriveVik.Common.Controls.Toolstrips.DefaultSizeToolStrip();
      this.toolStripButton1 = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
      this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
      this.toolStripButtonViewLog = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
      this.toolStripButtonClearLog = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
      this.labelProcStartedAt = new System.Windows.Forms.Label();
      this.localizedTextProzessGestartet = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
      this.label_AnzahlInstanzen = new System.Windows.Forms.Label();
      this.localizedTextAnzahlInstanzen = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
      this.localizedTextMsgLogdateiKannNichtAngezeigtWerden = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
      this.toolStrip1.SuspendLayout();
      this.SuspendLayout();
      this.listView1.BackColor = System.Drawing.SystemColors.Control;
      this.listView1.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[5]
      {
        this.columnHeader1,
        this.columnHeader3,
        this.columnHeader2,
        this.columnHeader4,
        this.columnHeader5
      });
      componentResourceManager.ApplyResources((object) this.listView1, "listView1");
      this.listView1.FullRowSelect = true;
      this.listView1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
      this.listView1.Name = "listView1";
      this.listView1.Sorting = System.Windows.Forms.SortOrder.Ascending;
      this.listView1.UseCompatibleStateImageBehavior = false;
      this.listView1.View = System.Windows.Forms.View.Details;
      componentResourceManager.ApplyResources((object) this.columnHeader1, "columnHeader1");
      componentResourceManager.ApplyResources((object) this.columnHeader3, "columnHeader3");
      componentResourceManager.ApplyResources((object) this.columnHeader2, "columnHeader2");
      componentResourceManager.ApplyResources((object) this.columnHeader4, "columnHeader4");
      componentResourceManager.ApplyResources((object) this.columnHeader5, "columnHeader5");
      componentResourceManager.ApplyResources((object) this.toolStrip1, "toolStrip1");
      this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
      this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[4]
      {
        (System.Windows.Forms.ToolStripItem) this.toolStripButton1,
        (System.Windows.Forms.ToolStripItem) this.toolStripSeparator1,
        (System.Windows.Forms.ToolStripItem) this.toolStripButtonViewLog,
        (System.Windows.Forms.ToolStripItem) this.toolStripButtonClearLog
      });
      this.toolStrip1.Name = "toolStrip1";
      this.toolStrip1.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.toolStrip1_ItemClicked);
      this.toolStripButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.toolStripButton1.XamlImageDefinition = BriveVik.Common.Resources.Copy;
      componentResourceManager.ApplyResources((object) this.toolStripButton1, "toolStripButton1");
      this.toolStripButton1.Name = "toolStripButton1";
      this.toolStripButton1.Padding = new System.Windows.Forms.Padding(1);
      this.toolStripSeparator1.Name = "toolStripSeparator1";
      this.toolStripSeparator1.Padding = new System.Windows.Forms.Padding(1);
      componentResourceManager.ApplyResources((object) this.toolStripSeparator1, "toolStripSeparator1");
      this.toolStripButtonViewLog.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.toolStripButtonViewLog.XamlImageDefinition = BriveVik.Common.Resources.Log;
      componentResourceManager.ApplyResources((object) this.toolStripButtonViewLog, "toolStripButtonViewLog");
      this.toolStripButtonViewLog.Name = "toolStripButtonViewLog";
      this.toolStripButtonViewLog.Padding = new System.Windows.Forms.Padding(1);
      this.toolStripButtonViewLog.Click += new EventHandler(this.toolStripButtonViewLog_Click);
      this.toolStripButtonClearLog.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.toolStripButtonClearLog.XamlImageDefinition = BriveVik.Common.Resources.Log_Leeren;
      componentResourceManager.ApplyResources((object) this.toolStripButtonClearLog, "toolStripButtonClearLog");
      this.toolStripButtonClearLog.Name = "toolStripButtonClearLog";
      this.toolStripButtonClearLog.Padding = new System.Windows.Forms.Padding(1);
      this.toolStripButtonClearLog.Click += new EventHandler(this.toolStripButtonClearLog_Click);
      componentResourceManager.ApplyResources((object) this.labelProcStartedAt, "labelProcStartedAt");
      this.labelProcStartedAt.Name = "labelProcStartedAt";
      componentResourceManager.ApplyResources((object) this.localizedTextProzessGestartet, "localizedTextProzessGestartet");
      componentResourceManager.ApplyResources((object) this.label_AnzahlInstanzen, "label_AnzahlInstanzen");
      this.label_AnzahlInstanzen.Name = "label_AnzahlInstanzen";
      componentResourceManager.ApplyResources((object) this.localizedTextAnzahlInstanzen, "localizedTextAnzahlInstanzen");
      componentResourceManager.ApplyResources((object) this.localizedTextMsgLogdateiKannNichtAngezeigtWerden, "localizedTextMsgLogdateiKannNichtAngezeigtWerden");
      componentResourceManager.ApplyResources((object) this, "$this");
      this.Controls.Add((System.Windows.Forms.Control) this.listView1);
      this.Controls.Add((System.Windows.Forms.Control) this.labelProcStartedAt);
      this.Controls.Add((System.Windows.Forms.Control) this.toolStrip1);
      this.Controls.Add((System.Windows.Forms.Control) this.label_AnzahlInstanzen);
      this.Name = nameof (ModuleInfo);
      this.ShowBack = false;
      this.ShowCancel = false;
      this.ShowNext = false;
      this.Load += new EventHandler(this.ModuleInfo_Load);
      this.toolStrip1.ResumeLayout(false);
      this.toolStrip1.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
