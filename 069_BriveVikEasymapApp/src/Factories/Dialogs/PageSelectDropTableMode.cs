/*
 * Offers the ways a dropped table can be inserted and builds the matching element factory. The
 * caller sets the source data, columns, target container and document first, because the list of
 * choices is built once, on first use, by ItemsAvailable, RestoreLastSelection or validation.
 * Changing the chosen entry shows or hides the coupling selector. Validation refuses the page when
 * nothing is chosen or a needed coupling is incomplete. The last choice is kept in a static key
 * shared by every instance, so later drops in the same process start from it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.UIElements;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Data.Common;
using BriveVik.Easymap.App.Analysen;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Factories.Dialogs.PageSelectDropTableModeInternals;
using BriveVik.Easymap.App.Kopplung;
using BriveVik.Easymap.App.Kopplung.EditController;
using BriveVik.Easymap.App.Kopplung.UI;
using BriveVik.Easymap.Controls.Kopplung;
using BriveVik.Easymap.Controls.Kopplung.EditController;
using BriveVik.Maps.Analysis.Common.Data;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Special;

namespace BriveVik.Easymap.App.Factories.Dialogs
{
	/// <summary>
	/// Wizard page shown when a table is dropped: chooses what to make of it (a table element, a
	/// diagram, an analysis, a custom object) and, where needed, the coupling of the table. Built in code.
	/// </summary>
	internal class PageSelectDropTableMode : WizardPage
	{
		/// <summary>
		/// Key in the form made by GetKey, shared across all pages of this type.
		/// </summary>
		private static string s_lastSelectionKey;

		private Label labelAuswahl;
		private TypeDescriptionComboBoxTree comboAuswahl;
		private TableKopplungSelector kopplungSelector;

		/// <summary>
		/// Null means the list is not built yet; once built, later changes to the source properties
		/// are not picked up.
		/// </summary>
		private List<object> m_items;

		public PageSelectDropTableMode()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.labelAuswahl = new Label();
			this.comboAuswahl = new TypeDescriptionComboBoxTree();
			this.kopplungSelector = new TableKopplungSelector();
			this.SuspendLayout();
			this.labelAuswahl.AutoSize = true;
			this.labelAuswahl.Location = new System.Drawing.Point(3, 6);
			this.labelAuswahl.Name = "labelAuswahl";
			this.labelAuswahl.Text = "Einfügen als:";
			this.comboAuswahl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.comboAuswahl.Location = new System.Drawing.Point(90, 3);
			this.comboAuswahl.Name = "comboAuswahl";
			this.comboAuswahl.Size = new System.Drawing.Size(300, 21);
			this.comboAuswahl.Descriptor = FactoryAndAnalyseDerivatUITypeDescriptor.Instance;
			this.comboAuswahl.SelectedItemChanged += new EventHandler(this.comboAuswahl_SelectedItemChanged);
			this.kopplungSelector.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.kopplungSelector.EditTableMode = EditTableModes.ShowReadOnly;
			this.kopplungSelector.Location = new System.Drawing.Point(0, 33);
			this.kopplungSelector.Name = "kopplungSelector";
			this.kopplungSelector.Size = new System.Drawing.Size(393, 56);
			this.Controls.Add(this.kopplungSelector);
			this.Controls.Add(this.comboAuswahl);
			this.Controls.Add(this.labelAuswahl);
			this.Name = "PageSelectDropTableMode";
			this.Size = new System.Drawing.Size(393, 120);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public object SourceDataSource { get; set; }

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public IEnumerable<Column> SourceColumns { get; set; }

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public WindowlessContainer InsertInto { get; set; }

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public EMDocument Document { get; set; }

		/// <summary>
		/// Whether anything can be made of the table here. Without, the caption tells why.
		/// </summary>
		public bool ItemsAvailable
		{
			get
			{
				EnsureItems();
				// Setting the caption is a side effect of this getter, so it tells the user why
				// nothing is offered.
				if (m_items.Count == 0)
					Caption = Factories_Resources.CheckSettings;
				return m_items.Count > 0;
			}
		}

		private void EnsureItems()
		{
			if (m_items != null)
				return;
			if (Document != null)
				FactoryAndAnalyseDerivatUITypeDescriptor.InitFactoryList(Document);
			var en = new AvailableFactoriesEnumerator(SourceDataSource, SourceColumns, InsertInto);
			en.Document = Document;
			m_items = en.GetFactories().ToList();
			comboAuswahl.DataSource = m_items;
			// Preselects the first entry so the page never starts with an empty choice when there
			// are entries.
			if (m_items.Count > 0 && comboAuswahl.SelectedItem == null)
				comboAuswahl.SelectedItem = m_items[0];

			if (Document != null)
			{
				// Without a document the coupling selector gets no controller or data source and
				// stays unset.
				kopplungSelector.EditController = new DefaultEditDataLayerController(Document, AnalyseGeocoderDefinitionRanges.All, KopplungTypes.Default);
				kopplungSelector.DataSource = SourceDataSource as ILTComponent;
				kopplungSelector.SelectKopplung(false);
			}
			// Brings the selector's visibility in line with the preselected entry.
			UpdateKopplungVisibility();
		}

		/// <summary>
		/// An analysis with base type name "A" and dimension "B" gives "Analyse:A:B", or
		/// "Analyse:A:" without a dimension. Any other entry is keyed by its type name, so entries
		/// of one type share a key.
		/// </summary>
		private static string GetKey(object item)
		{
			if (item is AnalyseInfoOhneVerarbeitungstyp ai)
				return "Analyse:" + ai.Grundtyp?.Name + ":" + ai.Dimension?.Name;
			if (item is ICustomFakeFactoryStub stub)
				return "Custom:" + stub.Key;
			return item?.GetType().FullName;
		}

		/// <summary>
		/// Selects the entry chosen last time (if it is offered).
		/// </summary>
		public void RestoreLastSelection()
		{
			EnsureItems();
			if (s_lastSelectionKey == null)
				return;
			// With shared keys, the first matching entry wins.
			var item = m_items.FirstOrDefault(_i => GetKey(_i) == s_lastSelectionKey);
			if (item != null)
				comboAuswahl.SelectedItem = item;
		}

		/// <summary>
		/// Remembers the current entry for <see cref="RestoreLastSelection"/>.
		/// </summary>
		public void SaveSelection()
		{
			var item = comboAuswahl.SelectedItem;
			if (item != null)
				s_lastSelectionKey = GetKey(item);
		}

		/// <summary>
		/// Analyses always need a coupling, custom stubs decide for themselves, and anything else
		/// needs none.
		/// </summary>
		private bool RequiresKopplung(object item)
		{
			if (item is AnalyseInfoOhneVerarbeitungstyp)
				return true;
			if (item is ICustomFakeFactoryStub stub)
				return stub.RequiresKopplungDefinition(Document, SourceDataSource as ILTComponent, SourceColumns?.Select(_c => _c.Name)) != RequiresKopplungDefinitionResults.No;
			return false;
		}

		private void UpdateKopplungVisibility()
		{
			kopplungSelector.Visible = RequiresKopplung(comboAuswahl.SelectedItem);
		}

		private void comboAuswahl_SelectedItemChanged(object sender, EventArgs e)
		{
			UpdateKopplungVisibility();
		}

		/// <summary>
		/// The factory for the chosen entry (null if nothing fitting is chosen).
		/// </summary>
		public ElementFactory GetElementFactory()
		{
			var item = comboAuswahl.SelectedItem;
			// A link of the register names no layer; the analysis takes its table and column on the layer of its key in the map
			// dropped on, as the Analysen page binds them (PageMapBasedAnalysisSettings).
			var link = kopplungSelector.KopplungDefinition as StructuralKopplungDefinition;
			// Looks for a geographic layer inside the drop target whose key equals the structural
			// link's geo key.
			var layer = Document?.NodeManager.FindByType<GeographicLayer>(false).FirstOrDefault(_gl => _gl.IsChildOf(InsertInto) && _gl.Key() == link?.GeoKey());
			// A geocoder coupling from the selector takes precedence. Otherwise a structural link
			// is bound to the layer found, and the result is null when neither applies.
			var kopplung = kopplungSelector.KopplungDefinition as IGeocoderKopplungDefinition
				?? (layer == null ? null : new MapBoundGeocoderDefinition { DataSource = link.DataSource, Layer = layer, BoundColumn = link.BoundColumn });
			var ds = SourceDataSource as ILTComponent;

			if (item is AnalyseInfoOhneVerarbeitungstyp ai)
			{
				if (kopplung == null)
					return null;
				// Keeps derivatives whose dimension name matches the entry's, preferring the one
				// marked default over the first.
				var ders = ai.Grundtyp.Derivate.Where(_d => _d.Dimension != null && _d.Dimension.Name == ai.Dimension?.Name).ToArray();
				var derivat = ders.FirstOrDefault(_d => _d.IsDefault) ?? ders.FirstOrDefault();
				if (derivat == null)
					return null;
				var fake = new AnalysisFakeElementFactory();
				fake.Document = Document;
				fake.Derivat = derivat;
				fake.Init(DataInspectionOps.ConsiderAll, kopplung, null, SourceColumns);
				return fake;
			}
			if (item is ICustomFakeFactoryStub stub)
				return stub.CreateFactory(Document, kopplung, ds, SourceColumns?.Select(_c => _c.Name));
			// Plain factories are returned as they are. Any other kind of entry yields null.
			return item as ElementFactory;
		}

		protected override bool OnPageValidating()
		{
			if (base.OnPageValidating() == false)
				return false;
			// A coupling is checked only for entries that require one.
			if (comboAuswahl.SelectedItem == null || (RequiresKopplung(comboAuswahl.SelectedItem) && !kopplungSelector.GeocoderSettingsOk))
			{
				MessageBox.Show(this, Factories_Resources.CheckSettings, ParentWizard?.Title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}
			return true;
		}
	}
}
