/*
 * Lets the user choose the table, the map layer and the coupling column for a map-based analysis,
 * and keeps a MapBasedAnalysisEditSettings object in step with that choice. The editing controller
 * fills the table and layer lists. Settings loads an existing choice into the controls, and each
 * later user change rebuilds the geocoder definition through TakeOverSelection. The counter
 * m_updating mutes the change handlers while code sets the controls, so loading does not write
 * half-loaded values back. Settings and PreselectItems select from the lists the controller fills,
 * so it is set before them.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.UIElements;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Data.Common;
using BriveVik.Easymap.Controls.Kopplung;
using BriveVik.Easymap.Controls.Kopplung.EditController;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.App.Analysen.PropertyPages
{
	/// <summary>
	/// Wizard page for the data basis of a map-based analysis: the table, the layer and the column of
	/// the table that is coupled to the layer (a <see cref="MapBoundGeocoderDefinition"/>), for a
	/// relational analysis also the column of the target areas. Built in code.
	/// </summary>
	public class PageMapBasedAnalysisSettings : WizardPage, IPageAnalysisSettings
	{
		protected Label labelTabelle;
		protected TypeDescriptionComboBoxTree imageComboBoxTabelle;
		protected Label labelEbene;
		protected TypeDescriptionComboBoxTree imageComboBoxEbene;
		protected Label labelSpalte;
		protected ComboBox comboBoxSpalte;
		protected Label labelSpalte2;
		protected ComboBox comboBoxSpalte2;

		private IEMEditingController m_editController;
		/// <summary>
		/// Settings being edited: Settings replaces the object, and TakeOverSelection changes it in
		/// place.
		/// </summary>
		private MapBasedAnalysisEditSettings m_settings;
		/// <summary>
		/// Nesting count of code-driven updates; OnSelectionChanged ignores changes while it is
		/// above zero.
		/// </summary>
		private int m_updating;
		private bool m_relational;

		public PageMapBasedAnalysisSettings()
		{
			InitializeComponent();
			AutoValidate = AutoValidate.EnableAllowFocusChange;
		}

		private void InitializeComponent()
		{
			this.labelTabelle = new Label();
			this.imageComboBoxTabelle = new TypeDescriptionComboBoxTree();
			this.labelEbene = new Label();
			this.imageComboBoxEbene = new TypeDescriptionComboBoxTree();
			this.labelSpalte = new Label();
			this.comboBoxSpalte = new ComboBox();
			this.labelSpalte2 = new Label();
			this.comboBoxSpalte2 = new ComboBox();
			this.SuspendLayout();
			this.labelTabelle.AutoSize = true;
			this.labelTabelle.Location = new System.Drawing.Point(3, 6);
			this.labelTabelle.Name = "labelTabelle";
			this.labelTabelle.Text = "Tabelle:";
			this.imageComboBoxTabelle.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.imageComboBoxTabelle.Location = new System.Drawing.Point(100, 3);
			this.imageComboBoxTabelle.Name = "imageComboBoxTabelle";
			this.imageComboBoxTabelle.Size = new System.Drawing.Size(290, 21);
			this.imageComboBoxTabelle.SelectedItemChanged += new EventHandler(this.OnSelectionChanged);
			this.labelEbene.AutoSize = true;
			this.labelEbene.Location = new System.Drawing.Point(3, 33);
			this.labelEbene.Name = "labelEbene";
			this.labelEbene.Text = "Kartenebene:";
			this.imageComboBoxEbene.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.imageComboBoxEbene.Location = new System.Drawing.Point(100, 30);
			this.imageComboBoxEbene.Name = "imageComboBoxEbene";
			this.imageComboBoxEbene.Size = new System.Drawing.Size(290, 21);
			this.imageComboBoxEbene.SelectedItemChanged += new EventHandler(this.OnSelectionChanged);
			this.labelSpalte.AutoSize = true;
			this.labelSpalte.Location = new System.Drawing.Point(3, 60);
			this.labelSpalte.Name = "labelSpalte";
			this.labelSpalte.Text = "Zuordnungsspalte:";
			this.comboBoxSpalte.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.comboBoxSpalte.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBoxSpalte.Location = new System.Drawing.Point(100, 57);
			this.comboBoxSpalte.Name = "comboBoxSpalte";
			this.comboBoxSpalte.Size = new System.Drawing.Size(290, 21);
			this.comboBoxSpalte.SelectedIndexChanged += new EventHandler(this.OnSelectionChanged);
			this.labelSpalte2.AutoSize = true;
			this.labelSpalte2.Location = new System.Drawing.Point(3, 87);
			this.labelSpalte2.Name = "labelSpalte2";
			this.labelSpalte2.Text = "Nach-Spalte:";
			this.labelSpalte2.Visible = false;
			this.comboBoxSpalte2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.comboBoxSpalte2.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBoxSpalte2.Location = new System.Drawing.Point(100, 84);
			this.comboBoxSpalte2.Name = "comboBoxSpalte2";
			this.comboBoxSpalte2.Size = new System.Drawing.Size(290, 21);
			this.comboBoxSpalte2.Visible = false;
			this.comboBoxSpalte2.SelectedIndexChanged += new EventHandler(this.OnSelectionChanged);
			this.Controls.Add(this.comboBoxSpalte2);
			this.Controls.Add(this.labelSpalte2);
			this.Controls.Add(this.comboBoxSpalte);
			this.Controls.Add(this.labelSpalte);
			this.Controls.Add(this.imageComboBoxEbene);
			this.Controls.Add(this.labelEbene);
			this.Controls.Add(this.imageComboBoxTabelle);
			this.Controls.Add(this.labelTabelle);
			this.Name = "PageMapBasedAnalysisSettings";
			this.Size = new System.Drawing.Size(393, 298);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// For a relational analysis (IRelationalMapbasedAnalysis): the column of the target areas is
		/// chosen as well.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public bool Relational
		{
			get { return m_relational; }
			// Shows or hides the target-area column together with its label.
			set { labelSpalte2.Visible = comboBoxSpalte2.Visible = m_relational = value; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public IEMEditingController AnalysisEditingController
		{
			get { return m_editController; }
			set
			{
				m_editController = value;
				if (m_editController == null)
					return;
				// Assigning the data sources can raise selection events; the counter keeps them
				// from writing into the settings.
				m_updating++;
				try
				{
					imageComboBoxTabelle.DataSource = m_editController.GetTables().ToList();
					imageComboBoxEbene.DataSource = m_editController.GetLayers().ToList();
				}
				finally
				{
					m_updating--;
				}
			}
		}

		public AnalysisEditSettings CreateInitialSettings()
		{
			return new MapBasedAnalysisEditSettings();
		}

		AnalysisEditSettings IPageAnalysisSettings.Settings
		{
			get { return Settings; }
			set { Settings = value as MapBasedAnalysisEditSettings; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public MapBasedAnalysisEditSettings Settings
		{
			get { return m_settings; }
			set
			{
				// Null is refused here, so after a successful set TakeOverSelection has an object
				// to write into.
				if (value == null)
					throw new ArgumentNullException(nameof(value));
				m_settings = value;
				m_updating++;
				try
				{
					imageComboBoxTabelle.SelectedItem = value.DataSource;
					// The column lists are refilled from the new table before a stored column can
					// be selected in them.
					FillColumns();
					var def = value.AnalyseGeocoderDefinition as MapBoundGeocoderDefinition;
					if (def != null)
					{
						imageComboBoxEbene.SelectedItem = def.Layer;
						if (def.BoundColumn != null)
							comboBoxSpalte.SelectColumn(def.BoundColumn);
					}
					var def2 = value.AnalyseGeocoderDefinition2 as MapBoundGeocoderDefinition;
					// The target column is loaded whether or not the page is relational.
					if (def2?.BoundColumn != null)
						comboBoxSpalte2.SelectColumn(def2.BoundColumn);
				}
				finally
				{
					m_updating--;
				}
			}
		}

		/// <summary>
		/// Selects the first table and layer when nothing is chosen yet, and takes the choice over.
		/// </summary>
		public void PreselectItems()
		{
			if (m_editController == null)
				return;
			m_updating++;
			try
			{
				if (imageComboBoxTabelle.SelectedItem == null)
					imageComboBoxTabelle.SelectedItem = m_settings?.DataSource ?? m_editController.GetTables().FirstOrDefault();
				if (imageComboBoxEbene.SelectedItem == null)
					imageComboBoxEbene.SelectedItem = m_editController.GetLayers().FirstOrDefault();
				FillColumns();
			}
			finally
			{
				m_updating--;
			}
			// Runs after the counter is lowered again, so the preselection is written into the
			// settings.
			TakeOverSelection();
		}

		private IDataSource SelectedTable
		{
			get { return imageComboBoxTabelle.SelectedItem.ToDataSource(); }
		}

		private void FillColumns()
		{
			// Both column lists always show the columns of the same table.
			var ds = imageComboBoxTabelle.SelectedItem == null ? null : SelectedTable;
			comboBoxSpalte.FillDataColumns(ds?.Columns.Cast<Column>());
			comboBoxSpalte2.FillDataColumns(ds?.Columns.Cast<Column>());
		}

		private void OnSelectionChanged(object sender, EventArgs e)
		{
			if (m_updating > 0)
				return;
			// A new table changes the available columns, so the column lists are refilled first
			// while their own change events are muted.
			if (sender == imageComboBoxTabelle)
			{
				m_updating++;
				try
				{
					FillColumns();
				}
				finally
				{
					m_updating--;
				}
			}
			TakeOverSelection();
		}

		/// <summary>
		/// Writes table, layer and column into the settings as map-bound geocoder definition.
		/// </summary>
		private void TakeOverSelection()
		{
			// Without a settings object a user choice is not stored.
			if (m_settings == null)
				return;
			m_settings.DataSource = imageComboBoxTabelle.SelectedItem as ILTComponent;
			var lyr = imageComboBoxEbene.SelectedItem as GeographicLayer;
			var col = comboBoxSpalte.SelectedItem as Column;
			// Any missing part clears the definition, and validation then rejects the page.
			if (m_settings.DataSource == null || lyr == null || col == null)
			{
				m_settings.AnalyseGeocoderDefinition = null;
				return;
			}
			// Each change builds a fresh definition, which the controller receives before it is
			// stored.
			var def = new MapBoundGeocoderDefinition();
			def.DataSource = m_settings.DataSource;
			def.Layer = lyr;
			def.BoundColumn = col;
			m_editController?.EnsureExistsRowValue(def);
			m_settings.AnalyseGeocoderDefinition = def;
			var col2 = comboBoxSpalte2.SelectedItem as Column;
			// The second definition shares the first one's table and layer and differs only in
			// column. It is null on a non-relational page or when no target column is chosen.
			m_settings.AnalyseGeocoderDefinition2 = !Relational || col2 == null ? null
				: new MapBoundGeocoderDefinition { DataSource = def.DataSource, Layer = lyr, BoundColumn = col2 };
		}

		protected override bool OnPageValidating()
		{
			if (base.OnPageValidating() == false)
				return false;
			var def = m_settings?.AnalyseGeocoderDefinition as MapBoundGeocoderDefinition;
			// Relational pages also need the second definition, that is, a chosen target column.
			if (m_settings?.DataSource == null || def == null || def.Layer == null || def.BoundColumn == null
				|| (Relational && m_settings.AnalyseGeocoderDefinition2 == null))
			{
				MessageBox.Show(this, Analysen_PropertyPages_Resources.Err_EinstellungenPruefen, ParentWizard?.Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
			return true;
		}
	}
}
