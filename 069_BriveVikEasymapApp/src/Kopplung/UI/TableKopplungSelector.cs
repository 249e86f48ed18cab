using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.UIElements;
using BriveVik.Easymap.Controls.Kopplung;
using BriveVik.Easymap.Controls.Kopplung.EditController;
using BriveVik.Maps.Analysis.Recordbased.Geocoder;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.App.Kopplung.UI
{
	/// <summary>
	/// Chooses a table and one of its couplings (how its records are placed on the map) from an
	/// editing controller; a new coupling can be defined with the coupling dialog. Built in code.
	/// </summary>
	public class TableKopplungSelector : UserControl
	{
		private Label labelTabelle;
		private TypeDescriptionComboBoxTree comboTabelle;
		private Label labelKopplung;
		private ComboBox comboKopplung;
		private Button btnKoppeln;

		private IEMEditingController m_editController;
		private EditTableModes m_editTableMode = EditTableModes.Default;
		private GeographicArea m_map;
		private int m_updating;

		public TableKopplungSelector()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.labelTabelle = new Label();
			this.comboTabelle = new TypeDescriptionComboBoxTree();
			this.labelKopplung = new Label();
			this.comboKopplung = new ComboBox();
			this.btnKoppeln = new Button();
			this.SuspendLayout();
			this.labelTabelle.AutoSize = true;
			this.labelTabelle.Location = new System.Drawing.Point(0, 6);
			this.labelTabelle.Name = "labelTabelle";
			this.labelTabelle.Text = "Tabelle:";
			this.comboTabelle.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.comboTabelle.Location = new System.Drawing.Point(90, 3);
			this.comboTabelle.Name = "comboTabelle";
			this.comboTabelle.Size = new System.Drawing.Size(260, 21);
			this.comboTabelle.SelectedItemChanged += new EventHandler(this.comboTabelle_SelectedItemChanged);
			this.labelKopplung.AutoSize = true;
			this.labelKopplung.Location = new System.Drawing.Point(0, 33);
			this.labelKopplung.Name = "labelKopplung";
			this.labelKopplung.Text = "Kopplung:";
			this.comboKopplung.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.comboKopplung.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboKopplung.Location = new System.Drawing.Point(90, 30);
			this.comboKopplung.Name = "comboKopplung";
			this.comboKopplung.Size = new System.Drawing.Size(170, 21);
			this.comboKopplung.FormattingEnabled = true;
			this.comboKopplung.Format += new ListControlConvertEventHandler(this.comboKopplung_Format);
			this.comboKopplung.SelectedIndexChanged += new EventHandler(this.comboKopplung_SelectedIndexChanged);
			this.btnKoppeln.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnKoppeln.Location = new System.Drawing.Point(266, 29);
			this.btnKoppeln.Name = "btnKoppeln";
			this.btnKoppeln.Size = new System.Drawing.Size(84, 23);
			this.btnKoppeln.Text = "Koppeln...";
			this.btnKoppeln.Click += new EventHandler(this.btnKoppeln_Click);
			this.Controls.Add(this.btnKoppeln);
			this.Controls.Add(this.comboKopplung);
			this.Controls.Add(this.labelKopplung);
			this.Controls.Add(this.comboTabelle);
			this.Controls.Add(this.labelTabelle);
			this.MinimumSize = new System.Drawing.Size(250, 56);
			this.Name = "TableKopplungSelector";
			this.Size = new System.Drawing.Size(353, 56);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// Raised when the chosen table changes.
		/// </summary>
		public event EventHandler DataSourceChanged;

		/// <summary>
		/// Raised when the chosen coupling (and so the geocoder) changes.
		/// </summary>
		public event EventHandler GeocoderChanged;

		/// <summary>
		/// Offers the tables and couplings.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public IEMEditingController EditController
		{
			get { return m_editController; }
			set
			{
				m_editController = value;
				FillControls();
			}
		}

		/// <summary>
		/// Whether the table can be chosen, is only shown, or is hidden.
		/// </summary>
		[DefaultValue(EditTableModes.Default)]
		public EditTableModes EditTableMode
		{
			get { return m_editTableMode; }
			set
			{
				m_editTableMode = value;
				comboTabelle.Enabled = value == EditTableModes.Default;
				comboTabelle.Visible = value != EditTableModes.Hide;
				labelTabelle.Visible = value != EditTableModes.Hide;
			}
		}

		/// <summary>
		/// The chosen table.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public ILTComponent DataSource
		{
			get { return comboTabelle.SelectedItem as ILTComponent; }
			set
			{
				if (object.Equals(comboTabelle.SelectedItem, value))
					return;
				m_updating++;
				try
				{
					comboTabelle.SelectedItem = value;
					FillKopplungen();
				}
				finally
				{
					m_updating--;
				}
				DataSourceChanged?.Invoke(this, EventArgs.Empty);
				GeocoderChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// The chosen coupling of the table (null if there is none).
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public IStructuralKopplungDefinition KopplungDefinition
		{
			get { return comboKopplung.SelectedItem as IStructuralKopplungDefinition; }
			set
			{
				m_updating++;
				try
				{
					if (value != null && value.DataSource != null && !object.Equals(comboTabelle.SelectedItem, value.DataSource))
					{
						comboTabelle.SelectedItem = value.DataSource;
						FillKopplungen();
					}
					SelectDefinition(value);
				}
				finally
				{
					m_updating--;
				}
				GeocoderChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// The map given with <see cref="SetGeocoder"/>, else the map of the chosen coupling.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public GeographicArea Map
		{
			get
			{
				if (m_map != null)
					return m_map;
				var def = KopplungDefinition;
				if (def is LatLonGeocoderDefinition)
					return ((LatLonGeocoderDefinition)def).Map;
				return (def as IMapKopplungDefinition)?.Layer?.GeographicArea;
			}
		}

		/// <summary>
		/// True when a table and a valid coupling are chosen.
		/// </summary>
		[Browsable(false)]
		public bool GeocoderSettingsOk
		{
			get
			{
				var def = KopplungDefinition;
				return DataSource != null && def != null && KopplungHelper.IsValid(def);
			}
		}

		/// <summary>
		/// Refills the tables and the couplings from the editing controller.
		/// </summary>
		public void FillControls()
		{
			m_updating++;
			try
			{
				var current = comboTabelle.SelectedItem;
				var tables = m_editController == null ? new List<object>() : m_editController.GetTables().ToList();
				comboTabelle.DataSource = tables;
				if (current != null && tables.Contains(current))
					comboTabelle.SelectedItem = current;
				FillKopplungen();
			}
			finally
			{
				m_updating--;
			}
		}

		private void FillKopplungen()
		{
			var current = comboKopplung.SelectedItem;
			comboKopplung.Items.Clear();
			var ds = DataSource;
			if (m_editController == null || ds == null)
				return;
			foreach (var def in m_editController.GetRowValues().Where(_d => object.Equals(_d.DataSource, ds)))
				comboKopplung.Items.Add(def);
			if (current != null && comboKopplung.Items.Contains(current))
				comboKopplung.SelectedItem = current;
			else if (comboKopplung.Items.Count > 0)
				comboKopplung.SelectedIndex = 0;
		}

		private void SelectDefinition(IStructuralKopplungDefinition def)
		{
			if (def == null)
			{
				comboKopplung.SelectedIndex = -1;
				return;
			}
			var items = comboKopplung.Items.Cast<IStructuralKopplungDefinition>();
			var existing = KopplungHelper.FindEqual(def, items);
			if (existing == null)
			{
				comboKopplung.Items.Add(def);
				existing = def;
			}
			comboKopplung.SelectedItem = existing;
		}

		/// <summary>
		/// Chooses the coupling: the given one (or an equal existing one), else the current or first one
		/// of the table. In browse mode the coupling dialog is shown to choose or define one.
		/// </summary>
		public void SelectKopplung(bool browseMode, IStructuralKopplungDefinition preselect = null)
		{
			FillControls();
			if (preselect != null)
				KopplungDefinition = preselect;
			else if (KopplungDefinition == null && comboKopplung.Items.Count > 0)
				comboKopplung.SelectedIndex = 0;
			if (browseMode)
				ShowKopplungDialog();
		}

		/// <summary>
		/// Chooses the coupling that matches the geocoder for the current table.
		/// </summary>
		public void SetGeocoder(IGeocoderComponent geocoder, GeographicArea map = null)
		{
			m_map = map;
			if (geocoder == null)
			{
				KopplungDefinition = null;
				return;
			}
			var def = KopplungHelper.FromGeocoder(geocoder, DataSource, map, m_editController?.MatchCalculator);
			KopplungDefinition = def;
		}

		/// <summary>
		/// A new geocoder for the chosen coupling (null without one).
		/// </summary>
		public IGeocoderComponent GetGeocoder()
		{
			var def = KopplungDefinition;
			return def == null ? null : KopplungHelper.GetGeocoder(def);
		}

		private void ShowKopplungDialog()
		{
			if (m_editController == null)
				return;
			var forced = m_editTableMode == EditTableModes.Default ? null : DataSource;
			var def = KopplungHelper.ShowAddKopplungUI(FindForm(), m_editController, KopplungDefinition, forced, labelKopplung.Text.TrimEnd(':'), null);
			if (def != null)
			{
				m_editController.EnsureExistsRowValue(def);
				KopplungDefinition = def;
			}
		}

		private void btnKoppeln_Click(object sender, EventArgs e)
		{
			ShowKopplungDialog();
		}

		private void comboTabelle_SelectedItemChanged(object sender, EventArgs e)
		{
			if (m_updating > 0)
				return;
			FillKopplungen();
			DataSourceChanged?.Invoke(this, EventArgs.Empty);
			GeocoderChanged?.Invoke(this, EventArgs.Empty);
		}

		private void comboKopplung_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (m_updating > 0)
				return;
			GeocoderChanged?.Invoke(this, EventArgs.Empty);
		}

		private void comboKopplung_Format(object sender, ListControlConvertEventArgs e)
		{
			var def = e.ListItem as IStructuralKopplungDefinition;
			if (def == null)
				return;
			var gl = (def as IMapKopplungDefinition)?.Layer;
			// A coupling without a layer (a table or structure coupling) is named as the program's coupling lists name it.
			e.Value = gl != null ? gl.Caption : KopplungUITypeDescriptor.Instance.GetTypeDescription(def, noImage: true).Caption;
		}
	}
}
