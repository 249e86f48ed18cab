/*
 * Provides a wizard page for editing macro text in a tag text box. The user inserts tags there for
 * target-table macros or columns, and for source-table columns together with an aggregation mode.
 * Setting TargetTable rebuilds the map-macro combo, and setting SourceTable rebuilds the
 * data-column combo and its aggregation choices. Both paths then merge m_CurrentSourceTags and
 * m_CurrentTargetTags into the text box's tag list, so each rebuild depends on the other list
 * still being current. MakroText converts between stored macros and displayed text through the
 * target table's macro translation, and the reset button moves into the wizard's bottom panel
 * while the page is active.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.List;
using BriveVik.Common.Logging;
using BriveVik.Data.Matching.Tags;
using Aggregation = BriveVik.Data.Aggregation;
using BriveVik.Common.Controls;
using BriveVik.Common.Controls.Boxes;
using BriveVik.Common.Controls.Localization;
using BriveVik.Common.Controls.Textfields;
using BriveVik.Data.List;

namespace BriveVik.Data.Matching
{
	public class GenericMacroPage : WizardPage
	{
		#region Felder, Eigenschaften, Konstruktor
		/// <summary>
		/// Wraps cbAggregation so its entries map to IAggregationMode objects; FillAggregation
		/// fills it and btnInsertDataMakro_Click reads its selection.
		/// </summary>
		private LtComboBoxAdapter<Aggregation.IAggregationMode> m_cbaAggModes;
		protected object m_TargetTable;
		protected object m_SourceTable;
		private string m_SourceKeyColumnName;
		private string m_TargetKeyColumnName;

		private IContainer components;
		protected TagTextBox txtTagTextBox;
		protected ComboBox cbMapMakros;
		protected Button btnInsertMapMakro;
		protected PropertyDescriptorComboBox cbDataMakros;
		protected ComboBox cbAggregation;
		protected Button btnInsertDataMakro;
		protected Label label1;
		protected TextBox textBoxNoDataDefText;
		protected Label label2;
		protected TextBox textBoxCurrentTable;
		protected Button btnChooseTable;
		protected Button btnReset;
		protected RichTextLabel richTextBox1;
		protected Label label3;
		protected Label label4;
		protected ToolTip toolTip1;
		protected Label label5;
		protected TextBoxBausteinContextMenu textBoxBausteinContextMenu1;
		private LocalizedText localizedTextKeineTabelleAusgewaehlt;
		private HorizontalRule horizontalRule1;
		protected Panel grpSourceTable;
		protected Label label6;
		protected Label labelTopHeader;
		protected HorizontalRule horizontalRule2;
		/// <summary>
		/// Added to and removed from the wizard's bottom panel together with btnReset.
		/// </summary>
		private Panel pnlPlaceholder = new Panel();

		protected bool m_UseMapMakros = true;
		protected bool m_UseDataMakros = true;
		/// <summary>
		/// Rebuilt by InsertDataMakros and merged with m_CurrentTargetTags into txtTagTextBox.Tags;
		/// InsertMapMakros and InsertTargetMakros do the same for the target list.
		/// </summary>
		private List<Tag> m_CurrentSourceTags = new List<Tag>();
		private List<Tag> m_CurrentTargetTags = new List<Tag>();

		public GenericMacroPage()
		{
			this.InitializeComponent();
			m_cbaAggModes = new LtComboBoxAdapter<Aggregation.IAggregationMode>(this.cbAggregation);
			// m_TargetTable is still null here, so this call only clears the map-macro combo.
			InsertMapMakros();
			pnlPlaceholder.Size = new Size(50, 10);
		}
		
		public bool UseMapMakros 
		{
			get { return m_UseMapMakros; }
			set
			{ m_UseMapMakros = value; }
		}
		
		public bool UseDataMakros 
		{
			get { return m_UseDataMakros; }
			set 
			{ 
				m_UseDataMakros = value;
				// The TargetTable setter also assigns grpSourceTable.Enabled, so whichever of the
				// two runs last decides the state.
				grpSourceTable.Enabled = m_UseDataMakros;
			}
		}
		#endregion

		#region Insert Makros
		/// <summary>
		/// Used when map macros are off: binds the target table's visible columns directly.
		/// DataSource is cleared first because WinForms rejects changes to Items while a DataSource
		/// is bound.
		/// </summary>
		protected void InsertTargetMakros()
		{
			this.cbMapMakros.DataSource = null;
			this.cbMapMakros.Items.Clear();
			this.cbMapMakros.DisplayMember = "DisplayName";
			if (this.m_TargetTable == null)
				return;
			PropertyDescriptorCollection pdc = ListHelper.GetListColumns(m_TargetTable);
			
			pdc = ListHelper.FilterVisibleColumns(pdc);
			this.cbMapMakros.DataSource = pdc;
			m_CurrentTargetTags = Tags.Tag.TagsFromPropertyDescriptorCollection(pdc);
			// TagTextBox alle Tags anbieten
			List<Tag> AllTags = new List<Tag>();
			AllTags.AddRange(this.m_CurrentSourceTags);
			AllTags.AddRange(this.m_CurrentTargetTags);
			txtTagTextBox.Tags = AllTags;
		}
		
		/// <summary>
		/// Used when map macros are on. Each predefined macro is shown by its translated display
		/// name and recorded as a tag needing no aggregation. DisplayMember is null because the
		/// items are plain strings. On a null target it returns before txtTagTextBox.Tags is
		/// reassigned, so the text box keeps its previous tags.
		/// </summary>
		protected void InsertMapMakros()
		{
			this.m_CurrentTargetTags.Clear();
			this.cbMapMakros.DataSource = null;
			this.cbMapMakros.Items.Clear();
			this.cbMapMakros.DisplayMember = null;
			if (this.m_TargetTable == null)
				return;

			IMacroSupport macroSupport = null;
			if (m_TargetTable is IMacroSupportProvider)
				macroSupport = ((IMacroSupportProvider)m_TargetTable).MacroSupport;
			else if (m_TargetTable is IMacroSupport)
				macroSupport = (IMacroSupport)m_TargetTable;

			if (macroSupport != null)
			{
				Tag tmpTag;
				foreach (string strMakro in macroSupport.PredefinedMacros)
				{
					string makroDisplayName = GetMacroTranslation().ConvertMacroToKlartext(strMakro);
					this.cbMapMakros.Items.Add(makroDisplayName);
					tmpTag = new Tag(strMakro, makroDisplayName);
					tmpTag.AggregationModeRequired = Tags.Tag.TriBool.False;
					this.m_CurrentTargetTags.Add(tmpTag);
				}
			}
			if (this.cbMapMakros.Items.Count > 0)
				this.cbMapMakros.SelectedIndex = 0;
			// TagTextBox alle Tags anbieten
			List<Tag> AllTags = new List<Tag>();
			AllTags.AddRange(this.m_CurrentTargetTags);
			AllTags.AddRange(this.m_CurrentSourceTags);
			txtTagTextBox.Tags = AllTags;
		}
		
		/// <summary>
		/// Lists only non-hidden columns in the combo, but builds tags from the whole collection,
		/// hidden columns included. The foreach casts every descriptor to ProxyPropertyDescriptor.
		/// Setting SelectedIndex to 0 raises SelectedIndexChanged, which fills the aggregation
		/// combo.
		/// </summary>
		protected void InsertDataMakros()
		{
			m_CurrentSourceTags.Clear();
			this.cbDataMakros.Items.Clear();
			if (this.m_SourceTable == null)
				return;
			ITypedList tl = ListHelper.GetTypedList(m_SourceTable);
			PropertyDescriptorCollection pdc = ListHelper.GetListColumns(tl);
			foreach (ProxyPropertyDescriptor ppd in pdc)
			{
				if (!ppd.Hidden)
					this.cbDataMakros.Items.Add(ppd);
			}
			if (this.cbDataMakros.Items.Count > 0)
				this.cbDataMakros.SelectedIndex = 0;
			m_CurrentSourceTags = Tags.Tag.TagsFromPropertyDescriptorCollection(pdc);
			// TagTextBox alle Tags anbieten
			List<Tag> AllTags = new List<Tag>();
			AllTags.AddRange(this.m_CurrentSourceTags);
			AllTags.AddRange(this.m_CurrentTargetTags);
			txtTagTextBox.Tags = AllTags;
		}
		
		private void cbDataMakros_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Clearing the selection means FillAggregation, which reads the adapter's current
			// selection, starts without a kept mode and picks the default.
			this.cbAggregation.SelectedItem = null;
			FillAggregation();
		}

		/// <summary>
		/// Offers every non-internal aggregation mode whose CanUseFor accepts the column type. When
		/// no mode is kept, the default is the first usable mode that is either enum value 0 or
		/// First. Example: if value 0 rejects the column type but First accepts it, First is
		/// selected.
		/// </summary>
		protected void FillAggregation()
		{
			PropertyDescriptor d = this.cbDataMakros.SelectedItem as PropertyDescriptor;
			if (d == null)
				return;
			Type columnType = d.PropertyType;
			Aggregation.IAggregationMode aggMode 
				= this.m_cbaAggModes.SelectedItem;
			Array aggregationTypes = Enum.GetValues(typeof(Aggregation.AggregationMode));
			this.cbAggregation.Items.Clear();
			foreach (Aggregation.AggregationMode aggType in aggregationTypes)
			{
				if (Aggregation.AggregationModeProvider.IsInternalAggregationMode(aggType))
					continue;
				Aggregation.IAggregationMode agg 
					= Aggregation.AggregationModeProvider
					.GetAggregationModeObject(aggType);
				if (agg.CanUseFor(columnType))
				{
					this.m_cbaAggModes.AddItem(agg, agg.Description);
					if (aggMode == null)
					{
						if ((int)aggType == 0 
							|| aggType == Aggregation.AggregationMode.First)
							aggMode = agg;
					}
				}
			}
			this.m_cbaAggModes.SelectedItem = aggMode;
			// If nothing ended up selected, the first offered mode is used.
			if (this.cbAggregation.SelectedIndex == -1 
				&& this.cbAggregation.Items.Count > 0)
				this.cbAggregation.SelectedIndex = 0;
		}
		#endregion

		#region TargetTable & SourceTable
		/// <summary>
		/// Returns null when the target is neither an IMacroSupport nor a provider of one.
		/// </summary>
		private IMacroSupport GetMapMacroSupport()
		{
			object tmp = m_TargetTable;
			if (tmp is IMacroSupportProvider)
				tmp = ((IMacroSupportProvider)tmp).MacroSupport;
			return tmp as IMacroSupport;
		}

		/// <summary>
		/// Falls back to a NonMacroTranslation, which is also built when GetMapMacroSupport returns
		/// null, for example with no target table.
		/// </summary>
		private IMacroTranslation GetMacroTranslation()
		{
			ILocalizableMacroSupport locMacroSupport
				= GetMapMacroSupport() as ILocalizableMacroSupport;
			if (locMacroSupport != null)
				return locMacroSupport.GetMacroTranslation();
			else
				return new NonMacroTranslation(GetMapMacroSupport());
		}
		
		public object TargetTable
		{
			get
			{ return m_TargetTable; }
			set
			{
				// Only a repeated non-null value returns early; null is processed again on every
				// assignment.
				if (value != null && this.m_TargetTable == value)
					return;
				// While UseMapMakros is true, null also throws here, because null matches neither
				// interface.
				if (m_UseMapMakros 
					&& !((value is IMacroSupport) 
						|| (value is IMacroSupportProvider)))
						throw new ArgumentException();
				ITypedList l= null;
				try
				{
					l = ListHelper.GetTypedList(value);
					// Source-column controls stay usable only when the target resolves to an
					// IKeyList.
					this.grpSourceTable.Enabled = l is IKeyList;
				}
				catch
				{
					l = null;
					this.grpSourceTable.Enabled = false;
					this.TargetKeyColumnName = null;
				}
				
				try
				{ this.TargetKeyColumnName 
					= ListHelper.GetKeyColumnNameFromList(value);
				}
				catch
				{ this.TargetKeyColumnName = null; }
				
				// The field is assigned only after validation, so an ArgumentException leaves the
				// previous target in place.
				this.m_TargetTable = value;
				if (m_UseMapMakros)
					InsertMapMakros();
				else
					InsertTargetMakros();
			}
		}

		public object SourceTable
		{
			get
			{ return m_SourceTable; }
			set
			{
				// Reference comparison: assigning the same object again does not rebuild the
				// combos.
				if (this.m_SourceTable == value)
					return;
				
				this.m_SourceTable = value;
				ITypedList tl = null;
				if (m_SourceTable != null)
					tl = ListHelper.GetTypedList(m_SourceTable);
				// The three source controls are enabled only when a typed list can be resolved
				// from the source.
				bool on = (m_SourceTable != null && ListHelper.GetTypedList(m_SourceTable) != null);
				this.cbAggregation.Enabled = on;
				this.cbDataMakros.Enabled = on;
				this.btnInsertDataMakro.Enabled = on;
				
				if (value == null)
					this.textBoxCurrentTable.Text 
						= this.localizedTextKeineTabelleAusgewaehlt;
				else
					this.textBoxCurrentTable.Text 
						= tl.GetListName(null);
				
				// Runs last so the text box receives the new source tags merged with the current
				// target tags.
				InsertDataMakros();
			}
		}
		
		public string SourceKeyColumnName
		{
			get { return this.m_SourceKeyColumnName; }
			set { this.m_SourceKeyColumnName = value; }
		}
		
		public string TargetKeyColumnName
		{
			get { return this.m_TargetKeyColumnName; }
			set { this.m_TargetKeyColumnName = value; }
		}
		#endregion
		
		#region MakroText und NDDText
		/// <summary>
		/// Both directions use the current target's translation, so TargetTable must be set before
		/// MakroText is read or written.
		/// </summary>
		public string MakroText
		{
			get
			{
				return GetMacroTranslation().ResolveKlartextsToMacros(this.txtTagTextBox.Value);
			}
			set
			{
				this.txtTagTextBox.Value = GetMacroTranslation().ResolveMacrosToKlartexts(value);
			}
		}
				
		public string NoDataDefaultText
		{
			get
			{ return this.textBoxNoDataDefText.Text; }
			set
			{ this.textBoxNoDataDefText.Text = value; }
		}
		#endregion
		
		/// <summary>
		/// Prefix prepended to inserted column names; e.g. "Src." with column "Name" inserts
		/// "Src.Name".
		/// </summary>
		protected string DecorateDataMakroNames { get; set; }
		
		private void btnInsertDataMakro_Click(object sender, EventArgs e)
		{
			if (this.cbDataMakros.SelectedItem == null)
				return;
			Tag quelleTag = new Tag();
			quelleTag.ColumnName 
				= ((PropertyDescriptor)cbDataMakros.SelectedItem).Name;
			quelleTag.ColumnCaption 
				= ((PropertyDescriptor)cbDataMakros.SelectedItem).DisplayName;
			bool useColumnName = this.txtTagTextBox.UseColumnName;
			bool columnsDecorated = false;
			// A prefix forces UseColumnName to true for this insert so the decorated name is used;
			// the finally block restores the caller's setting.
			if (!string.IsNullOrEmpty(DecorateDataMakroNames))
			{
				quelleTag.ColumnName = DecorateDataMakroNames + quelleTag.ColumnName;
				columnsDecorated = true;
			}
			// The mode is looked up again by the description of the adapter's selected entry.
			quelleTag.AggregationMode 
				= Aggregation.AggregationModeProvider
				.GetAggModeByDescription(this.m_cbaAggModes.SelectedItem.Description);
			if (columnsDecorated)
				this.txtTagTextBox.UseColumnName = columnsDecorated;
			try
			{
				this.txtTagTextBox.InsertTag(quelleTag);
			}
			finally
			{
				// zurücksetzen, falls der Programmierer es ihm handkodiert anders haben möchte
				this.txtTagTextBox.UseColumnName = useColumnName;
			}
		}
		
		private void btnInsertMapMakro_Click(object sender, EventArgs e)
		{
			Tag zielTag = new Tag();
			// Items are PropertyDescriptors when InsertTargetMakros bound the combo and display
			// strings when InsertMapMakros filled it; in the string case the combo text serves as
			// both name and caption.
			if (this.cbMapMakros.SelectedItem is PropertyDescriptor)
			{
				zielTag = Tags.Tag.TagFromPropertyDescriptor(
					(PropertyDescriptor)this.cbMapMakros.SelectedItem);
			}
			else
			{
				zielTag.ColumnName 
					= this.cbMapMakros.Text;
				zielTag.ColumnCaption 
					= this.cbMapMakros.Text;
			}
			zielTag.AggregationMode = null;
			this.txtTagTextBox.InsertTag(zielTag);
		}

		/// <summary>
		/// The text the reset button puts into the text box; derived pages can offer their own.
		/// </summary>
		protected virtual string GetDefaultMacroText()
		{
			// Wraps the translated DefaultMacro in brackets; with no macro support the reset
			// yields empty text.
			IMacroSupport macroSupport = this.m_TargetTable as IMacroSupport;
			if (macroSupport == null && m_TargetTable is IMacroSupportProvider)
				macroSupport = ((IMacroSupportProvider)m_TargetTable).MacroSupport;
			if (macroSupport != null)
				return string.Format("[{0}]", GetMacroTranslation().ConvertMacroToKlartext(macroSupport.DefaultMacro));
			else
				return "";
		}

		private void btnReset_Click(object sender, EventArgs e)
		{
			txtTagTextBox.Text = GetDefaultMacroText();
		}
		
		protected virtual PageChooseMatchingTable CreatePageChooseMatchingTable()
		{
			// Pages that show btnChooseTable must override this, since btnChooseTable_Click calls
			// it.
			throw new InvalidOperationException();
		}
		
		protected virtual void btnChooseTable_Click(object sender, EventArgs e)
		{
			// The chooser receives copies of the current tables and source key. On OK only the
			// source key and source table are taken back; the target table is never changed.
			SimpleDialog sd = new SimpleDialog();
			sd.AutoFillCaption = true;
			PageChooseMatchingTable pcmt = this.CreatePageChooseMatchingTable();
			pcmt.TargetTable = this.TargetTable;
			pcmt.SourceTable = this.SourceTable;
			pcmt.SourceKeyColumnName = this.SourceKeyColumnName;
			sd.Pages.Add(pcmt );
			// On cancel the dialog's values are discarded; disposing the dialog disposes pcmt too.
			if (sd.ShowDialog(this) == DialogResult.Cancel)
			{
				sd.Dispose();
				return ;
			}
			
			SourceKeyColumnName = pcmt.SourceKeyColumnName;
			SourceTable = pcmt.SourceTable;
			
			pcmt.Dispose();
			sd.Dispose();
		}

		public string Hinweistext 
		{
			get { return this.label1.Text; }
			set { this.label1.Text = value; }
		}
		
		#region Move Reset button to outside
		/// <summary>
		/// Sizes the reset button like the wizard's ApplyButton and adds the placeholder before it
		/// in the bottom panel. Exceptions are traced rather than rethrown, so page activation
		/// continues.
		/// </summary>
		private void MoveResetButtonToWizardPanel()
		{
			try
			{
				Button btn = this.btnReset;
				this.Controls.Remove(btn);
				btn.Size = ParentWizard.ApplyButton.Size;
				ParentWizard.PanelBottom.Controls.Add(this.pnlPlaceholder);
				ParentWizard.PanelBottom.Controls.Add(btn);
			}
			catch (Exception ex)
			{ TraceHelper.TraceError(ex, true); }
		}
		
		/// <summary>
		/// Reverses MoveResetButtonToWizardPanel, returning btnReset to this page's controls.
		/// </summary>
		private void MoveResetButtonBackToPage()
		{
			try
			{
				Button btn = this.btnReset;
				this.ParentWizard.PanelBottom.Controls.Remove(btn);
				this.ParentWizard.PanelBottom.Controls.Remove(this.pnlPlaceholder);
				this.Controls.Add(btn);
			}
			catch (Exception ex)
			{ TraceHelper.TraceError(ex, true); }
		}

		private void GenericMacroPage_PageActivating(object sender, EventArgs e)
		{
			MoveResetButtonToWizardPanel();
		}

		private void GenericMacroPage_PageDeactivating(object sender, EventArgs e)
		{
			MoveResetButtonBackToPage();
		}
		#endregion

		#region Designer
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Besides layout, this wires the combo selection, button clicks and the PageActivating and
		/// PageDeactivating handlers that move the reset button.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(GenericMacroPage));
			this.cbMapMakros = new ComboBox();
			this.btnInsertMapMakro = new Button();
			this.cbAggregation = new ComboBox();
			this.btnInsertDataMakro = new Button();
			this.label1 = new Label();
			this.textBoxNoDataDefText = new TextBox();
			this.label2 = new Label();
			this.textBoxCurrentTable = new TextBox();
			this.btnChooseTable = new Button();
			this.btnReset = new Button();
			this.richTextBox1 = new RichTextLabel();
			this.label3 = new Label();
			this.label4 = new Label();
			this.toolTip1 = new ToolTip(this.components);
			this.label5 = new Label();
			this.localizedTextKeineTabelleAusgewaehlt = new LocalizedText(this.components);
			this.txtTagTextBox = new TagTextBox();
			this.textBoxBausteinContextMenu1 = new TextBoxBausteinContextMenu(this.components);
			this.cbDataMakros = new PropertyDescriptorComboBox();
			this.horizontalRule1 = new HorizontalRule();
			this.grpSourceTable = new Panel();
			this.label6 = new Label();
			this.labelTopHeader = new Label();
			this.horizontalRule2 = new HorizontalRule();
			this.grpSourceTable.SuspendLayout();
			this.SuspendLayout();
			// 
			// cbMapMakros
			// 
			resources.ApplyResources(this.cbMapMakros, "cbMapMakros");
			this.cbMapMakros.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cbMapMakros.FormattingEnabled = true;
			this.cbMapMakros.Name = "cbMapMakros";
			// 
			// btnInsertMapMakro
			// 
			resources.ApplyResources(this.btnInsertMapMakro, "btnInsertMapMakro");
			this.btnInsertMapMakro.Name = "btnInsertMapMakro";
			this.toolTip1.SetToolTip(this.btnInsertMapMakro, resources.GetString("btnInsertMapMakro.ToolTip"));
			this.btnInsertMapMakro.UseVisualStyleBackColor = true;
			this.btnInsertMapMakro.Click += new EventHandler(this.btnInsertMapMakro_Click);
			// 
			// cbAggregation
			// 
			resources.ApplyResources(this.cbAggregation, "cbAggregation");
			this.cbAggregation.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cbAggregation.FormattingEnabled = true;
			this.cbAggregation.DropDownWidth = 160;
			this.cbAggregation.Name = "cbAggregation";
			// 
			// btnInsertDataMakro
			// 
			resources.ApplyResources(this.btnInsertDataMakro, "btnInsertDataMakro");
			this.btnInsertDataMakro.Name = "btnInsertDataMakro";
			this.toolTip1.SetToolTip(this.btnInsertDataMakro, resources.GetString("btnInsertDataMakro.ToolTip"));
			this.btnInsertDataMakro.UseVisualStyleBackColor = true;
			this.btnInsertDataMakro.Click += new EventHandler(this.btnInsertDataMakro_Click);
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// textBoxNoDataDefText
			// 
			resources.ApplyResources(this.textBoxNoDataDefText, "textBoxNoDataDefText");
			this.textBoxNoDataDefText.Name = "textBoxNoDataDefText";
			this.toolTip1.SetToolTip(this.textBoxNoDataDefText, resources.GetString("textBoxNoDataDefText.ToolTip"));
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// textBoxCurrentTable
			// 
			resources.ApplyResources(this.textBoxCurrentTable, "textBoxCurrentTable");
			this.textBoxCurrentTable.BorderStyle = BorderStyle.FixedSingle;
			this.textBoxCurrentTable.ForeColor = SystemColors.ActiveCaption;
			this.textBoxCurrentTable.Name = "textBoxCurrentTable";
			this.textBoxCurrentTable.ReadOnly = true;
			// 
			// btnChooseTable
			// 
			resources.ApplyResources(this.btnChooseTable, "btnChooseTable");
			this.btnChooseTable.Name = "btnChooseTable";
			this.btnChooseTable.UseVisualStyleBackColor = true;
			this.btnChooseTable.Click += new EventHandler(this.btnChooseTable_Click);
			// 
			// btnReset
			// 
			resources.ApplyResources(this.btnReset, "btnReset");
			this.btnReset.Name = "btnReset";
			this.btnReset.UseVisualStyleBackColor = true;
			this.btnReset.Click += new EventHandler(this.btnReset_Click);
			// 
			// richTextBox1
			// 
			resources.ApplyResources(this.richTextBox1, "richTextBox1");
			this.richTextBox1.BackColor = SystemColors.Control;
			this.richTextBox1.Cursor = Cursors.Arrow;
			this.richTextBox1.ForeColor = SystemColors.ControlText;
			this.richTextBox1.Name = "richTextBox1";
			this.richTextBox1.ReadOnly = true;
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			// 
			// localizedTextKeineTabelleAusgewaehlt
			// 
			resources.ApplyResources(this.localizedTextKeineTabelleAusgewaehlt, "localizedTextKeineTabelleAusgewaehlt");
			// 
			// txtTagTextBox
			// 
			this.txtTagTextBox.AcceptsReturn = true;
			resources.ApplyResources(this.txtTagTextBox, "txtTagTextBox");
			this.txtTagTextBox.ContextMenuStrip = this.textBoxBausteinContextMenu1;
			this.txtTagTextBox.HideSelection = false;
			this.txtTagTextBox.InsertColumnCaptions = false;
			this.txtTagTextBox.Name = "txtTagTextBox";
			// 
			// textBoxBausteinContextMenu1
			// 
			this.textBoxBausteinContextMenu1.Name = "textBoxBausteinContextMenu1";
			this.textBoxBausteinContextMenu1.RenderMode = ToolStripRenderMode.System;
			resources.ApplyResources(this.textBoxBausteinContextMenu1, "textBoxBausteinContextMenu1");
			this.textBoxBausteinContextMenu1.Textbox = this.txtTagTextBox;
			// 
			// cbDataMakros
			// 
			resources.ApplyResources(this.cbDataMakros, "cbDataMakros");
			this.cbDataMakros.DisplayMember = "DisplayName";
			this.cbDataMakros.DrawMode = DrawMode.OwnerDrawFixed;
			this.cbDataMakros.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cbDataMakros.FormattingEnabled = true;
			this.cbDataMakros.ImageToTextPadding = 2;
			this.cbDataMakros.ImageWidth = 16;
			this.cbDataMakros.Name = "cbDataMakros";
			this.cbDataMakros.ShowImageTextSeparator = true;
			this.cbDataMakros.SelectedIndexChanged += new EventHandler(this.cbDataMakros_SelectedIndexChanged);
			// 
			// horizontalRule1
			// 
			resources.ApplyResources(this.horizontalRule1, "horizontalRule1");
			this.horizontalRule1.BackColor = SystemColors.Control;
			this.horizontalRule1.Name = "horizontalRule1";
			this.horizontalRule1.TextLeftSpace = 2;
			// 
			// grpSourceTable
			// 
			resources.ApplyResources(this.grpSourceTable, "grpSourceTable");
			this.grpSourceTable.Controls.Add(this.cbDataMakros);
			this.grpSourceTable.Controls.Add(this.horizontalRule1);
			this.grpSourceTable.Controls.Add(this.cbAggregation);
			this.grpSourceTable.Controls.Add(this.btnInsertDataMakro);
			this.grpSourceTable.Controls.Add(this.label1);
			this.grpSourceTable.Controls.Add(this.label4);
			this.grpSourceTable.Controls.Add(this.textBoxNoDataDefText);
			this.grpSourceTable.Controls.Add(this.label3);
			this.grpSourceTable.Controls.Add(this.textBoxCurrentTable);
			this.grpSourceTable.Controls.Add(this.label2);
			this.grpSourceTable.Controls.Add(this.btnChooseTable);
			this.grpSourceTable.Name = "grpSourceTable";
			// 
			// label6
			// 
			resources.ApplyResources(this.label6, "label6");
			this.label6.BackColor = Color.Yellow;
			this.label6.ForeColor = Color.Red;
			this.label6.Name = "label6";
			// 
			// labelTopHeader
			// 
			resources.ApplyResources(this.labelTopHeader, "labelTopHeader");
			this.labelTopHeader.Name = "labelTopHeader";
			// 
			// horizontalRule2
			// 
			resources.ApplyResources(this.horizontalRule2, "horizontalRule2");
			this.horizontalRule2.BackColor = SystemColors.Control;
			this.horizontalRule2.Name = "horizontalRule2";
			this.horizontalRule2.TextLeftSpace = 2;
			// 
			// GenericMacroPage
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.horizontalRule2);
			this.Controls.Add(this.labelTopHeader);
			this.Controls.Add(this.btnReset);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.txtTagTextBox);
			this.Controls.Add(this.btnInsertMapMakro);
			this.Controls.Add(this.cbMapMakros);
			this.Controls.Add(this.grpSourceTable);
			this.Controls.Add(this.richTextBox1);
			this.MinimumSize = new Size(501, 365);
			this.Name = "GenericMacroPage";
			this.PageActivating += new EventHandler(this.GenericMacroPage_PageActivating);
			this.PageDeactivating += new EventHandler(this.GenericMacroPage_PageDeactivating);
			this.grpSourceTable.ResumeLayout(false);
			this.grpSourceTable.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
