/*
 * Shows a modal dialog that edits a numeric column filter made of two criteria joined by And or
 * Or. Load copies the current Filter into the controls and fills the type lists from
 * ZahlFilterTypeConverter. It then queues LoadComboboxes, which fills both value lists with the
 * column's distinct values. OK builds a new ColumnZahlFilter from the controls and keeps the
 * dialog open on unparsable numbers or when no criterion is left. Filter is replaced only when
 * these checks pass. ColumnHeaderContextMenuStrip, with its CurrentGridColumn, and Filter must be
 * set before the form loads.
 */
namespace BriveVik.Easymap.Controls.GridControl.ColumnHeaderContextMenu
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using BriveVik.Common;
    using BriveVik.Easymap.Controls.GridControl.Filter;

    public class DlgZahlUserFilter : Form
    {
        #region Fields (11)

        private System.ComponentModel.IContainer components;

        private BriveVik.Common.Controls.Boxes.ComboBoxPlus cmbType1;

        private BriveVik.Common.Controls.Boxes.ComboBoxPlus cmbType2;

        private BriveVik.Common.Controls.Boxes.ComboBoxPlus cmbValue1;

        private BriveVik.Common.Controls.Boxes.ComboBoxPlus cmbValue2;

        private Button btnCancel;

        private Button btnOk;

        private Label label1;

        private Label lblColumn;

        private Panel panel1;

        private RadioButton radioOder;

        private RadioButton radioUnd;

        #endregion Fields

        #region Constructors (1)

        public DlgZahlUserFilter()
        {
            InitializeComponent();
        }

        #endregion Constructors

        #region Properties (3)

        public ColumnHeaderContextMenuStrip ColumnHeaderContextMenuStrip { get; set; }

        /// <summary>
        /// Read on Load and replaced by a new instance on a successful OK; the passed-in object
        /// itself is not modified.
        /// </summary>
        public ColumnZahlFilter Filter { get; set; }

        /// <summary>
        /// Distinct values of the column; when null, the value lists keep no entries and only typed
        /// values can be used.
        /// </summary>
        public List<object> DistinctWerte { get; set; }

        #endregion Properties

        #region Methods (2)

        /// <summary>
        /// Handles the <see cref="E:Load" /> event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void DlgUserFilter_Load(object sender, EventArgs e)
        {
            lblColumn.Text = this.ColumnHeaderContextMenuStrip.CurrentGridColumn.Caption;
            ZahlFilterTypeConverter con = new ZahlFilterTypeConverter();
            // The resource items the designer loads are cleared and replaced with converter
            // strings, so btnOk_Click can turn the chosen text back with ConvertFromString.
            this.cmbType1.Items.Clear();
            foreach (ZahlFilterType type in con.GetStandardValues())
            {
                this.cmbType1.Items.Add(con.ConvertToString(type));
            }

            this.cmbType1.Text = con.ConvertToString(Filter.ZahlFilterType1);

            this.cmbType2.Items.Clear();
            foreach (ZahlFilterType type in con.GetStandardValues())
            {
                this.cmbType2.Items.Add(con.ConvertToString(type));
            }
            this.cmbType2.Text = con.ConvertToString(Filter.ZahlFilterType2);

            this.cmbValue1.Items.Clear();
            this.cmbValue2.Items.Clear();
            // Items are KeyValuePairs, so each list shows the formatted key while Value keeps the
            // raw column value.
            this.cmbValue1.DisplayMember = "Key";
            this.cmbValue2.DisplayMember = "Key";

            if (this.Filter.And)
                radioUnd.Checked = true;
            else
                radioOder.Checked = true;

            this.cmbValue1.Text = this.Filter.ZahlFilterType1 == ZahlFilterType.None ? "" : this.Filter.DoubleValue1.ToString();
            this.cmbValue2.Text = this.Filter.ZahlFilterType2 == ZahlFilterType.None ? "" : this.Filter.DoubleValue2.ToString();

            // Filling the value lists is queued through Deferrer instead of being done inside
            // Load.
            Common.Deferrer.EnqueueDeferredAction(() => LoadComboboxes());
        }

        private void LoadComboboxes()
        {
            // The queued call can run after the dialog was closed, so a disposed form or missing
            // inputs end it early.
            if (this.IsDisposed)
                return;
            if (this.ColumnHeaderContextMenuStrip == null || this.ColumnHeaderContextMenuStrip.CurrentGridColumn == null
                || DistinctWerte == null)
                return;

            using (new WaitCursor())
            {
                var typeConverter = this.ColumnHeaderContextMenuStrip.CurrentGridColumn.TypeConverter;
                this.cmbValue1.BeginUpdate();
                this.cmbValue2.BeginUpdate();
                try
                {
                    // A leading blank entry with a null Value lets the user clear a criterion;
                    // btnOk_Click then falls back to the typed text.
                    this.cmbValue1.Items.Add(new KeyValuePair<string, object>("", null));
                    this.cmbValue2.Items.Add(new KeyValuePair<string, object>("", null));

                    // Above 32565 distinct values, each list holds only the blank entry.
                    if (DistinctWerte.Count <= 32565)
                    {
                        foreach (var w in DistinctWerte)
                        {
                            // The column's TypeConverter formats each value when present,
                            // otherwise ToString; values that format to an empty string are left
                            // out.
                            string k = typeConverter == null ? w.ToString() : typeConverter.ConvertToString(w);
                            if (!string.IsNullOrEmpty(k))
                            {
                                this.cmbValue1.Items.Add(new KeyValuePair<string, object>(k, w));
                                this.cmbValue2.Items.Add(new KeyValuePair<string, object>(k, w));
                            }
                        }
                    }
                }
                finally
                {
                    // EndUpdate runs in finally, so both lists leave update mode even if a
                    // conversion throws.
                    this.cmbValue1.EndUpdate();
                    this.cmbValue2.EndUpdate();
                }
            }
        }

        #endregion Methods

        #region Designer generated code

        /// <summary>Clean up any resources being used.</summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Dispose drops the references to the strip, the filter and the value list.
            this.ColumnHeaderContextMenuStrip = null;
            this.Filter = null;
            this.DistinctWerte = null;
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>Required method for Designer support - do not modify the contents of this method with the code editor.</summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DlgZahlUserFilter));
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.lblColumn = new System.Windows.Forms.Label();
            this.cmbType1 = new BriveVik.Common.Controls.Boxes.ComboBoxPlus();
            this.cmbType2 = new BriveVik.Common.Controls.Boxes.ComboBoxPlus();
            this.cmbValue1 = new BriveVik.Common.Controls.Boxes.ComboBoxPlus();
            this.cmbValue2 = new BriveVik.Common.Controls.Boxes.ComboBoxPlus();
            this.panel1 = new System.Windows.Forms.Panel();
            this.radioOder = new System.Windows.Forms.RadioButton();
            this.radioUnd = new System.Windows.Forms.RadioButton();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Name = "btnOk";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // lblColumn
            // 
            resources.ApplyResources(this.lblColumn, "lblColumn");
            this.lblColumn.Name = "lblColumn";
            // 
            // cmbType1
            // 
            this.cmbType1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbType1.FormattingEnabled = true;
            this.cmbType1.Items.AddRange(new object[] {
            resources.GetString("cmbType1.Items"),
            resources.GetString("cmbType1.Items1"),
            resources.GetString("cmbType1.Items2"),
            resources.GetString("cmbType1.Items3"),
            resources.GetString("cmbType1.Items4"),
            resources.GetString("cmbType1.Items5")});
            resources.ApplyResources(this.cmbType1, "cmbType1");
            this.cmbType1.Name = "cmbType1";
            // 
            // cmbType2
            // 
            this.cmbType2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbType2.FormattingEnabled = true;
            resources.ApplyResources(this.cmbType2, "cmbType2");
            this.cmbType2.Name = "cmbType2";
            // 
            // cmbValue1
            // 
            resources.ApplyResources(this.cmbValue1, "cmbValue1");
            this.cmbValue1.FormattingEnabled = true;
            this.cmbValue1.Name = "cmbValue1";
            // 
            // cmbValue2
            // 
            resources.ApplyResources(this.cmbValue2, "cmbValue2");
            this.cmbValue2.FormattingEnabled = true;
            this.cmbValue2.Name = "cmbValue2";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.radioOder);
            this.panel1.Controls.Add(this.radioUnd);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // radioOder
            // 
            resources.ApplyResources(this.radioOder, "radioOder");
            this.radioOder.Name = "radioOder";
            this.radioOder.UseVisualStyleBackColor = true;
            // 
            // radioUnd
            // 
            resources.ApplyResources(this.radioUnd, "radioUnd");
            this.radioUnd.Checked = true;
            this.radioUnd.Name = "radioUnd";
            this.radioUnd.TabStop = true;
            this.radioUnd.UseVisualStyleBackColor = true;
            // 
            // DlgZahlUserFilter
            // 
            this.AcceptButton = this.btnOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.cmbValue2);
            this.Controls.Add(this.cmbValue1);
            this.Controls.Add(this.cmbType2);
            this.Controls.Add(this.cmbType1);
            this.Controls.Add(this.lblColumn);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgZahlUserFilter";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.DlgUserFilter_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private void btnOk_Click(object sender, EventArgs e)
        {
            ColumnZahlFilter f = new ColumnZahlFilter();
            ZahlFilterTypeConverter con = new ZahlFilterTypeConverter();
            // These casts depend on the type lists holding exactly the converter's strings.
            f.ZahlFilterType1 = (ZahlFilterType)con.ConvertFromString(this.cmbType1.Text);
            f.ZahlFilterType2 = (ZahlFilterType)con.ConvertFromString(this.cmbType2.Text);
            f.And = radioUnd.Checked;
            try
            {
                // A value is taken from the selected item's non-null Value, else parsed from the
                // typed text, else the criterion becomes None; for example, choosing the blank
                // entry with an empty box disables that criterion.
                if (this.cmbValue1.SelectedItem != null && ((KeyValuePair<string, object>)this.cmbValue1.SelectedItem).Value != null)
                    f.DoubleValue1 = Convert.ToDouble(((KeyValuePair<string, object>)cmbValue1.SelectedItem).Value);
                else if (!string.IsNullOrEmpty(cmbValue1.Text))
                {
                    double d = Convert.ToDouble(cmbValue1.Text);
                    f.DoubleValue1 = d;
                }
                else
                    f.ZahlFilterType1 = ZahlFilterType.None;
                if (this.cmbValue2.SelectedItem != null && ((KeyValuePair<string, object>)this.cmbValue2.SelectedItem).Value != null)
                    f.DoubleValue2 = Convert.ToDouble(((KeyValuePair<string, object>)cmbValue2.SelectedItem).Value);
                else if (!string.IsNullOrEmpty(cmbValue2.Text))
                {
                    double d = Convert.ToDouble(cmbValue2.Text);
                    f.DoubleValue2 = d;
                }
                else
                    f.ZahlFilterType2 = ZahlFilterType.None;
            }
            catch (Exception)
            {
                // Any conversion failure shows ErrZahl, and DialogResult None cancels the close
                // that btnOk's DialogResult OK would cause.
                MessageBox.Show(this, GridControl_Resources.ErrZahl, Application.ProductName,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.DialogResult = DialogResult.None;
                return;
            }

            // Both criteria being None, whether chosen directly or caused by empty values, keeps
            // the dialog open with ErrKriterium.
            if (f.ZahlFilterType1 == ZahlFilterType.None && f.ZahlFilterType2 == ZahlFilterType.None)
            {
                MessageBox.Show(this, GridControl_Resources.ErrKriterium, Application.ProductName,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.DialogResult = DialogResult.None;
                return;
            }

            // Reached only when every check passed; the dialog then closes with OK through the
            // button's DialogResult.
            Filter = f;
        }

        #endregion
    }
}
