/*
 * Settings page for the geocoder chooser that builds address geocoders. It holds a combo box of
 * tables taken from the editing controller and a property grid over an AdressGeocodeSettings
 * object. Changing either one raises GeocoderChanged. The Geocoder getter hands out a new
 * AdressGeocoder with a clone of the grid's settings, and the setter clones incoming settings into
 * the grid, so the page and the geocoders it hands out do not share a settings instance. The table
 * is the only thing checked. Map and the map label and flag are just stored.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.UIElements;
using BriveVik.Data.Common;
using BriveVik.Easymap.App.Geocoder.AnalysisGeocoder;
using BriveVik.Easymap.Controls.Kopplung.EditController;
using BriveVik.Easymap.Controls.Kopplung.GeocoderChooser.UI;
using BriveVik.Maps.Analysis.Recordbased.Geocoder;
using BriveVik.Maps.Services.Geocoding.AdressGeocoding;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.App.Kopplung.UI
{
	/// <summary>
	/// Settings page of the address geocoder in the geocoder chooser: the table and the address
	/// settings (which columns hold street, postcode, town ...), edited in a property grid.
	/// </summary>
	[ToolboxItem(false)]
	public class AdressGeocoderSettingsPage : UserControl, IGeocoderSettingsPage
	{
		private readonly Label m_labelTabelle;
		private readonly ComboBox m_comboTabelle;
		private readonly PropertyGrid m_grid;
		private IEMEditingController m_editingController;
		/// <summary>
		/// The object the grid edits; the Geocoder setter replaces it.
		/// </summary>
		private AdressGeocodeSettings m_settings = new AdressGeocodeSettings();

		public AdressGeocoderSettingsPage()
		{
			m_labelTabelle = new Label { Text = "Tabelle:", Dock = DockStyle.Top, AutoSize = true };
			m_comboTabelle = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
			m_grid = new PropertyGrid { Dock = DockStyle.Top, Height = 220, ToolbarVisible = false, HelpVisible = false };
			// A control docked to the top and added later ends up higher, so this order shows the
			// label, then the combo box, then the grid from top to bottom.
			Controls.Add(m_grid);
			Controls.Add(m_comboTabelle);
			Controls.Add(m_labelTabelle);
			MinimumSize = new System.Drawing.Size(300, 260);
			m_grid.SelectedObject = m_settings;
			// Selections made in code, as in FillControls, also raise GeocoderChanged through this
			// handler.
			m_comboTabelle.SelectedIndexChanged += (s, e) => RaiseGeocoderChanged();
			m_grid.PropertyValueChanged += (s, e) => RaiseGeocoderChanged();
		}

		public event EventHandler GeocoderChanged;

		private void RaiseGeocoderChanged()
		{
			GeocoderChanged?.Invoke(this, EventArgs.Empty);
		}

		public Type GetGeocoderType()
		{
			return typeof(AdressGeocoder);
		}

		[DefaultValue(null)]
		public IEMEditingController EditingController
		{
			get { return m_editingController; }
			set
			{
				// Setting the same controller again does not refill the combo box.
				if (m_editingController == value) return;
				m_editingController = value;
				FillControls();
			}
		}

		public void FillControls()
		{
			// The current table is remembered before clearing and is chosen again if the
			// controller still offers it; otherwise the first table is chosen. With no tables
			// nothing is selected. A table added only through the Table setter is dropped here
			// unless the controller offers it.
			object current = Table;
			m_comboTabelle.Items.Clear();
			IEnumerable<object> tables = m_editingController?.GetTables() ?? Enumerable.Empty<object>();
			foreach (object t in tables)
				m_comboTabelle.Items.Add(t);
			if (current != null && m_comboTabelle.Items.Contains(current))
				m_comboTabelle.SelectedItem = current;
			else if (m_comboTabelle.Items.Count > 0)
				m_comboTabelle.SelectedIndex = 0;
		}

		/// <summary>
		/// A new address geocoder with the shown settings, or null without a table.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IGeocoderComponent Geocoder
		{
			get
			{
				// Without a table no geocoder is built. The clone keeps later grid edits out of
				// the returned geocoder.
				if (Table == null) return null;
				return new AdressGeocoder { GeocodeSettings = (AdressGeocodeSettings)m_settings.Clone() };
			}
			set
			{
				var ag = value as AdressGeocoder;
				// A value that is not an AdressGeocoder, or has no settings, leaves the current
				// settings in place.
				if (ag?.GeocodeSettings == null) return;
				m_settings = (AdressGeocodeSettings)ag.GeocodeSettings.Clone();
				m_grid.SelectedObject = m_settings;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object Table
		{
			get { return m_comboTabelle.SelectedItem; }
			set
			{
				// A table the controller did not offer is added so that it can be selected.
				if (value != null && !m_comboTabelle.Items.Contains(value))
					m_comboTabelle.Items.Add(value);
				m_comboTabelle.SelectedItem = value;
			}
		}

		/// <summary>
		/// Addresses need no map; the value is only kept.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public GeographicArea Map { get; set; }

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string LabelTabelleText
		{
			get { return m_labelTabelle.Text; }
			set { m_labelTabelle.Text = value; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool AllowChangeTable
		{
			get { return m_comboTabelle.Enabled; }
			set
			{
				// The label is greyed together with the combo box.
				m_comboTabelle.Enabled = value;
				m_labelTabelle.Enabled = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string LabelKarteText { get; set; }

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool AllowChangeMap { get; set; }

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Predicate<Column> ColumnFilter { get; set; }

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public UITypeDescriptor TableDescriptor { get; set; }

		public GeocoderSettingsState GetGeocoderSettingsState()
		{
			var state = new GeocoderSettingsState();
			// A missing table is the only case marked invalid; otherwise the state keeps its
			// defaults.
			if (Table == null)
			{
				state.State = GeocoderSettingsStates.Invalid;
				state.ErrorMessage = "Keine Tabelle ausgewählt";
			}
			return state;
		}

		protected override void Dispose(bool disposing)
		{
			// Drops subscribers so the page no longer calls them after disposal.
			if (disposing) GeocoderChanged = null;
			base.Dispose(disposing);
		}
	}
}
