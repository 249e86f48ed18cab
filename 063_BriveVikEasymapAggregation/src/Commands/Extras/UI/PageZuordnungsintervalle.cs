/*
 * Shows tabular data on a wizard page and lets the user switch between three content modes with a
 * toolbar combo box. Each mode change raises ContentRequested, and the event's subscriber supplies
 * the rows. The rows are wrapped in a sortable collection that compares values as case-insensitive
 * text, bound to the read-only grid and sorted by the first column. The n_InSetContentMode counter
 * stops the setter and the combo handler from re-entering each other. The copy button puts the
 * grid on the clipboard as tab-separated text and as HTML.
 */
using BriveVik.Maps.Aggregation.Physical;
using System.Linq;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.Windows.Forms;
using BriveVik.Easymap.Aggregation.Assignment;
using BriveVik.Maps.Aggregation.Elements;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.Aggregation.Data;
using BriveVik.Data.Common;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Easymap.App.Doc;
using BriveVik.Classify;
using System.Data;
using DataColumn = System.Data.DataColumn;
using DataRow = System.Data.DataRow;

using BriveVik.Common.Collections;
using BriveVik.Maps.Aggregation;
using BriveVik.Common.Conversion;
using BriveVik.Easymap.Controls.Toolstrips;
using BriveVik.Common.Controls.ClipboardSupport;
using BriveVik.Common.Controls.Toolstrips.XamlImageItems;
using BriveVik.Common.Controls;
using BriveVik.Maps.Providers.Data;
using BriveVik.Data.Aggregation;


namespace BriveVik.Easymap.Aggregation.Commands.Extras.UI
{
    #region PageWizPreAggregation
    public class PageZuordnungsintervalle : WizardPage
    {
        private class _Cmpr : IComparer{
            public int Compare(object x, object y)
            {
                return ((IComparable)x).CompareTo((y));
            }
        }

        /// <summary>
        /// The order of these values matches the combo box item order, which ContentMode maps as
        /// index 0, 1 and anything else.
        /// </summary>
        public enum ContentModes
        {
            ZuordnungsintervalleEinFeld,
            Zuordnungsintervalle,
            Distriktzusammensetzung
        }

        public ContentModes ContentMode
        {
            get
            {
                // Any index other than 0 or 1 falls to Distriktzusammensetzung, and that includes
                // -1 when nothing is selected.
                switch (toolStripComboBoxAuswahlModus.SelectedIndex)
                {
                    case 0:
                        return ContentModes.ZuordnungsintervalleEinFeld;

                    case 1:
                        return ContentModes.Zuordnungsintervalle;

                    default:
                        return ContentModes.Distriktzusammensetzung;
                }
            }
            set
            {

                // This ignores a set made while a mode change is already running, for example one
                // made from inside a ContentRequested subscriber.
                if (n_InSetContentMode > 0)
                {
                    return;
                }

                ++n_InSetContentMode;

                int nIndex = 2;

                switch (value)
                {
                    case ContentModes.ZuordnungsintervalleEinFeld:
                        nIndex = 0;
                        break;

                    case ContentModes.Zuordnungsintervalle:
                        nIndex = 1;
                        break;
                }

                // The counter is raised here, so the SelectedIndexChanged handler returns early.
                // The reload then runs once, below, after the counter drops back.
                toolStripComboBoxAuswahlModus.SelectedIndex = nIndex;

                --n_InSetContentMode;

                // The data reloads even when the value equals the current mode, because setting
                // the same SelectedIndex raises no change event and this call is the only reload.
                OnContentModeChanged();
            }
        }

        /// <summary>
        /// The page passes this to ContentRequested subscribers. A subscriber reads ContentMode and
        /// fills TabularData, and the page binds that to the grid.
        /// </summary>
        public class ContentRequestedEventArgs : EventArgs
        {
            public ContentRequestedEventArgs(ContentModes contentMode)
            {
                ContentMode = contentMode;
            }

            public ContentModes ContentMode { get; internal set; }

            public IEnumerable<object> TabularData { get; set; }
        }

        public event EventHandler<ContentRequestedEventArgs> ContentRequested;

        /// <summary>
        /// Reentrancy counter shared by the ContentMode setter and the combo handler. It is above
        /// zero while either one is changing the mode.
        /// </summary>
        private int n_InSetContentMode = 0;

        public PageZuordnungsintervalle()
        {
            InitializeComponent();
            dataGridView1.DefaultDataError();
            CaptionXamlImageDefinition = BriveVik.Easymap.Aggregation.Commands.Command_Resources.Zuordnungsintervalle;
        }

        private void toolStripComboBoxAuswahlModus_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (n_InSetContentMode > 0)
            {
                return;
            }

            // The counter stays raised during the reload, so a ContentMode set from within a
            // ContentRequested subscriber is ignored.
            ++n_InSetContentMode;
            OnContentModeChanged();
            --n_InSetContentMode;
        }

        private void OnContentModeChanged()
        {
            SortableGenericCollection<object> lstRrgData =
                new SortableGenericCollection<object>(GetDataContent(ContentMode))
                {
                    Comparison = _Cmp ,
                    
                };

            dataGridView1.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            dataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dataGridView1.RowHeadersVisible = false;
            DataGridViewCellStyle cellStyle = dataGridView1.DefaultCellStyle;
            if (cellStyle != null)
            {
                // Selected rows keep their normal colors, so a full-row selection is not shown as
                // highlighted.
                cellStyle.SelectionBackColor = cellStyle.BackColor;
                cellStyle.SelectionForeColor = cellStyle.ForeColor;
            }
            dataGridView1.DataSource = lstRrgData;

            // The sort is skipped when binding produced no columns. Otherwise the rows are ordered
            // by the first column using _Cmp.
            if (dataGridView1.Columns.Count > 0)
            {
                dataGridView1.Sort(dataGridView1.Columns[0], System.ComponentModel.ListSortDirection.Ascending);
            }
        }

