using Resources = BriveVik.Data.Common.Winforms.Properties.Resources;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls;
using BriveVik.Common.Controls.Textfields;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Graphics;
using BriveVik.Common.Help;
using BriveVik.Common.Logging;
using BriveVik.Common.UIElements;
using BriveVik.Data.Common.Scripting;
using BriveVik.Data.Common.Scripting.UI;
using BriveVik.Data.Common.Winforms.Properties;
using BriveVik.Data.Common.Views.Editors;
using BriveVik.Drawing.Winforms;
using BriveVik.Services;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace BriveVik.Data.Common.UI
{
	/// <summary>
	/// Wizards page that enables the user to edit the expression for a calculated data column.
	/// </summary>
	[LTHelp("Ausdruckspalte")]
	public partial class DlgEditExpressionColumn : WizardPage
	{
		private readonly List<IExpressionFunction> _InsertFunctions = new List<IExpressionFunction>();

		/// <summary>
		/// Creates a new instance.
		/// </summary>
		public DlgEditExpressionColumn()
		{
			InitializeComponent();
			// Set after InitializeComponent; callers may turn it off before setting Expression.
			UseReplaceColumnNames = true;
			Description = Resources.RTFHinweisDlgEditExpressionColumn;
		}

		#region protected override void Dispose( bool disposing )

		/// <summary>
		/// <see cref="Control.Dispose"/>
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			// Asserts that the owner cleared the scripting context before disposal. The context is
			// still reset here so the control never keeps a reference to it after the page is
			// gone.
			TraceHelper.Assert(ScriptingContext == null, "Der Scripting-Context sollte zur Vermeidung von Memory-Leaks vorher programmatisch zurückgesetzt werden!");
			this.ScriptingContext = null;

			if(disposing && components != null) {
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		#endregion

		#region scaling

		/// <summary>
		/// <see cref="Control.ScaleControl"/>
		/// </summary>
		/// <param name="factor"></param>
		/// <param name="specified"></param>
		protected override void ScaleControl(System.Drawing.SizeF factor, System.Windows.Forms.BoundsSpecified specified) {
			base.ScaleControl(factor, specified);

			// additions
			if(this.lstColumns != null) {
				// The list is owner-drawn with a fixed item height, so the height is scaled here
				// along with the control. The column icon size follows this height. For example, a
				// height of 16 at a factor of 1.5 becomes 24, and the cast truncates 16 × 1.3 =
				// 20.8 to 20.
				this.lstColumns.ItemHeight = (int)(this.lstColumns.ItemHeight * factor.Height);
			}
		}

		#endregion

		#region private string ReplaceColumnNames( string s, bool bDirectionToUser )

		/// <summary>
		/// Replaces the column names in a given text (from columnname to caption or
		/// vice versa).
		/// </summary>
		/// <param name="s"></param>
		/// <param name="bDirectionToUser"></param>
		private string ReplaceColumnNames(string s, bool bDirectionToUser)
		{
			if (!UseReplaceColumnNames)
				return s;
			// With no columns there is nothing to map, so the text passes through unchanged in
			// both directions.
			if (AvailableColumns == null || AvailableColumns.Count<PropertyDescriptor>() <= 0) {
				return s;
			}
			// True converts internal column names to captions for display; false converts captions
			// back to names for storage.
			if (bDirectionToUser) {
				return ScriptingTagParser.ToDisplayExpression(s, this.AvailableColumns);
			} else {
				return ScriptingTagParser.FromDisplayExpression(s, this.AvailableColumns);
			}
		}

		#endregion

		/// <summary>
		/// A collection that will be enriched with <see cref="IExpressionFunction" /> objects
		/// for the function insert dropdown.
		/// </summary>
		public List<IExpressionFunction> InsertFunctions
		{
			get {
				return _InsertFunctions;
			}
		}

		/// <summary>
		/// The column to edit. If this is null, a new column is created
		/// </summary>
		public Column Column { get; set; }

		/// <summary>
		/// The caption of the column to edit. If there's no <see cref="Column"/> a new column will
		/// be created with this caption. Otherwise this property is empty.
		/// </summary>
		public string ColumnCaption { get; set; }

		/// <summary>
		/// Return or set whether the caption toolbar is visible.
		/// </summary>
		public bool CaptionToolStripVisible
		{
			get { return toolStrip3.Visible; }
			set { toolStrip3.Visible = value; }
		}

		/// <summary>
		/// Return or set whether the aggregation functions are visible.
		/// </summary>
		public bool AggregationFunctionsVisible
		{
			get { return toolAgg2DropDown.Visible; }
			set { toolAgg2DropDown.Visible = value; }
		}

		/// <summary>
		/// Whether column names are replaced by the column captions for display in this dialog.
		/// </summary>
		public bool UseReplaceColumnNames { get; set; }

		/// <summary>
		/// The expression that should be edited by the user. 
		/// The captions shown to the user are converted to and from the column names.
		/// </summary>
		public string Expression
		{
			// The box holds captions; readers of this property always get internal names when
			// replacement is enabled.
			get { return ReplaceColumnNames(textBox1.Text, false); }
			// Stored names are shown to the user as captions, and the getter reverses this on the
			// next read.
			set { textBox1.Text = ReplaceColumnNames(value, true); }
		}

		/// <summary>
		/// The datasource for the preview.
		/// </summary>
		public IDataSource PreviewDataSource { get; set; }

		/// <summary>
		/// The available columns for the edit-expressions.
		/// </summary>
		public IEnumerable<PropertyDescriptor> AvailableColumns { get; set; }

		/// <summary>
		/// The scripting context for the scripting expression control.
		/// </summary>
		public IScriptingContext ScriptingContext
		{
			get { return insertScriptingExpressionControl1.Context; }
			set { insertScriptingExpressionControl1.Context = value; }
		}

		#region InsertIntoBox

		/// <summary>
		/// Inserts a text into the expression box.
		/// </summary>
		/// <param name="s"></param>
		protected void InsertIntoBox(string s)
		{
			// Paste replaces the current selection, or inserts at the caret when nothing is
			// selected.
			textBox1.Paste(s);
		}

		/// <summary>
		/// <see cref="DlgEditExpressionColumn.InsertIntoBox"/>
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void toolStripButton1_Click(object sender, EventArgs e)
		{
			if(lstColumns.SelectedIndex < 0)
				return;

			// Columns are inserted by caption in square brackets, e.g. "[Price]". The Expression
			// getter maps them back to names.
			string s = string.Format("[{0}]", SelectedColumnCaption);
			InsertIntoBox(s);
			// Focus goes back to the box so typing can continue after a double-click or button
			// press.
			textBox1.Focus();
		}

		/// <summary>
		/// <see cref="DlgEditExpressionColumn.InsertIntoBox"/>
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void toolStripButtonInsertPlus_Click(object sender, EventArgs e)
		{
			InsertIntoBox(" + ");
		}

		/// <summary>
		/// <see cref="DlgEditExpressionColumn.InsertIntoBox"/>
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void toolStripButtonInsertMinus_Click(object sender, EventArgs e)
		{
			InsertIntoBox(" - ");
		}

		/// <summary>
		/// <see cref="DlgEditExpressionColumn.InsertIntoBox"/>
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void toolStripButtonInsertMal_Click(object sender, EventArgs e)
		{
			InsertIntoBox(" * ");
		}

		/// <summary>
		/// <see cref="DlgEditExpressionColumn.InsertIntoBox"/>
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void toolStripButtonInsertDiv_Click(object sender, EventArgs e)
		{
			InsertIntoBox(" / ");
		}
		
		/// <summary>
		/// <see cref="DlgEditExpressionColumn.InsertIntoBox"/>
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void toolStripButtonInsertPot_Click(object sender, EventArgs e)
		{
			InsertIntoBox(" ^ ");
		}

		/// <summary>
		/// <see cref="DlgEditExpressionColumn.InsertIntoBox"/>
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void toolStripButtonInsertBracket1_Click(object sender, EventArgs e)
		{
			InsertIntoBox("(");
		}

		/// <summary>
		/// <see cref="DlgEditExpressionColumn.InsertIntoBox"/>
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void toolStripButtonInsertBracket2_Click(object sender, EventArgs e)
		{
			InsertIntoBox(")");
		}

		/// <summary>
		/// <see cref="DlgEditExpressionColumn.InsertIntoBox"/>
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void toolStripButtonInsertIIf_Click(object sender, EventArgs e)
		{
			InsertIntoBox("IIF(<condition>,<true value>,<false value>)");
		}

		/// <summary>
		/// <see cref="DlgEditExpressionColumn.InsertIntoBox"/>
		/// </summary>
		/// <param name="sAgg"></param>
		protected void InsertAggIntoBox(string sAgg)
		{
			if(lstColumns.SelectedIndex < 0) {
				return;
			}

			// The Tag holds only the function name; the selected column becomes its single
			// argument, e.g. "Sum" gives "Sum([Price])". Nothing is inserted when no column is
			// selected.
			string s = string.Format("{0}([{1}])", sAgg, SelectedColumnCaption);
			InsertIntoBox(s);
		}

		/// <summary>
		/// <see cref="DlgEditExpressionColumn.InsertIntoBox"/>
		/// </summary>
		/// <param name="sAgg"></param>
		protected void InsertWithColumn(string sAgg)
		{
			if(lstColumns.SelectedIndex < 0) {
				return;
			}

			string arg = string.Format("[{0}]", SelectedColumnCaption);
			// The Tag is a format string with {0} as the column slot, e.g. "Left({0}, <length>)"
			// gives "Left([Name], <length>)". Any other braces in a Tag would make string.Format
			// throw.
			string s = string.Format(sAgg, arg);
			InsertIntoBox(s);
		}

		/// <summary>
		/// <see cref="DlgEditExpressionColumn.InsertAggIntoBox"/>
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void InsertAgg_Click(object sender, EventArgs e)
		{
			// Shared by several menu items; the Tag string chooses the function name.
			if (!(sender is ToolStripMenuItem)) {
				return;
			}

			InsertAggIntoBox((string)((ToolStripMenuItem)sender).Tag);
		}

		/// <summary>
		/// <see cref="DlgEditExpressionColumn.InsertIntoBox"/>
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void InsertText_Click(object sender, EventArgs e)
		{
			if (!(sender is ToolStripMenuItem)) {
				return;
			}
			// The Tag is inserted verbatim, including placeholders such as "<value a>" and any
			// surrounding spaces.
			InsertIntoBox((string)((ToolStripMenuItem)sender).Tag);
		}

		/// <summary>
		/// <see cref="DlgEditExpressionColumn.InsertWithColumn"/>
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void InsertWithColumn_Click(object sender, EventArgs e)
		{
			if(!(sender is ToolStripMenuItem))
				return;

			InsertWithColumn((string)((ToolStripMenuItem)sender).Tag);
		}

		#endregion

		#region DlgEditExpressionColumn_FinishPressed / DlgEditExpressionColumn_PageActivating

		/// <summary>
		/// <see cref="WizardPage.FinishPressed">Dialog.FinishPressed</see>
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void DlgEditExpressionColumn_FinishPressed(object sender, CancelEventArgs e)
		{
			// An empty caption box leaves the existing caption untouched. With no column, the
			// caption is handed out through ColumnCaption instead.
			if (!string.IsNullOrEmpty(txtCaption.Text)) {
				if (Column == null) {
					ColumnCaption = txtCaption.Text;
				} else {
					Column.Caption = txtCaption.Text;
				}
			}
			Telemetry.LogAction("DlgEditExpressionColumn.Finish");
		}

		/// <summary>
		/// <see cref="WizardPage.PageActivating">WizardPage.PageActivating</see>
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void DlgEditExpressionColumn_PageActivating(object sender, EventArgs e)
		{
			// AvailableColumns must be set before the page activates, because ToList throws on
			// null. The list is rebuilt on every activation.
			lstColumns.DataSource = AvailableColumns.ToList();
			if (lstColumns.Items.Count > 0) {
				// The first column is preselected so the insert actions work without an explicit
				// choice.
				lstColumns.SelectedIndex = 0;
			}

			if (Column == null) {
				txtCaption.Text = ColumnCaption;
			} else {
				txtCaption.Text = Column.Caption;
			}

			textBox1.Focus();
			textBox1.SelectAll();

			// Insert-Function-Dropdown
			toolFunctions.Visible = InsertFunctions.Count > 0;
			// Cleared first so that activating the page again does not duplicate the entries.
			toolFunctions.DropDownItems.Clear();
			foreach (var f in InsertFunctions) {
				var typeDescriptor = UITypeDescriptor.Default.GetTypeDescription(f);
				var menuItem = new ToolStripMenuItem(
					typeDescriptor.Caption, 
					typeDescriptor.GetIcon(new IconProviderArgs(toolFunctions.GetImageScalingSize().FromGDI(), toolFunctions.BackColor.FromGDI(), WinformsFactory.Default)).ToGDI());
				// Items whose function does not show the default dialog get "..." appended to
				// their caption.
				if (!f.ShowDefaultDialog)
				{
					menuItem.Text += "...";
				}
				// The click handler reads the function back from the Tag.
				menuItem.Tag = f;
				menuItem.Click += insertExpressionColumn_Click;
				toolFunctions.DropDownItems.Add(menuItem);
			}

			// Scripting Unterstützung
			panel4.Visible = ScriptingContext != null;

			Telemetry.LogAction("DlgEditExpressionColumn.PageActivate");
		}

		#endregion

		#region public string SelectedColumnName

		/// <summary>
		/// Returns the name of the column that is selected in the list.
		/// </summary>
		public string SelectedColumnName
		{
			get {
				PropertyDescriptor pd = lstColumns.SelectedItem as PropertyDescriptor;
				if (pd == null) {
					return null;
				}

				return pd.Name;
			}
		}

		#endregion

		#region public string SelectedColumnCaption

		/// <summary>
		/// Returns the caption of the column that is selected in the list.
		/// </summary>
		public string SelectedColumnCaption
		{
			get {
				PropertyDescriptor pd = lstColumns.SelectedItem as PropertyDescriptor;
				if (pd == null) {
					return null;
				}

				return pd.DisplayName;
			}
		}
		#endregion

		/// <summary>
		/// Returns the selected property descriptor.
		/// </summary>
		public PropertyDescriptor SelectedPropertyDescriptor
		{
			get {
				return lstColumns.SelectedItem as PropertyDescriptor;
			}
		}

		#region EditStatement

		/// <summary>
		/// Starts the dialog of the chosen expression function and inserts its result.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void insertExpressionColumn_Click(object sender, EventArgs e)
		{
			var menuItem = ((ToolStripMenuItem)sender);
			// Only items whose Tag carries an expression function are handled.
			if (menuItem == null || !(menuItem.Tag is IExpressionFunction)) {
				return;
			}

			var Function = (IExpressionFunction)menuItem.Tag;

			// The function receives the preview data, the columns and the current caption so it
			// can build its expression.
			var args = new ExpressionFunctionArgs();
			args.DataSource = PreviewDataSource;
			args.AvailableColumns = AvailableColumns;
			args.SelectedColumnCaption = SelectedColumnCaption;

			// The result is inserted only when the function's dialog returns OK; cancelling leaves
			// the box unchanged.
			if (Function.EditStatement(this.ToIWindow(), args) == DlgResult.OK) {
				InsertIntoBox(args.Expression);
				Telemetry.LogAction("DlgEditExpressionColumn.InsertExpressionColumn: " + Function.GetType().Name);
			}
		}

		#endregion

		#region OnDrawItem_ComboColumns

		/// <summary>
		/// <see cref="ListBox.DrawItem"/>
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void lstColumns_DrawItem(object sender, DrawItemEventArgs e)
		{
			// Background and focus are drawn before the index check, so an empty list is still
			// painted.
			e.DrawBackground();
			e.DrawFocusRectangle();

			var rect = e.Bounds;

			if (e.Index < 0) {
				return;
			}

			var pd = lstColumns.Items[e.Index] as PropertyDescriptor;
			if (pd == null) {
				return;
			}

			var imgSize = new System.Drawing.Size(lstColumns.ItemHeight, lstColumns.ItemHeight);
			// Properties typed as object get no icon, and their text starts at the left edge.
			var img = pd.PropertyType == typeof(object) ? null : pd.GetIcon(new IconProviderArgs(imgSize.FromGDI(), lstColumns.BackColor.FromGDI(), WinformsFactory.Default));

			if (img != null) {
				// zeichne jetzt das Bild
				e.Graphics.DrawImageUnscaledAndClipped(img.ToGDI(), new System.Drawing.Rectangle(rect.Left, rect.Top, imgSize.Width, lstColumns.ItemHeight));
				// The text shifts right by the icon width plus a 2 px gap. For example, with an
				// item height of 16 the text starts at 18 px.
				rect.X += imgSize.Width + 2; // Abstand zwischen ICON und Text
				rect.Width = rect.Width - imgSize.Width - 2; // Abstand zwischen ICON und Text abziehen
			}

			using (var brush = new System.Drawing.SolidBrush(e.ForeColor)) {
				e.Graphics.DrawString(pd.DisplayName, e.Font, brush, rect.Left, rect.Top);
			}
		}

		#endregion

		#region private void insertScriptingExpressionControl1_SelectItem( object sender, InsertScriptingExpressionItemArgs e )

		/// <summary>
		/// Wenn im Script-Editor ein Element ausgewählt ist, soll es als Ausdruck eingefügt werden.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void insertScriptingExpressionControl1_SelectItem(object sender, InsertScriptingExpressionItemArgs e)
		{
			if (e.Item == null) {
				return;
			}

			if (e.Item.PropertyDescriptor != null) {
				// Items with a syntax attribute are inserted through that syntax with the selected
				// column in the {0} slot. All other items insert their function name.
				var attr = SyntaxParamAttribute.GetSyntaxParamAttribute(e.Item.PropertyDescriptor.Attributes);
				if (attr != null) {
					this.InsertWithColumn(attr.Syntax);
					return;
				}
			}

			this.InsertIntoBox(e.Item.GetFunctionName());
		}

		#endregion
	}
}
