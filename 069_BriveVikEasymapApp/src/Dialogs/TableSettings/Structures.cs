/*
 * Shows the document's structure data sources as tiles on one page of the data-management dialog,
 * and lets the user edit, delete, rename or open a table window for the selected entries. Each
 * time the page is activated it sets the list's descriptor and rebuilds the list, sorted by that
 * descriptor. The toolbar drop-down and the list's right-click menu use the same menu strip, so
 * every action is reachable from both. The document always comes from the hosting
 * TableSettingsDialog, so the page only works once it has been added to that dialog. Renames are
 * grouped into a single undo step, and a delete rebuilds the list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;


using BriveVik.Common.Controls.UIElements;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Utilities;

using BriveVik.Undo;


using BriveVik.Data.Common;
using BriveVik.Data.Providers;

using BriveVik.Common.Controls.Toolstrips;
using BriveVik.Common.Controls.Toolstrips.XamlImageItems;
using BriveVik.Common.CommandSupport;
using BriveVik.Projection;

using BriveVik.Maps.Layout;
using BriveVik.Maps.Layout.Winforms;


using BriveVik.Maps.Analysis;

using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Document;

using BriveVik.Common.Help;
using BriveVik.Common.Controls.Wizard;
using Resources = BriveVik.Common.Resources;

namespace BriveVik.Easymap.App.Dialogs.TableSettings;

public  class Structures : WizardPage, ITabIcon
{

    /// <summary>
    /// Turns list grouping off after designer setup and takes the page caption from the UI
    /// resources.
    /// </summary>
    public Structures()
            {
    InitializeComponent();
    listView1.ShowGroups = false;
            Caption = BriveVik.Easymap.App.UIDescriptors.UIDescriptors_Resources.CatStrukturdaten;
    }

    /// <summary>
    /// Resolved on every access by casting ParentWizard, so it throws when the page is unhosted or
    /// hosted by another wizard type.
    /// </summary>
    public EMDocument Document => ((TableSettingsDialog)ParentWizard).Document;

    /// <summary>
    /// Runs on PageActivating, wired in InitializeComponent. The descriptor must be assigned before
    /// UpdateList, because UpdateList sorts by it.
    /// </summary>
    void Views_PageActivating(object sender, EventArgs e)
    {


    listView1.Descriptor = Easymap.App.UIDescriptors.TableUIDescriptor.Default;
        this.UpdateList();
    BriveVik.Services.Telemetry.LogAction("TableSettings.Structures", null, null);
    }

        private void UpdateList()
        {
            // Rebinds the whole list instead of patching items, so it also reflects deletions and
            // caption changes; the tile size is then recomputed for the new content.
            listView1.DataSource = Document.DataSources.Structures().SortedDataSources(listView1.Descriptor);
            listView1.UpdateTileSize();
        }

    /// <summary>
    /// Uses async void because it is an event handler; exceptions from the awaited edit therefore
    /// surface on the UI context.
    /// </summary>
    private async void toolEditView_Click(object sender, EventArgs e)
    {

    // With nothing selected, the first entry is selected so the action still has a target; an
    // empty list leaves the handler with nothing to do.
    if (listView1.SelectedItems.Count == 0 && listView1.Items.Count > 0)
                {
                    listView1.Items[0].Selected = true;
                }
                if (listView1.SelectedItems.Count > 0)
                {
                        ListViewItem item = listView1.SelectedItems[0];

               if (item.Tag != null)
                     {

                                // Tag holds the component bound to the tile; a Tag of another type
                                // makes this cast throw.
                                ILTComponent c = (ILTComponent)item.Tag;

                                // Components that supply their own edit command use it; the
                                // command is disposed only after the awaited execution ends.
                                if (c is IEMEditCommand edit)
                                {

                                    using var cmd = edit.CreateEditCommand(this.Document);
                                    await cmd.ExecuteAsync(this, false);
                                }
                                else
                                {

                                    // Any other component gets the generic property editing.
                                    await DocumentHelper.DoEditPropertiesAsync(this.Document, c);
                                }

                        }
                }

    }

    private void toolDeleteView_Click(object sender, EventArgs e)
    {

    // Uses the same fallback as editing: with no selection, the first entry is deleted if the
    // checks allow it.
    if (listView1.SelectedItems.Count == 0 && listView1.Items.Count > 0)
                {
                    listView1.Items[0].Selected = true;
                }
                if (listView1.SelectedItems.Count > 0)
                {
                        ListViewItem item = listView1.SelectedItems[0];

               if (item.Tag != null)
                     {

                                ILTComponent c = (ILTComponent)item.Tag;

                                // The check receives a resource string used to name the element;
                                // on false, nothing is removed and the list is left as it is.
                                if (!DocumentHelper.CanDeleteComponent(Document, c, Document_Resources.DasElement))
                                    return;

                                DocumentHelper.DeleteComponent(Document, c);

            // Runs only after an actual deletion, so the removed tile disappears.
            UpdateList();

                      }
                 }

    }

        private void listView1_SelectedIndexChanged(object sender, EventArgs e)
        {
            var wizard = (TableSettingsDialog)ParentWizard;

            // The toolbar copy of the show-table action is shown only while at least one tile is
            // selected.
            toolShowTableWindow2.Visible = listView1.SelectedItems.Count > 0;

        }

        private void toolShowTableWindow_Click(object sender, EventArgs e)
        {
            // Handles both the menu item and the toolbar button, and processes each selected
            // object. An existing grid window bound to the component is activated; otherwise a
            // structure layer gets a structure table view, a dependent data source gets a plain
            // table view, and any other type is skipped.
            foreach (ILTComponent c in listView1.SelectedObjects)
            {
                var windows = Document.FindBoundComponents(c, null, typeof(Easymap.Controls.GridControl.GridControl));

                if (windows.Length > 0)
                {
                    Document.Form.ActivateComponent(windows[0]);
                }
                else if (c is Maps.Providers.IGeographicStructure layer)
                {
                    Doc.DocumentHelper.CreateStructureTableView(Document, layer);
                }
                else if (c is Easymap.App.DataManager.EMDependentDataSource ds)
                {
                    Doc.DocumentHelper.CreateTableView(Document, c);
                }
            }
        }

        private void toolRename_Click(object sender, EventArgs e)
        {

            // Renaming needs exactly one selected tile whose Tag is a component; otherwise it
            // returns silently.
            if (listView1.SelectedItems.Count != 1)
                return;

            var comp = listView1.SelectedItems[0].Tag as ILTComponent;
            if (comp == null)
                return;

            using var dialog = new SaveItemDialog(Document, comp);

            dialog.Text = toolRename.Text;
            dialog.UpdateSelectedItem = false;

            // The rename is applied to the item the dialog reports, and only when the user
            // confirms with OK.
            if (dialog.ShowDialog(this) == DialogResult.OK)
                Rename(dialog.SelectedItem, dialog.NewCaption);

            // Bild und Description updaten, falls der Renderer von der Capiton abhängt
            listView1.SelectedItems[0].Text = listView1.Descriptor.GetTypeDescription(comp, null, default(Drawing.Size), false).Caption;
        }

        /// <summary>
        /// The undo title is formatted before the caption changes, so it names the old caption.
        /// Setting the caption and re-captioning the data source form one undo step, and the
        /// finally block closes the container even if either call throws.
        /// </summary>
        private void Rename(ILTComponent c, string newCaption)
        {
            Document.UndoManager.BeginContainer(string.Format(Properties.Resources.UndoTextDatasourceChanged, c.Caption));
            try
            {
                c.Caption =  newCaption;
                DocumentHelper.RecaptionDataSource(Document, c, newCaption);
            }
            finally
            {
                Document.UndoManager.EndContainer();
            }
        }

        private void listView1_DoubleClick(object sender, EventArgs e)
        {
            if (listView1.SelectedItems.Count != 1)
                return;

            // A double-click behaves exactly like the edit action, but only for a single selection
            // and only while that action is enabled.
            if (!toolEditView.Enabled)
                return;

            toolEditView.PerformClick();
        }

        #region ITabIcon

        /// <summary>
        /// Above a scale factor of 1.5, returns a bitmap of 16×16 scaled by that factor, filled
        /// with magenta and then made fully transparent. Otherwise, or on any exception, it returns
        /// null. The caller owns the returned bitmap.
        /// </summary>
        public Image GetTabIcon()
        {
            try
            {
                var F = this.GetAutoScaleFactor();

                if (F.Width > 1.5)
                {
                    var size = new System.Drawing.Size(16, 16).Scale(F);

                    var bm = new Bitmap(size.Width, size.Height);
                    using (Graphics g = Graphics.FromImage(bm))
                    {
                        g.Clear(Color.Magenta);
                    }
                    bm.MakeTransparent(Color.Magenta);

                    return bm;
                }
            }
            catch
            {
            }
            return null;
        }

        #endregion

        #region Designer
        /// <summary>
        /// The components container holds the context menu strip, so disposing it releases that
        /// menu.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The same strip is both the toolOrganize drop-down and the list's context menu, and both
        /// show-table items share one click handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Structures));
            this.toolStrip1 = new BriveVik.Common.Controls.Toolstrips.DefaultSizeToolStrip();
            this.toolOrganize = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripDropDownButton();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolShowTableWindow = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolRename = new System.Windows.Forms.ToolStripMenuItem();
            this.toolDeleteView = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolEditView = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripMenuItem();
            this.toolShowTableWindow2 = new System.Windows.Forms.ToolStripButton();
            this.listView1 = new BriveVik.Common.Controls.UIElements.TypeDescriptionListView();
            this.toolStrip1.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolOrganize,
            this.toolShowTableWindow2});
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            // 
            // toolOrganize
            // 
            this.toolOrganize.DropDown = this.contextMenuStrip1;
            this.toolOrganize.XamlImageDefinition = BriveVik.Common.Resources.DatenVerwalten;
            resources.ApplyResources(this.toolOrganize, "toolOrganize");
            this.toolOrganize.Name = "toolOrganize";
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolShowTableWindow,
            this.toolStripSeparator1,
            this.toolRename,
            this.toolDeleteView,
            this.toolStripSeparator2,
            this.toolEditView});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.OwnerItem = this.toolOrganize;
            this.contextMenuStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
            // 
            // toolShowTableWindow
            // 
            this.toolShowTableWindow.Name = "toolShowTableWindow";
            resources.ApplyResources(this.toolShowTableWindow, "toolShowTableWindow");
            this.toolShowTableWindow.Click += new System.EventHandler(this.toolShowTableWindow_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // toolRename
            // 
            this.toolRename.Name = "toolRename";
            resources.ApplyResources(this.toolRename, "toolRename");
            this.toolRename.Click += new System.EventHandler(this.toolRename_Click);
            // 
            // toolDeleteView
            // 
            this.toolDeleteView.XamlImageDefinition = BriveVik.Common.Resources.Delete;
            this.toolDeleteView.Name = "toolDeleteView";
            resources.ApplyResources(this.toolDeleteView, "toolDeleteView");
            this.toolDeleteView.Click += new System.EventHandler(this.toolDeleteView_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // toolEditView
            // 
            this.toolEditView.XamlImageDefinition = BriveVik.Common.Resources.Properties;
            this.toolEditView.Name = "toolEditView";
            resources.ApplyResources(this.toolEditView, "toolEditView");
            this.toolEditView.Click += new System.EventHandler(this.toolEditView_Click);
            // 
            // toolShowTableWindow2
            // 
            this.toolShowTableWindow2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.toolShowTableWindow2, "toolShowTableWindow2");
            this.toolShowTableWindow2.Name = "toolShowTableWindow2";
            this.toolShowTableWindow2.Click += new System.EventHandler(this.toolShowTableWindow_Click);
            // 
            // listView1
            // 
            this.listView1.ContextMenuStrip = this.contextMenuStrip1;
            resources.ApplyResources(this.listView1, "listView1");
            this.listView1.GroupDepth = 1;
            this.listView1.Name = "listView1";
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.SelectedIndexChanged += new System.EventHandler(this.listView1_SelectedIndexChanged);
            this.listView1.DoubleClick += new System.EventHandler(this.listView1_DoubleClick);
            // 
            // Structures
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.listView1);
            this.Controls.Add(this.toolStrip1);
            this.Name = "Structures";
            this.PageActivating += new System.EventHandler(this.Views_PageActivating);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private BriveVik.Common.Controls.Toolstrips.DefaultSizeToolStrip toolStrip1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripDropDownButton toolOrganize;
        private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripMenuItem toolEditView;
        private BriveVik.Common.Controls.UIElements.TypeDescriptionListView listView1;
        private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripMenuItem toolDeleteView;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem toolShowTableWindow;
        /// <summary>
        /// The toolbar counterpart of toolShowTableWindow; its visibility follows the list
        /// selection.
        /// </summary>
        private System.Windows.Forms.ToolStripButton toolShowTableWindow2;
        private System.Windows.Forms.ToolStripMenuItem toolRename;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        #endregion

    }
