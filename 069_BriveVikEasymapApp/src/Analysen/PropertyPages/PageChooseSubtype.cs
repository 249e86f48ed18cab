/*
 * Lets a wizard user pick one dimension of an analysis base type and turns that choice into a
 * concrete derivat. Setting AnalysisBaseType refills the radio list from the base type's derivats.
 * For each derivat, RequestInsertDerivat handlers decide whether it is shown and whether it is
 * enabled. Checking an entry stores that dimension's default derivat, or else its first, as
 * SelectedAnalysis. The list is built only in the AnalysisBaseType setter, so Analyseninformation,
 * the icon flag and the handlers must be set before it.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.Controls.RadioButtonGroups;
using BriveVik.Common.Controls.Wizard;

namespace BriveVik.Easymap.App.Analysen.PropertyPages
{
	/// <summary>
	/// Wizard page to choose the subtype (dimension) of an analysis base type: one radio entry per
	/// dimension of the derivats of <see cref="AnalysisBaseType"/>. Built in code.
	/// </summary>
	internal class PageChooseSubtype : WizardPage, IInitializeDerivatPage
	{
		protected Label labelUntertyp;
		protected ImageRadioButtonList listDimensionen;

		/// <summary>
		/// Name of the base type; Grundtyp looks it up again on every read.
		/// </summary>
		private string m_baseType;
		/// <summary>
		/// Chosen derivat; set directly or by the checked-item handler, and required by validation.
		/// </summary>
		private AnalyseDerivat m_selected;

		public PageChooseSubtype()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.labelUntertyp = new Label();
			this.listDimensionen = new ImageRadioButtonList();
			this.SuspendLayout();
			this.labelUntertyp.AutoSize = true;
			this.labelUntertyp.Dock = DockStyle.Top;
			this.labelUntertyp.Name = "labelUntertyp";
			this.labelUntertyp.Text = Analysen_Resources.Untertyp + ":";
			this.listDimensionen.Dock = DockStyle.Fill;
			this.listDimensionen.Name = "listDimensionen";
			this.listDimensionen.CheckedItemChanged += new EventHandler(this.listDimensionen_CheckedItemChanged);
			this.Controls.Add(this.listDimensionen);
			this.Controls.Add(this.labelUntertyp);
			this.Name = "PageChooseSubtype";
			this.Size = new System.Drawing.Size(393, 298);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// Use the icon of the first derivat of a dimension as icon of its entry, instead of the
		/// dimension's own icon.
		/// </summary>
		[DefaultValue(false)]
		public bool UseFirstAnalysisIconForDimensions { get; set; }

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public Analyseninformation Analyseninformation { get; set; }

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public string AnalysisBaseType
		{
			get { return m_baseType; }
			set
			{
				m_baseType = value;
				FillDimensions();
			}
		}

		public event InsertDerivatEventHandler RequestInsertDerivat;

		private AnalyseGrundtyp Grundtyp
		{
			get
			{
				if (string.IsNullOrEmpty(m_baseType))
					return null;
				// Without its own Analyseninformation the page asks the default one.
				return (Analyseninformation ?? Analyseninformation.Default)[m_baseType];
			}
		}

		/// <summary>
		/// The derivat of the chosen dimension (the default one of that dimension, else the first).
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public AnalyseDerivat SelectedAnalysis
		{
			get { return m_selected; }
			set
			{
				m_selected = value;
				// A derivat without dimension is stored but selects no entry. Because the field is
				// set first, the CheckedItemChanged raised by selecting finds the same dimension
				// name and keeps this derivat.
				if (value != null && value.Dimension != null)
					listDimensionen.SelectItemByTag(value.Dimension);
			}
		}

		private void FillDimensions()
		{
			// Entries are rebuilt from scratch; without a known base type the list stays empty.
			listDimensionen.Items.Clear();
			var gt = Grundtyp;
			if (gt == null)
				return;
			foreach (var der in gt.Derivate)
			{
				var dim = der.Dimension;
				if (dim == null)
					continue;
				var e = new InsertDerivatEventArgs(der);
				RequestInsertDerivat?.Invoke(this, e);
				if (!e.ShouldInsert)
					continue;
				// Derivats can share a dimension, so only the first creates its entry. For
				// example, derivat A (disabled) and derivat B (enabled) of one dimension give one
				// entry, which B then enables.
				if (listDimensionen.ContainsTag(dim))
				{
					// An enabled derivat enables the dimension entry.
					if (e.ShouldEnable)
					{
						var existing = listDimensionen.Items.Cast<RadioButtonItem>().First(_i => object.Equals(_i.Tag, dim));
						existing.Enabled = true;
					}
					continue;
				}
				listDimensionen.Add(dim, e.ShouldEnable);
				if (UseFirstAnalysisIconForDimensions)
				{
					// Add appends, so the last item is the one just added.
					var item = listDimensionen.Items.Cast<RadioButtonItem>().Last();
					// When the derivat offers no icon, the dimension serves as its own icon
					// provider.
					item.IconProvider = AdvancedChooserHelper.GetDerivatIconProvider(der) ?? (BriveVik.Common.Graphics.IIconProvider)dim;
				}
			}
			// An earlier choice is kept when its dimension is still listed. Otherwise the first
			// enabled entry is checked; with no enabled entry nothing is checked.
			if (m_selected != null && m_selected.Dimension != null && listDimensionen.ContainsTag(m_selected.Dimension))
			{
				listDimensionen.SelectItemByTag(m_selected.Dimension);
			}
			else
			{
				var first = listDimensionen.Items.Cast<RadioButtonItem>().FirstOrDefault(_i => _i.Enabled);
				if (first != null)
					listDimensionen.CheckedItem = first;
			}
		}

		private void listDimensionen_CheckedItemChanged(object sender, EventArgs e)
		{
			var dim = listDimensionen.CheckedItem?.Tag as AnalyseDimension;
			var gt = Grundtyp;
			if (dim == null || gt == null)
				return;
			// Rechecking the current derivat's dimension keeps it, so an explicitly set
			// non-default derivat is not replaced by the default.
			if (m_selected != null && m_selected.Dimension != null && m_selected.Dimension.Name == dim.Name)
				return;
			var ders = gt.Derivate.Where(_d => _d.Dimension != null && _d.Dimension.Name == dim.Name).ToArray();
			// For example, derivats X and Y (default) give Y, and X and Z without a default give
			// X.
			m_selected = ders.FirstOrDefault(_d => _d.IsDefault) ?? ders.FirstOrDefault();
		}

		protected override bool OnPageValidating()
		{
			if (base.OnPageValidating() == false)
				return false;
			if (m_selected == null)
			{
				MessageBox.Show(this, Analysen_Resources.Err_KeineAnalyseGewaehlt, ParentWizard?.Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
			return true;
		}
	}
}