        /// <summary>
        /// Null and DBNull both become null, and string.Compare puts null before any string. Values
        /// are compared as text without case, so "abc" sorts before "ABD", and "10" sorts before
        /// "9".
        /// </summary>
        private static int _Cmp(object obj1, object obj2)
        {
            string str1 = obj1.IsNullOrDBNull()? null : obj1.ToString();
            string str2 = obj2.IsNullOrDBNull() ? null: obj2.ToString();

            return string.Compare(str1, str2, true);
        }

        /// <summary>
        /// Returns null when there are no subscribers. All subscribers share one args object, so
        /// the TabularData set last wins.
        /// </summary>
        private IEnumerable<object> GetDataContent(ContentModes contentMode)
        {
            if (ContentRequested == null)
            {
                return null;
            }

            ContentRequestedEventArgs args = new ContentRequestedEventArgs(contentMode);
            ContentRequested(this, args);

            return args.TabularData;
        }

        /// <summary>
        /// Builds a header line and then one line per grid row in the grid's current order. Cells
        /// are separated by tabs and lines end in CRLF. For headers A and B and a row holding 1 and
        /// null, the result is "A\tB\r\n1\t\r\n".
        /// </summary>
        private string GetStringContent()
        {
            StringBuilder stb = new StringBuilder();
            bool bFirst = true;

            foreach (DataGridViewColumn col in dataGridView1.Columns)
            {
                if (!bFirst)
                {
                    stb.Append("\t");
                }

                stb.Append(col.HeaderText);
                bFirst = false;
            }

            stb.Append("\r\n");

            foreach (DataGridViewRow row in dataGridView1.Rows)
            {
                bFirst = true;

                foreach (DataGridViewColumn col in dataGridView1.Columns)
                {
                    if (!bFirst)
                    {
                        stb.Append("\t");
                    }

                    string strText = (row.Cells[col.Index].Value ?? string.Empty).ToString();
                    stb.Append(strText);
                    bFirst = false;
                }

                stb.Append("\r\n");
            }

            return stb.ToString();
        }

        private string GetHtmlStringContent()
        {
            return HtmlClipboardFormatSupport.GetHtmlClipboardContent(dataGridView1, Command_Resources.CommandZuordnungsintervalleKopierenDesc, null);
        }

        private void btnCopy_Click(object sender, EventArgs e)
        {
            // The same grid is offered in two formats on a single DataObject, so the pasting
            // application can pick either plain text or HTML.
            DataObject dataObject = new DataObject();
            dataObject.SetData(System.Windows.Forms.DataFormats.Text, GetStringContent());

            dataObject.SetData(System.Windows.Forms.DataFormats.Html, GetHtmlStringContent());
            // Passing true for copy leaves the data on the clipboard after the application exits.
            System.Windows.Forms.Clipboard.SetDataObject(dataObject, true);
        }

        private System.ComponentModel.IContainer components = null;
        private BriveVik.Easymap.Controls.Toolstrips.EMToolbar toolStrip1;
        private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton btnCopy;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.ToolStripComboBox toolStripComboBoxAuswahlModus;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The three combo box items are loaded from resources in order. Their order has to match
        /// the index mapping in ContentMode.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageZuordnungsintervalle));
            this.toolStrip1 = new BriveVik.Easymap.Controls.Toolstrips.EMToolbar();
            this.btnCopy = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripComboBoxAuswahlModus = new System.Windows.Forms.ToolStripComboBox();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.toolStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnCopy,
            this.toolStripSeparator1,
            this.toolStripComboBoxAuswahlModus});
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.Name = "toolStrip1";
            // 
            // btnCopy
            // 
            this.btnCopy.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.btnCopy, "btnCopy");
            this.btnCopy.Name = "btnCopy";
            this.btnCopy.Padding = new System.Windows.Forms.Padding(1);
            this.btnCopy.XamlImageDefinition = BriveVik.Common.Resources.Copy;
            this.btnCopy.Click += new System.EventHandler(this.btnCopy_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Padding = new System.Windows.Forms.Padding(1);
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // toolStripComboBoxAuswahlModus
            // 
            this.toolStripComboBoxAuswahlModus.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.toolStripComboBoxAuswahlModus.Items.AddRange(new object[] {
            resources.GetString("toolStripComboBoxAuswahlModus.Items"),
            resources.GetString("toolStripComboBoxAuswahlModus.Items1"),
            resources.GetString("toolStripComboBoxAuswahlModus.Items2")});
            this.toolStripComboBoxAuswahlModus.Name = "toolStripComboBoxAuswahlModus";
            this.toolStripComboBoxAuswahlModus.Padding = new System.Windows.Forms.Padding(1);
            resources.ApplyResources(this.toolStripComboBoxAuswahlModus, "toolStripComboBoxAuswahlModus");
            this.toolStripComboBoxAuswahlModus.SelectedIndexChanged += new System.EventHandler(this.toolStripComboBoxAuswahlModus_SelectedIndexChanged);
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            resources.ApplyResources(this.dataGridView1, "dataGridView1");
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            // 
            // PageZuordnungsintervalle
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.toolStrip1);
            this.Name = "PageZuordnungsintervalle";
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
    #endregion
}
