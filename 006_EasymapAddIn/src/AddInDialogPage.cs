/*
 * Lists every part of the loader's catalog as a checkable row and lets the user switch user-level
 * exclusions on and off. On activation the list is rebuilt from the filtered catalog. Names from
 * both exclusion lists are then unchecked or added as rows, because excluded parts are filtered
 * out of the catalog and would otherwise not appear. Check changes go straight into
 * AddInLoader.Current.UserExcludedTypes, and the owning dialog decides on close whether those
 * edits are saved or reloaded.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Logging;
using Easymap.AddIn.Properties;
using BriveVik.Common.Registry;
using System.ComponentModel.Composition.Primitives;

namespace Easymap.AddIn
{
    internal class AddInDialogPage : WizardPage
    {
        /// <summary>
        /// Starts false, so unchecking rows while the list is first filled does not reach the
        /// exclusion lists; it is set true at the end of activation.
        /// </summary>
        private bool m_CheckEnabled = false;
        private IContainer components;
        private ColumnHeader columnHeader1;
        internal ListView lstAddIns;

        public AddInDialogPage()
        {
            InitializeComponent();
        }

        private void AddInDialogPage_PageActivating(object sender, EventArgs e)
        {
            ShowApply = false;
            ShowNext = false;
            ShowBack = false;

            // If the list holds exactly one row, its text is kept as the message for an empty
            // list; otherwise a fixed German text saying no add-ins are available is used.
            var sError = "Keine AddIns verfügbar";
            if (lstAddIns.Items.Count == 1)
                sError = lstAddIns.Items[0].Text;

            lstAddIns.Items.Clear();
            try
            {
                foreach (var partDef in AddInLoader.Current.Container.Catalog.Parts)
                {
                    try
                    {
                        string name = partDef.PartName();
                        string caption = partDef.PartCaption();
                        string description = partDef.PartDescription();
                        // The caption wins over the part name and the description follows a colon,
                        // e.g. caption "Map" and description "Tools" give "Map: Tools".
                        string s = name;

                        if (!String.IsNullOrEmpty(caption))
                            s = caption;
                        if (!String.IsNullOrEmpty(description))
                            s = s + ": " + description;

                        ListViewItem item = new ListViewItem(s);
                        item.Checked = true;
                        item.ToolTipText = name;
                        item.Tag = partDef;
                        // The part name is the item key, so the exclusion pass below can find this
                        // row with ContainsKey.
                        item.Name = name;

                        lstAddIns.Items.Add(item);
                    }
                    catch (Exception ex)
                    {
                        // A part whose name or metadata cannot be read is reported and skipped,
                        // and the rest are still listed.
                        TraceHelper.TraceAndReportError(ex);
                    }
                }
            }
            catch (Exception ex)
            {
                TraceHelper.DisplayError(this.ToIWindow(), ex, Resources.ErrLoadingAddins);
            }

            // Each excluded name that has no row gets a new unchecked row without a Tag, so the
            // user can enable it again.
            var list = new List<string>();

            list.AddRange(AddInLoader.Current.CommonExcludedTypes);
            list.AddRange(AddInLoader.Current.UserExcludedTypes);

            foreach (string name in list)
            {
                if (String.IsNullOrEmpty(name))
                    continue;

                if (lstAddIns.Items.ContainsKey(name))
                {
                    ListViewItem item = lstAddIns.Items[name];
                    item.Checked = false;
                }
                else
                {
                    ListViewItem item = new ListViewItem(name);
                    item.Checked = false;
                    item.ToolTipText = name;
                    item.Name = name;

                    lstAddIns.Items.Add(item);
                }
            }

            columnHeader1.AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
            // Widths under 300 are raised to 300 so that short texts still give a usable column.
            if (columnHeader1.Width < 300)
                columnHeader1.Width = 300;

            // With no rows at all, the kept message is shown in a disabled list.
            if (lstAddIns.Items.Count == 0)
            {
                ListViewItem item = new ListViewItem(sError);
                lstAddIns.Items.Add(item);
                lstAddIns.Enabled = false;
            }

            m_CheckEnabled = true;
            columnHeader1.AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
        }

        private void lstAddIns_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // Ignores events raised while the page is still filling the list.
            if (e.Index < 0 || !m_CheckEnabled)
                return;

            ListViewItem item = lstAddIns.Items[e.Index];
            if (e.NewValue == CheckState.Checked)
            {
                // Entries from the machine-wide list cannot be enabled here, and the check is
                // undone by changing NewValue.
                if (AddInLoader.Current.CommonExcludedTypes.Contains(item.Name))
                {
                    TraceHelper.DisplayError(this.ToIWindow(), null, Resources.DiesesAddInWurdeVomAdministratorDeaktiviert);
                    e.NewValue = CheckState.Unchecked;
                    return;
                }
                AddInLoader.Current.UserExcludedTypes.Remove(item.Name);
            }
            else
            {
                // Unchecking a machine-excluded entry adds nothing to the user list, and the
                // Contains test keeps the user entries unique.
                if (AddInLoader.Current.CommonExcludedTypes.Contains(item.Name))
                    return;
                if (!AddInLoader.Current.UserExcludedTypes.Contains(item.Name))
                    AddInLoader.Current.UserExcludedTypes.Add(item.Name);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AddInDialogPage));
            this.lstAddIns = new System.Windows.Forms.ListView();
            this.columnHeader1 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.SuspendLayout();
            // 
            // lstAddIns
            // 
            this.lstAddIns.CheckBoxes = true;
            this.lstAddIns.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            resources.ApplyResources(this.lstAddIns, "lstAddIns");
            this.lstAddIns.FullRowSelect = true;
            this.lstAddIns.HideSelection = false;
            this.lstAddIns.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("lstAddIns.Items")))});
            this.lstAddIns.MultiSelect = false;
            this.lstAddIns.Name = "lstAddIns";
            this.lstAddIns.ShowItemToolTips = true;
            this.lstAddIns.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.lstAddIns.UseCompatibleStateImageBehavior = false;
            this.lstAddIns.View = System.Windows.Forms.View.Details;
            this.lstAddIns.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.lstAddIns_ItemCheck);
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // AddInDialogPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lstAddIns);
            this.Name = "AddInDialogPage";
            this.PageActivating += new System.EventHandler(this.AddInDialogPage_PageActivating);
            this.ResumeLayout(false);
        }
    }
}
