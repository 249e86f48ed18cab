/*
 * Edits one scripting expression through a text box or, when the type converter offers standard
 * values, a combo box, with ScriptingExpressionTextDataBinder doing the conversion, validation and
 * error display. SetScriptingExpression must be called before the binder-based members work, and
 * it replaces any earlier binder. The drop-down button's menu lets the user insert a compatible
 * data-source column as an expression or open a full expression dialog. Both write their result
 * back through Binder.Update followed by Binder.Validate.
 */
using Keys = System.Windows.Forms.Keys;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.Logging;
using BriveVik.Common.UIElements;
using BriveVik.Data.Common.Scripting;
using BriveVik.Data.Common.UI;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Data.Common.Winforms.Scripting.UI
{
    public class ScriptingExpressionEditorControl : UserControl
    {
        public ScriptingExpressionEditorControl()
        {
            InitializeComponent();
        }
        [Browsable(false)]
        public IScriptingExpression ScriptingExpression { get; private set; }
        [Browsable(false)]
        public IScriptingContext ScriptingContext { get; private set; }
        [Browsable(false)]
        public IDataSource DataSource { get; private set; }
        [Browsable(false)]
        public TypeConverter TypeConverter { get; private set; }
        public ErrorProvider ErrorProvider { get; set; }
        ScriptingExpressionTextDataBinder _Binder;
        [Browsable(false)]
        public ScriptingExpressionTextDataBinder Binder => _Binder;
        public void SetScriptingExpression(IScriptingExpression scriptingExpression, IScriptingContext context, IDataSource dataSource, TypeConverter typeConverter)
        {
            ScriptingExpression = scriptingExpression;
            ScriptingContext = context;
            DataSource = dataSource;
            TypeConverter = typeConverter;

            // The text box is the default target, and the combo box replaces it when standard
            // values exist. Only the chosen control is visible, which matters because the binder
            // treats a hidden control as valid.
            var textControl = (Control)txtExpression;
            if (TypeConverter.GetStandardValuesSupported())
            {
                var values = TypeConverter.GetStandardValues();
                // Each standard value is listed in its converted string form.
                cmbExpression.Items.Clear();
                foreach (var item in values)
                {
                    var text = TypeConverter.ConvertToString(item);
                    cmbExpression.Items.Add(text);
                }
                txtExpression.Visible = false;
                cmbExpression.Visible = true;
                textControl = cmbExpression;
            }
            else
            {
                txtExpression.Visible = true;
                cmbExpression.Visible = false;
            }

            // The old binder is disposed first so that it stops listening to the previous
            // control's Validating event.
            _Binder?.Dispose();
            // This control is passed as the error target, so ErrorProvider icons sit beside the
            // whole editor rather than the inner box.
            _Binder = new ScriptingExpressionTextDataBinder(ScriptingExpression, textControl, TypeConverter, this.ScriptingContext, DataSource, ErrorProvider, this);
            _Binder.Bind();
        }

        public bool Validate()
        {
            // Without a binder there is nothing to validate, and the result is false.
            return _Binder?.Validate() ?? false;
        }
        [Browsable(false)]
        public bool Valid => _Binder?.Valid ?? false;

        /// <summary>
        /// Subscribes directly to the current binder, so SetScriptingExpression must have run
        /// first; a later call creates a new binder without these subscriptions.
        /// </summary>
        public event EventHandler<CancelEventArgs> AfterValidating
        {
            add { _Binder.AfterValidating += value; }
            remove { _Binder.AfterValidating -= value; }
        }

        #region Eventhandler
        private void contextMenuStrip1_Opening(object sender, CancelEventArgs e)
        {
            // No menu is shown before an expression is set, since both items use
            // ScriptingExpression.
            if (ScriptingExpression == null)
            {
                e.Cancel = true;
            }
        }

        bool _columnsPopulated = false;

        private void columns_Opening(object sender, EventArgs e)
        {
            // Columns are added only on the first opening of the submenu; later openings reuse the
            // items already added.
            if (_columnsPopulated)
            {
                return;
            }
            _columnsPopulated = true;
            // The placeholder stays visible until at least one compatible column is added, e.g.
            // when the data source has no columns or none match the expression type.
            this.toolColumnDummy.Visible = true;

            var ui = UITypeDescriptor.Default;
            var iconsize = contextMenuStrip1.ImageScalingSize.FromGDI();
            var colums = DataSource?.Columns?.ColumnsNotHidden();
            if (colums == null)
            {
                return;
            }
            foreach (var column in colums)
            {
                // Only columns whose data type the expression accepts are offered.
                if (!ScriptingExpression.IsCompatibleTo(column.DataType))
                {
                    continue;
                }
                var td = ui.GetTypeDescription(column, null, iconsize);
                var icon = td.GetIcon(new BriveVik.Common.Graphics.IconProviderArgs(iconsize, contextMenuStrip1.BackColor.FromGDI(), Drawing.Winforms.WinformsFactory.Default)).ToGDI();
                var item = new ToolStripMenuItem(column.Caption, icon, this.column_click);
                // The tag is an expression referencing the column, and its leading '=' makes
                // Binder.Update treat it as an expression.
                item.Tag = "=" + column.ToTag();
                this.toolColumns.DropDownItems.Add(item);
                this.toolColumnDummy.Visible = false;
            }
        }

        private void column_click(object sender, EventArgs e)
        {
            var item = (ToolStripMenuItem)sender;
            // Replaces the whole expression with the column reference and shows it in display
            // form.
            this.ScriptingExpression.Expression = Binder.Update((string)item.Tag, true);
            Binder.Validate();
        }

        private void toolEditExpression_Click(object sender, EventArgs e)
        {
            string expression = ScriptingExpression.Expression;

            var dlg = new BriveVik.Common.Controls.Wizard.SimpleDialog();
            dlg.ShowCaptionBar = true;
            dlg.FormBorderStyle = FormBorderStyle.Sizable;
            dlg.ConnectHelp(this);
            var page = new DlgEditExpressionColumn();
            dlg.AddPage(page);
            page.PreviewDataSource = this.DataSource;
            page.AvailableColumns = DataSource?.Columns?.ColumnsNotHidden()?.PropertyDescriptors();
            // The dialog edits the expression without its leading '=', e.g. "=A+1" becomes "A+1";
            // a plain constant is passed unchanged.
            page.Expression = ScriptingExpression.IsExpression() ? expression?.TrimStart('=') : expression;
            page.ScriptingContext = ScriptingContext;
            dlg.ConstantHeader = true;
            dlg.ConstantHeader = true;
            dlg.Title = Properties.Resources.ExpressionColumnTitle;
            dlg.Caption = Properties.Resources.ExpressionColumnTitle;
            dlg.Description = Properties.Resources.ExpressionColumnDescription;

            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                var exp = page.Expression;
                // The dialog's text has no '=', so Update with detection turned on prefixes one
                // unless the text converts as a plain value.
                this.ScriptingExpression.Expression = Binder.Update(exp, true);
                Binder.Validate();
            }
            // The context is detached before the page and dialog are disposed.
            page.ScriptingContext = null;
            dlg.Dispose();
            page.Dispose();
        }
        #endregion

        private void ScriptingExpressionEditorControl_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Return is marked as an input key so the box receives it, and it triggers validation
            // at once.
            if (e.KeyCode == Keys.Return)
            {
                e.IsInputKey = true;
                Binder.Validate();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
            // References are dropped and the binder is disposed, which unhooks its Validating
            // handler.
            this.ScriptingExpression = null;
            this.ScriptingContext = null;
            this.DataSource = null;
            _Binder?.Dispose();
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScriptingExpressionEditorControl));
            this.txtExpression = new System.Windows.Forms.TextBox();
            this.btnEdit = new BriveVik.Common.Controls.Buttons.XamlImageDropDownButton();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolColumns = new System.Windows.Forms.ToolStripMenuItem();
            this.toolColumnDummy = new System.Windows.Forms.ToolStripMenuItem();
            this.toolEditExpression = new System.Windows.Forms.ToolStripMenuItem();
            this.cmbExpression = new System.Windows.Forms.ComboBox();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtExpression
            // 
            this.txtExpression.AcceptsReturn = true;
            resources.ApplyResources(this.txtExpression, "txtExpression");
            this.txtExpression.Name = "txtExpression";
            this.txtExpression.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.ScriptingExpressionEditorControl_PreviewKeyDown);
            // 
            // btnEdit
            // 
            resources.ApplyResources(this.btnEdit, "btnEdit");
            this.btnEdit.Menu = this.contextMenuStrip1;
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.UseVisualStyleBackColor = true;
            this.btnEdit.XamlImageDefinition = BriveVik.Common.Resources.Berechnung;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolColumns,
            this.toolEditExpression});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
            this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
            // 
            // toolColumns
            // 
            this.toolColumns.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolColumnDummy});
            this.toolColumns.Name = "toolColumns";
            resources.ApplyResources(this.toolColumns, "toolColumns");
            this.toolColumns.DropDownOpening += new System.EventHandler(this.columns_Opening);
            // 
            // toolColumnDummy
            // 
            resources.ApplyResources(this.toolColumnDummy, "toolColumnDummy");
            this.toolColumnDummy.Name = "toolColumnDummy";
            // 
            // toolEditExpression
            // 
            this.toolEditExpression.Name = "toolEditExpression";
            resources.ApplyResources(this.toolEditExpression, "toolEditExpression");
            this.toolEditExpression.Click += new System.EventHandler(this.toolEditExpression_Click);
            // 
            // cmbExpression
            // 
            resources.ApplyResources(this.cmbExpression, "cmbExpression");
            this.cmbExpression.FormattingEnabled = true;
            this.cmbExpression.Name = "cmbExpression";
            // 
            // ScriptingExpressionEditorControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cmbExpression);
            this.Controls.Add(this.txtExpression);
            this.Controls.Add(this.btnEdit);
            this.Name = "ScriptingExpressionEditorControl";
            this.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.ScriptingExpressionEditorControl_PreviewKeyDown);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TextBox txtExpression;
        private BriveVik.Common.Controls.Buttons.XamlImageDropDownButton btnEdit;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem toolEditExpression;
        private System.Windows.Forms.ToolStripMenuItem toolColumns;
        private System.Windows.Forms.ToolStripMenuItem toolColumnDummy;
        private System.Windows.Forms.ComboBox cmbExpression;
    }
}
