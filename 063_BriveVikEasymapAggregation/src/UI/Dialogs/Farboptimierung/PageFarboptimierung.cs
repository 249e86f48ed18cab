/*
 * Edits the color optimization options in a wizard page. Three radio buttons choose the mode, and
 * ModusChanged shows the matching card of cardLayoutPanel1: HLS sliders, a custom color grid, or a
 * choice of superior level. The Options getter writes the current control state back into the
 * stored options object, and the setter pushes an object into the controls. The custom color set
 * lives in dataGridView1 as one color cell per row. Those rows can be edited, moved, loaded from
 * or saved to palette files, or regenerated from the HLS sliders. Hierarchical mode is enabled on
 * each page activation only when a superior structure is set.
 */
using BriveVik.Classify.WinForms.UI;
using BriveVik.Common;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;
using BriveVik.Drawing;
using BriveVik.Easymap.Aggregation.Commands;
using BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.Pages.Naming;
using BriveVik.Maps.Aggregation.Algorithms;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Providers;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using static System.Windows.Forms.WinFormsUI_System_Extensions;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Easymap.Aggregation.UI.Dialogs.Farboptimierung
{
	public partial class PageFarboptimierung : WizardPage
	{
		#region Instanz-Variablen
		/// <summary>
		/// The Options setter must run before the getter, because the getter writes into this
		/// instance and returns it.
		/// </summary>
		private FarboptimierungOptionen m_optionen;
		private AggregationStructure m_struktur;
		private AggregationStructure m_ueberStruktur;
		private IEnumerable<AggregationStructure> _ueberStrukturen;
		#endregion // Instanz-Variablen

		#region Konstruktoren, Destruktor, Initialisierungen
		public PageFarboptimierung()
		{
			this.InitializeComponent();

			dataGridView1.DefaultDataError();
			// Selects the card for the initial radio state; the designer checks rbBunt, so the HLS
			// card is shown first.
			this.ModusChanged( this, EventArgs.Empty );
			this.CaptionXamlImageDefinition = Command_Resources.FarboptimierungXaml;
			// Tabs are hidden only at run time, so the designer still lets each card be edited.
			if(!base.DesignMode) {
				cardLayoutPanel1.HideTabs();
			}
		}
		#endregion // Konstruktoren, Destruktor, Initialisierungen

		#region Eigenschaften
		public FarboptimierungOptionen Options
		{
			get
			{
				// Slider positions 0..255 map to 0..1, e.g. 128 gives about 0.502.
				m_optionen.Luminance = (float)sliderHelligkeit.Value / 255;
				m_optionen.Saturation = (float)sliderSaettigung.Value / 255;

				if(rbHierarchisch.Checked) {
					m_optionen.Typ = FarboptimierungOptionen.Optimierungstyp.Hierarchisch;
				} else if(rbBunt.Checked) {
					m_optionen.Typ = FarboptimierungOptionen.Optimierungstyp.Bunt;
				} else {
					m_optionen.Typ = FarboptimierungOptionen.Optimierungstyp.Farbsatz;
				}

				if(rbFarbsatzOptBalancePriority.Checked) {
					m_optionen.FarbsatzGenerateColorsMode = FarboptimierungOptionen.FarbsatzGenerateColorsModes.BalancePriority;
				} else {
					m_optionen.FarbsatzGenerateColorsMode = FarboptimierungOptionen.FarbsatzGenerateColorsModes.LowIndexPriority;
				}

				// The color range is read from the grid rows in their displayed order.
				m_optionen.ColorRange = Farbsatz;
				return m_optionen;
			}
			set
			{
				m_optionen = value;
				// Luminance and Saturation must lie in 0..1, or the TrackBar rejects the value;
				// the cast truncates, so 0.5 becomes 127.
				sliderHelligkeit.Value = (int)(m_optionen.Luminance * 255.0f);
				sliderSaettigung.Value = (int)(m_optionen.Saturation * 255.0f);
				switch(m_optionen.Typ) {
					case FarboptimierungOptionen.Optimierungstyp.Hierarchisch:
						rbHierarchisch.Checked = true;
						break;
					case FarboptimierungOptionen.Optimierungstyp.Bunt:
						rbBunt.Checked = true;
						break;
					case FarboptimierungOptionen.Optimierungstyp.Farbsatz:
						rbFarbsatz.Checked = true;
						break;
				}
				switch(m_optionen.FarbsatzGenerateColorsMode) {
					case FarboptimierungOptionen.FarbsatzGenerateColorsModes.LowIndexPriority:
						rbFarbsatzOptLowIndexPriority.Checked = true;
						break;
					case FarboptimierungOptionen.FarbsatzGenerateColorsModes.BalancePriority:
						rbFarbsatzOptBalancePriority.Checked = true;
						break;
				}

				Farbsatz = m_optionen.ColorRange;

				// Called explicitly because checking an already checked radio button raises no
				// CheckedChanged, so the card would otherwise stay stale.
				this.ModusChanged( this, EventArgs.Empty );
			}
		}

		public AggregationStructure Struktur
		{
			get { return m_struktur; }
			set
			{
				m_struktur = value;
				this.FormatLabels();
			}
		}

		public AggregationStructure UeberStruktur
		{
			get { return m_ueberStruktur; }
			set
			{
				m_ueberStruktur = value;
				this.FormatLabels();

				cbUebergeordneteEbene.SelectedItem = value;
				// Repaints the hierarchical preview for the new superior structure.
				panelFarbbeispiel1.Invalidate();
			}
		}

		public IEnumerable<AggregationStructure> UeberStrukturen
		{
			get { return _ueberStrukturen; }
			set
			{
				_ueberStrukturen = value;
				cbUebergeordneteEbene.DataSource = value;

				// The combo and its label are enabled only for a non-null, non-empty list.
				var any = value != null && !value.IsEmpty();
				cbUebergeordneteEbene.Enabled = any;
				labelUebergeordneteEbene.Enabled = any;
			}
		}

		private void cbUebergeordneteEbene_SelectedItemChanged( object sender, EventArgs e )
		{
			var item = cbUebergeordneteEbene.SelectedItem as AggregationStructure;
			// A null selection is ignored, so the previous superior structure stays in place.
			if(item != null) {
				this.UeberStruktur = item;
			}
		}

		void FormatLabels()
		{
			// Without a structure the labels keep their unformatted text.
			if(Struktur == null) {
				return;
			}

			labelRbFrei.SetParameters(
				Struktur.GetEntityName( EntityNameArgs.Plural ),
				Struktur.GetEntityName( EntityNameArgs.Plural )
			);
			labelRbBenutzerdefiniert.SetParameters(
				Struktur.GetEntityName( EntityNameArgs.Plural ),
				Struktur.GetEntityName( EntityNameArgs.Plural )
			);
			// Falls back to a localized text when no superior structure is set; otherwise it uses
			// the dative plural of its entity name.
			var ueber = (UeberStruktur == null)
				? locTxUebergeordneteGebieteDat.Value
				: DistrictNaming.Instance.GetDativPlural( UeberStruktur.GetEntityName( EntityNameArgs.Plural ) );
			labelRbHierarchisch.SetParameters(
				Struktur.GetEntityName( EntityNameArgs.Plural ),
				ueber, ueber
			);
		}

		void EnableControls()
		{
			this.rbHierarchisch.Enabled = (UeberStruktur != null);
			labelRbHierarchisch.Enabled = rbHierarchisch.Enabled;
			// Falls back to Bunt when hierarchical mode is checked but unavailable; the
			// CheckedChanged event then switches the card.
			if(!rbHierarchisch.Enabled && rbHierarchisch.Checked) {
				rbBunt.Checked = true;
			}
		}
		#endregion // Eigenschaften

		#region Properties
		Drawing.Color[] Farbsatz
		{
			get
			{
				List<Drawing.Color> ret = new List<Drawing.Color>();
				foreach(DataGridViewRow g in dataGridView1.Rows) {
					// Each cell must hold a Drawing.Color for this cast; an empty grid yields an
					// empty array.
					ret.Add( (Drawing.Color)g.Cells[0].Value );
				}
				return ret.ToArray();
			}

			set
			{
				// Existing rows are cleared first, so the grid holds exactly the given colors in
				// order.
				dataGridView1.Rows.Clear();
				foreach(var col in value) {
					int i = dataGridView1.Rows.Add();
					dataGridView1.Rows[i].Cells[0].Value = col;
				}
			}
		}
		#endregion // Properties

		#region Ereignis-Handler
		void ModusChanged( object sender, EventArgs e )
		{
			if(rbBunt.Checked) {
				cardLayoutPanel1.SelectedTab = tabPageHLSEinstellung;
			} else if(rbHierarchisch.Checked) {
				cardLayoutPanel1.SelectedTab = tabPageHierarchisch;
			} else {
				cardLayoutPanel1.SelectedTab = tabPageBenutzerdefinierteFarben;
			}
		}

		private void label5_Click( object sender, EventArgs e )
		{
		}

		private void toolStripButtonUserColorsAdd_Click( object sender, EventArgs e )
		{
			// The default fill for the next index is used, so adding to 3 rows takes the fill for
			// index 3.
			var brush = AggregationStructure.GetDefaultAggregateFill( dataGridView1.Rows.Count );
			dataGridView1.Rows.Add(
				new object[] { brush.GetRepresentativeColor() }
			);
		}

		private void toolStripButtonUserColorsDeleteSelected_Click( object sender, EventArgs e )
		{
			// The selection is copied first because removing rows changes SelectedRows during the
			// loop.
			List<DataGridViewRow> selected = new List<DataGridViewRow>( dataGridView1.SelectedRows.Cast<DataGridViewRow>() );
			foreach(var sel in selected) {
				dataGridView1.Rows.Remove( sel );
			}
		}

		private void toolStripButtonUserColorsMoveUp_Click( object sender, EventArgs e )
		{
			List<DataGridViewRow> selected = new List<DataGridViewRow>( dataGridView1.SelectedRows.Cast<DataGridViewRow>() );
			selected.Reverse();
			foreach(var sel in selected) {
				var i = sel.Index;
				// Each selected row moves up one place by being removed and reinserted; a row at
				// index 0 stays where it is. The rows are selected again afterwards.
				if(i != 0) {
					dataGridView1.Rows.Remove( sel );
					dataGridView1.Rows.Insert( i - 1, sel );
				}
			}
			foreach(var sel in selected) {
				sel.Selected = true;
			}
		}

		private void toolStripButtonUserColorsMoveDown_Click( object sender, EventArgs e )
		{
			var selected = new List<DataGridViewRow>( dataGridView1.SelectedRows.Cast<DataGridViewRow>() );
			foreach(var sel in selected) {
				var i = sel.Index;
				// The last row cannot move further down and is left in place.
				if(i < dataGridView1.Rows.Count - 1) {
					dataGridView1.Rows.Remove( sel );
					dataGridView1.Rows.Insert( i + 1, sel );
				}
			}
			foreach(var sel in selected) {
				sel.Selected = true;
			}
		}

		private void toolStripButtonUserColorsGenerate_Click( object sender, EventArgs e )
		{
			// Shows button1 and the HLS card so the user can set luminance and saturation;
			// button1_Click then fills the grid.
			button1.Visible = true;
			cardLayoutPanel1.SelectedTab = tabPageHLSEinstellung;
		}

		private void toolStripButtonUserColorsSave_Click( object sender, EventArgs e )
		{
			var dlg = new SaveFileDialog();
			dlg.Filter = localizedTextFilterPaletten.Value;
			dlg.AddExtension = true;
			dlg.OverwritePrompt = true;
			dlg.RestoreDirectory = true;
			if(dlg.ShowDialog( this ) == System.Windows.Forms.DialogResult.OK) {
				PalFile.SaveToFile( dlg.FileName, this.Farbsatz );
			}
		}

		private void toolStripButtonUserColorsLoad_Click( object sender, EventArgs e )
		{
			var dlg = new PalFileBrowserDialog();
			dlg.Folder = BriveVik.Common.GarlaRio.CommonPaths.PalettePath;
			var res = dlg.ShowDialog( this );
			if(res == DialogResult.OK) {
				try {
					// If loading throws, the assignment never happens and the grid keeps its
					// colors; the error is displayed instead.
					this.Farbsatz = PalFile.LoadFromFile( dlg.SelectedFile );
				} catch(Exception ex) {
					TraceHelper.DisplayError( this.ToIWindow(), ex );
				}
			}
		}

		private void button1_Click( object sender, EventArgs e )
		{
			foreach(DataGridViewRow row in dataGridView1.Rows)
			{
				// Hues are spread evenly by integer division: with 4 rows, z is 0, 63, 127 and
				// 191. Each row reads the current slider values through Options.
				var z = (row.Index * 255) / dataGridView1.RowCount;
				var newColor = Drawing.Color.FromHLS( z, this.Options.Luminance, this.Options.Saturation );
				row.Cells[0].Value = newColor;
			}
			// Returns to the custom color card and hides the generate button again.
			cardLayoutPanel1.SelectedTab = tabPageBenutzerdefinierteFarben;
			button1.Visible = false;
		}

		private void HLSChanged( object sender, EventArgs e )
		{
			// Any slider or number box change repaints the HLS preview panel.
			panel1.Refresh();
		}

		#endregion // Ereignis-Handler

		#region Methoden
		protected override void OnPageActivating()
		{
			base.OnPageActivating();
			// Rechecked on every activation because UeberStruktur may have changed since the page
			// was last shown.
			this.EnableControls();
		}
		#endregion // Methoden
	}
}
