/*
 * A TableSettings wizard page that lists the document's views, sorted by the list's descriptor.
 * From it the user can create, edit, rename, delete, copy and paste views, or open them in a table
 * window. UpdateList rebuilds the list when the page activates and after create, delete and paste.
 * The Document comes from the parent TableSettingsDialog, so the page works only when that dialog
 * hosts it. Several menu and toolbar items share handlers: toolEdit2 and toolEditView both edit,
 * and toolNewView and toolCreateView both create.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Graphics;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls.GridControl;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Easymap.App.Document;
using BriveVik.Common.CommandSupport;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.Physical.PointStructures;
using BriveVik.Data.Common.Views;
using BriveVik.Services;
using BriveVik.Common;
using BriveVik.Common.AppHelper;
using BriveVik.Common.Controls;
using BriveVik.Common.Controls.Boxes;
using BriveVik.Common.Controls.Toolstrips;
using BriveVik.Common.Controls.UIElements;
using BriveVik.Easymap.App.Properties;
using BriveVik.Easymap.Controls;
using BriveVik.Easymap.Controls.GridControl.Filter;
using BriveVik.Maps.Aggregation;
using BriveVik.Maps.Providers.Winforms;
using BriveVik.Theming.Winforms;
using BriveVik.WindowlessComponents;

namespace BriveVik.Easymap.App.Dialogs.TableSettings
{
	/// <summary>
	/// Summary description for Views.
	/// </summary>
    public partial class Views : WizardPage, ITabIcon
    {
        #region Construction/Destruction
        public Views()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Set after InitializeComponent, so it overrides any grouping that the designer
            // resources apply.
            this.listView1.ShowGroups = false;
        }
        #endregion

        #region Implementation

        /// <summary>
        /// Casts ParentWizard on every access. This throws if the page is hosted by a different
        /// wizard or by none.
        /// </summary>
        public Doc.EMDocument Document
        {
            get
            {
                return ((TableSettingsDialog)ParentWizard).Document;
            }
        }

        private void Views_PageActivating(object sender, EventArgs e)
        {
            // The descriptor must be set before UpdateList, because the data source is sorted by
            // it.
            this.listView1.Descriptor = UIDescriptors.TableUIDescriptor.Default;

            UpdateList();

            BriveVik.Services.Telemetry.LogAction("TableSettings.Views");

        }

        private void UpdateList()
        {
            this.listView1.DataSource = this.Document.DataSources.Views().SortedDataSources(this.listView1.Descriptor);

            this.listView1.UpdateTileSize();
        }



        private async void toolEditView_Click(object sender, EventArgs e)
        {
            // With nothing selected, the first item is selected so the command acts on it. An
            // empty list returns at the next check.
            if (this.listView1.SelectedItems.Count == 0 && this.listView1.Items.Count > 0)
                this.listView1.Items[0].Selected = true;

            if (this.listView1.SelectedItems.Count <= 0)
                return;

            ListViewItem item = this.listView1.SelectedItems[0];
            if (item.Tag == null)
                return;

            IEMEditCommand edit = (IEMEditCommand)item.Tag;

            // The item's object builds its own edit command for this document, and the using block
            // disposes the command after the awaited run finishes.
            using (XamlCommand cmd = edit.CreateEditCommand(this.Document))
            {
                await cmd.ExecuteAsync(this, false);
            }
        }

        private async void toolCreateView_Click(object sender, EventArgs e)
        {
            // The list is refreshed only once the creation has completed.
            await DocumentHelper.CreateEMViewAsync(this.Document, this);

            this.UpdateList();
        }

        private void toolDeleteView_Click(object sender, EventArgs e)
        {
            if (this.listView1.SelectedItems.Count == 0 && this.listView1.Items.Count > 0)
                this.listView1.Items[0].Selected = true;

            if (this.listView1.SelectedItems.Count <= 0)
                return;

            ListViewItem item = this.listView1.SelectedItems[0];
            if (item.Tag == null)
                return;

            EMView view = (EMView)item.Tag;
            // Deletion stops here if the helper refuses it.
            if (!DocumentHelper.CanDeleteComponent(this.Document, view, Document_Resources.DasElement))
                return;

            // The wait indicator stays up for the deletion and is removed by the using block, even
            // if the deletion throws.
            using (new PleaseWait(this))
            {
                DocumentHelper.DeleteComponent(this.Document, view);
            }

            BriveVik.Services.Telemetry.LogAction("Delete: View");

            this.UpdateList();
        }

        private void listView1_SelectedIndexChanged(object sender, EventArgs e)
        {
            TableSettingsDialog dialog = (TableSettingsDialog)this.ParentWizard;
            
            // The edit and show-table buttons appear only when exactly one EMView is selected.
            toolEdit2.Visible = (this.listView1.SelectedItems.Count == 1 && this.listView1.SelectedItems[0].Tag is EMView);
            toolShowTableWindow2.Visible = this.toolEdit2.Visible;

            this.mnuCopy.Enabled = this.listView1.SelectedItems.Count > 0;
            // Paste is enabled only when the clipboard holds data the helper accepts as a view.
            // This is rechecked on selection changes, not when the clipboard changes.
            this.mnuPaste.Enabled = Clipboard.GetDataObject() is IDataObject data && TableSettingsHelper.CanPasteEMView(dialog.Document, data);
        }


        private void toolShowTableWindow_Click(object sender, EventArgs e)
        {
            foreach (EMView view in this.listView1.SelectedObjects)
            {
                //Test ob die View schon angezeigt wird
                ILTComponent[] ac = this.Document.FindBoundComponents(view, typeof(GridControlDataBinder), typeof(GridControl));

                // An existing grid already bound to the view is activated rather than opening a
                // second table window for it.
                if (ac.Length > 0)
                    this.Document.Form.ActivateComponent(ac[0]);
                else
                    DocumentHelper.CreateTableView(this.Document, view);
            }
        }


        private void listView1_AfterLabelEdit(object sender, LabelEditEventArgs e)
        {
            TableSettingsDialog dialog = (TableSettingsDialog)this.ParentWizard;
            // e.Item is the index of the edited item, not the item itself.
            EMView view = this.listView1.Items[e.Item].Tag as EMView; 
            if (view == null || dialog == null)
            {
                e.CancelEdit = true;
                return;
            }

            // A null or empty label, as when an edit is abandoned, leaves the name unchanged.
            if (string.IsNullOrEmpty(e.Label))
            {
                e.CancelEdit = true;
                return;
            }

            string sNewName = e.Label;

            // The edit is always cancelled, so the ListView never applies the typed text itself.
            // The item instead shows whatever caption the view has after the rename call.
            e.CancelEdit = true;

            TableSettingsHelper.RenameEMView(dialog.Document, view, sNewName);

            this.listView1.Items[e.Item].Text = view.Caption;
        }

        private void toolRename_Click(object sender, EventArgs e)
        {
            if (this.listView1.SelectedItems.Count == 1)
            {
                this.listView1.SelectedItems[0].BeginEdit();
            }
        }

        private void listView1_DoubleClick(object sender, EventArgs e)
        {
            if (this.listView1.SelectedItems.Count != 1)
                return;

            // Double-click reuses the edit button, so it edits only when that button is enabled
            // and visible.
            if (!this.toolEdit2.Enabled || !this.toolEdit2.Visible)
                return;

            this.toolEdit2.PerformClick();
        }

        private void mnuCopy_Click(object sender, EventArgs e)
        {
            TableSettingsDialog dialog = (TableSettingsDialog)this.ParentWizard;
            if (this.listView1.SelectedItems.Count <= 0)
                return;

            TableSettingsHelper.CopyEMView(dialog.Document, this.listView1.SelectedObjects.Cast<EMView>());
        }

        private void mnuPaste_Click(object sender, EventArgs e)
        {
            TableSettingsDialog dialog = (TableSettingsDialog)this.ParentWizard;
            TableSettingsHelper.PasteEMView(dialog.Document, Clipboard.GetDataObject());

            this.UpdateList();
        }

        public Image GetTabIcon()
        {
            try
            {
                // Above a scale factor of 1.5, a transparent bitmap of 16 by 16 scaled by that
                // factor is returned. At 2.0, for example, it is 32 by 32. Otherwise, or on any
                // exception, the method returns null.
                SizeF scale = this.GetAutoScaleFactor();
                if (scale.Width > 1.5)
                {
                    Size sz = new Size(16, 16).Scale(scale);

                    Bitmap bmp = new Bitmap(sz.Width, sz.Height);
                    using (Graphics g = Graphics.FromImage(bmp))
                    {
                        // Clearing to magenta and then making magenta transparent leaves every
                        // pixel transparent.
                        g.Clear(Color.Magenta);
                    }
                    bmp.MakeTransparent(Color.Magenta);

                    return bmp;
                }
            }
            catch
            {
            }

            return null;
        }
        #endregion

    }

}
