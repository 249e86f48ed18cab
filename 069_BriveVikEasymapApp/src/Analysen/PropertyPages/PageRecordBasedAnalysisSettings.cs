/*
 * Lets the user choose the table, the map and the geocoding of the records for a record-based
 * analysis, and keeps a RecordBasedAnalysisEditSettings object in step. The editing controller
 * fills the table and map lists and answers the geocoder choosers' requests for tables, maps and
 * layers. Table and map changes are written into the settings at once. The geocodings become
 * coupling definitions only when the page validates, so they reach the settings only when the user
 * leaves the page. In the relational style a second geocoder with from/to headers is shown and
 * both geocodings are required; the counter m_updating mutes the handlers while code sets the
 * controls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.Controls.UIElements;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.Controls.Kopplung.EditController;
using BriveVik.Maps.Analysis.PropertyPages;
using BriveVik.Maps.Analysis.Recordbased.Geocoder;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.App.Analysen.PropertyPages
{
	/// <summary>
	/// Wizard page for the data basis of a record-based analysis: the table, the map it is drawn on and
	/// the geocoding of the records (a second geocoding for relational analyses). Built in code.
	/// </summary>
	public class PageRecordBasedAnalysisSettings : WizardPage, IPageAnalysisSettings
	{
		/// <summary>
		/// How the geocoding part of the page is shown.
		/// </summary>
		public enum GeocoderStyles
		{
			/// <summary>One geocoding for the records.</summary>
			Standard,
			/// <summary>Two geocodings (from / to), for relational analyses.</summary>
			Relational,
		}

		protected ToolTip toolTip1;
		protected Label labelTabelle;
		protected TypeDescriptionComboBoxTree imageComboBoxTabelle;
		protected Label labelKarte;
		protected TypeDescriptionComboBoxTree imageComboBoxKarten;
		protected Panel panelGeocoders;
		protected Panel panelRelationalHdrVon;
		protected PictureBox pictureBoxRelVon;
		protected Label labelVonSpalte;
		protected GeocoderSettingsControl geocoderSettings1;
		protected Panel panelRelationalHdrNach;
		protected PictureBox pictureBox1;
		protected Label labelNachSpalte;
		protected GeocoderSettingsControl geocoderSettings2;
		protected Button btnErweitert;

		/// <summary>
		/// Container that owns the tooltip; it is disposed with the page.
		/// </summary>
		private IContainer components;
		private IAnalysisEditingController m_editController;
		private RecordBasedAnalysisEditSettings m_settings;
		/// <summary>
		/// Standard by default; the constructor applies it, so the relational parts start hidden.
		/// </summary>
		private GeocoderStyles m_geocoderStyle = GeocoderStyles.Standard;
		/// <summary>
		/// Last geocoder assigned through Geocoder; it is returned when the first geocoder control
		/// holds none.
		/// </summary>
		private IGeocoderComponent m_geocoder;
		/// <summary>
		/// Nesting count of code-driven updates; while it is above zero, the table and map handlers
		/// leave the settings alone.
		/// </summary>
		private int m_updating;

		public PageRecordBasedAnalysisSettings()
		{
			InitializeComponent();
			AutoValidate = AutoValidate.EnableAllowFocusChange;
			// Applies the style once, since the designer code leaves the relational parts visible.
			UpdateGeocoderStyle();
		}

		private void InitializeComponent()
		{
			this.components = new Container();
			this.toolTip1 = new ToolTip(this.components);
			this.labelTabelle = new Label();
			this.imageComboBoxTabelle = new TypeDescriptionComboBoxTree();
			this.labelKarte = new Label();
			this.imageComboBoxKarten = new TypeDescriptionComboBoxTree();
			this.panelGeocoders = new Panel();
			this.panelRelationalHdrVon = new Panel();
			this.pictureBoxRelVon = new PictureBox();
			this.labelVonSpalte = new Label();
			this.geocoderSettings1 = new GeocoderSettingsControl();
			this.panelRelationalHdrNach = new Panel();
			this.pictureBox1 = new PictureBox();
			this.labelNachSpalte = new Label();
			this.geocoderSettings2 = new GeocoderSettingsControl();
			this.btnErweitert = new Button();
			this.panelRelationalHdrVon.SuspendLayout();
			this.panelRelationalHdrNach.SuspendLayout();
			((ISupportInitialize)(this.pictureBoxRelVon)).BeginInit();
			((ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.panelGeocoders.SuspendLayout();
			this.SuspendLayout();
			//
			// labelTabelle
			//
			this.labelTabelle.AutoSize = true;
			this.labelTabelle.Location = new System.Drawing.Point(3, 6);
			this.labelTabelle.Name = "labelTabelle";
			this.labelTabelle.Text = "Tabelle:";
			//
			// imageComboBoxTabelle
			//
			this.imageComboBoxTabelle.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.imageComboBoxTabelle.Location = new System.Drawing.Point(100, 3);
			this.imageComboBoxTabelle.Name = "imageComboBoxTabelle";
			this.imageComboBoxTabelle.Size = new System.Drawing.Size(290, 21);
			this.imageComboBoxTabelle.SelectedItemChanged += new EventHandler(this.imageComboBoxTabelle_SelectedItemChanged);
			//
			// labelKarte
			//
			this.labelKarte.AutoSize = true;
			this.labelKarte.Location = new System.Drawing.Point(3, 33);
			this.labelKarte.Name = "labelKarte";
			this.labelKarte.Text = "Karte:";
			//
			// imageComboBoxKarten
			//
			this.imageComboBoxKarten.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.imageComboBoxKarten.Location = new System.Drawing.Point(100, 30);
			this.imageComboBoxKarten.Name = "imageComboBoxKarten";
			this.imageComboBoxKarten.Size = new System.Drawing.Size(290, 21);
			this.imageComboBoxKarten.SelectedItemChanged += new EventHandler(this.imageComboBoxKarten_SelectedItemChanged);
			//
			// panelRelationalHdrVon
			//
			this.panelRelationalHdrVon.Controls.Add(this.labelVonSpalte);
			this.panelRelationalHdrVon.Controls.Add(this.pictureBoxRelVon);
			this.panelRelationalHdrVon.Dock = DockStyle.Top;
			this.panelRelationalHdrVon.Name = "panelRelationalHdrVon";
			this.panelRelationalHdrVon.Size = new System.Drawing.Size(393, 22);
			this.pictureBoxRelVon.Location = new System.Drawing.Point(0, 3);
			this.pictureBoxRelVon.Name = "pictureBoxRelVon";
			this.pictureBoxRelVon.Size = new System.Drawing.Size(16, 16);
			this.labelVonSpalte.AutoSize = true;
			this.labelVonSpalte.Location = new System.Drawing.Point(20, 4);
			this.labelVonSpalte.Name = "labelVonSpalte";
			this.labelVonSpalte.Text = "Von:";
			//
			// geocoderSettings1
			//
			this.geocoderSettings1.Dock = DockStyle.Top;
			this.geocoderSettings1.Name = "geocoderSettings1";
			this.geocoderSettings1.Size = new System.Drawing.Size(393, 270);
			//
			// panelRelationalHdrNach
			//
			this.panelRelationalHdrNach.Controls.Add(this.labelNachSpalte);
			this.panelRelationalHdrNach.Controls.Add(this.pictureBox1);
			this.panelRelationalHdrNach.Dock = DockStyle.Top;
			this.panelRelationalHdrNach.Name = "panelRelationalHdrNach";
			this.panelRelationalHdrNach.Size = new System.Drawing.Size(393, 22);
			this.pictureBox1.Location = new System.Drawing.Point(0, 3);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(16, 16);
			this.labelNachSpalte.AutoSize = true;
			this.labelNachSpalte.Location = new System.Drawing.Point(20, 4);
			this.labelNachSpalte.Name = "labelNachSpalte";
			this.labelNachSpalte.Text = "Nach:";
			//
			// geocoderSettings2
			//
			this.geocoderSettings2.Dock = DockStyle.Top;
			this.geocoderSettings2.Name = "geocoderSettings2";
			this.geocoderSettings2.Size = new System.Drawing.Size(393, 270);
			//
			// panelGeocoders (docked controls are added in reverse order)
			//
			this.panelGeocoders.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.panelGeocoders.AutoScroll = true;
			this.panelGeocoders.Controls.Add(this.geocoderSettings2);
			this.panelGeocoders.Controls.Add(this.panelRelationalHdrNach);
			this.panelGeocoders.Controls.Add(this.geocoderSettings1);
			this.panelGeocoders.Controls.Add(this.panelRelationalHdrVon);
			this.panelGeocoders.Location = new System.Drawing.Point(0, 57);
			this.panelGeocoders.Name = "panelGeocoders";
			this.panelGeocoders.Size = new System.Drawing.Size(393, 210);
			//
			// btnErweitert
			//
			this.btnErweitert.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnErweitert.Location = new System.Drawing.Point(300, 272);
			this.btnErweitert.Name = "btnErweitert";
			this.btnErweitert.Size = new System.Drawing.Size(90, 23);
			this.btnErweitert.Text = "Erweitert...";
			//
			// PageRecordBasedAnalysisSettings
			//
			this.Controls.Add(this.btnErweitert);
			this.Controls.Add(this.panelGeocoders);
			this.Controls.Add(this.imageComboBoxKarten);
			this.Controls.Add(this.labelKarte);
			this.Controls.Add(this.imageComboBoxTabelle);
			this.Controls.Add(this.labelTabelle);
			this.Name = "PageRecordBasedAnalysisSettings";
			this.Size = new System.Drawing.Size(393, 298);
			this.panelRelationalHdrVon.ResumeLayout(false);
			this.panelRelationalHdrVon.PerformLayout();
			this.panelRelationalHdrNach.ResumeLayout(false);
			this.panelRelationalHdrNach.PerformLayout();
			((ISupportInitialize)(this.pictureBoxRelVon)).EndInit();
			((ISupportInitialize)(this.pictureBox1)).EndInit();
			this.panelGeocoders.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Layer types the geocoding may use (empty: all).
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public List<Type> AllowedLayerTypes { get; } = new List<Type>();

		/// <summary>
		/// Layer types the geocoding must not use.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public List<Type> ForbiddenLayerTypes { get; } = new List<Type>();

		/// <summary>
		/// Whether the user may choose the table.
		/// </summary>
		[DefaultValue(true)]
		public bool TableSelectable
		{
			// Read from and written to the combo box itself, so there is no separate field.
			get { return imageComboBoxTabelle.Enabled; }
			set { imageComboBoxTabelle.Enabled = value; }
		}

		/// <summary>
		/// One geocoding or two (relational). Two show the from/to headers and the second geocoder.
		/// </summary>
		[DefaultValue(GeocoderStyles.Standard)]
		public GeocoderStyles GeocoderStyle
		{
			get { return m_geocoderStyle; }
			set
			{
				m_geocoderStyle = value;
				UpdateGeocoderStyle();
			}
		}

		private void UpdateGeocoderStyle()
		{
			// Only visibility changes; the second geocoder keeps its contents when hidden.
			bool rel = m_geocoderStyle == GeocoderStyles.Relational;
			panelRelationalHdrVon.Visible = rel;
			panelRelationalHdrNach.Visible = rel;
			geocoderSettings2.Visible = rel;
		}

		IEMEditingController IPageAnalysisSettings.AnalysisEditingController
		{
			// A controller that is only an IAnalysisEditingController reads back as null through
			// this interface.
			get { return m_editController as IEMEditingController; }
			set { AnalysisEditingController = value; }
		}

		/// <summary>
		/// Offers the tables and maps; an <see cref="IEMEditingController"/> also serves the analysis wizard.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public IAnalysisEditingController AnalysisEditingController
		{
			get { return m_editController; }
			set
			{
				m_editController = value;
				OnEditControllerChanged();
			}
		}

		protected virtual void OnEditControllerChanged()
		{
			// Clearing the controller leaves the lists as they were.
			if (m_editController == null)
				return;
			m_updating++;
			try
			{
				// Assigning the lists can raise selection events; the counter keeps them out of
				// the settings.
				imageComboBoxTabelle.DataSource = m_editController.GetTables().ToList();
				imageComboBoxKarten.DataSource = m_editController.GetMaps().ToList();
				// The geocoder choosers offer the same tables, maps and layers.
				foreach (var gs in new[] { geocoderSettings1, geocoderSettings2 })
				{
					// The handlers read m_editController when a chooser asks, not when they are
					// added, so they follow a controller set later.
					gs.Chooser.AvailableDataSourcesRequested += (s, e) => e.AvailableComponents = m_editController?.GetTables();
					gs.Chooser.AvailableMapsRequested += (s, e) => e.AvailableComponents = m_editController?.GetMaps();
					gs.Chooser.AvailableLayersRequested += (s, e) => e.AvailableComponents = m_editController?.GetLayers();
					// Fills the chooser controls at once from the handlers just added.
					gs.Chooser.FillControls();
				}
			}
			finally
			{
				m_updating--;
			}
		}

		/// <summary>
		/// The chosen table.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public object DataSource
		{
			get { return imageComboBoxTabelle.SelectedItem; }
			set
			{
				// Unlike a user change, this also writes into the settings while the counter is
				// raised.
				imageComboBoxTabelle.SelectedItem = value;
				if (m_settings != null)
					m_settings.DataSource = value as ILTComponent;
			}
		}

		/// <summary>
		/// The map the analysis is drawn on.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public GeographicArea Map
		{
			get { return imageComboBoxKarten.SelectedItem as GeographicArea; }
			set
			{
				imageComboBoxKarten.SelectedItem = value;
				if (m_settings != null)
					m_settings.Map = value;
			}
		}

		/// <summary>
		/// The geocoder chosen in the (first) geocoder settings.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public IGeocoderComponent Geocoder
		{
			// The first control's geocoder is preferred. The stored one covers a value that is not
			// an IGeocoder2 and so never reached the control.
			get { return (geocoderSettings1.Geocoder as IGeocoderComponent) ?? m_geocoder; }
			set
			{
				m_geocoder = value;
				geocoderSettings1.Geocoder = value as IGeocoder2;
			}
		}

		public AnalysisEditSettings CreateInitialSettings()
		{
			return new RecordBasedAnalysisEditSettings();
		}

		AnalysisEditSettings IPageAnalysisSettings.Settings
		{
			get { return Settings; }
			set { Settings = value as RecordBasedAnalysisEditSettings; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public RecordBasedAnalysisEditSettings Settings
		{
			get { return m_settings; }
			set
			{
				if (value == null)
					throw new ArgumentNullException(nameof(value));
				m_settings = value;
				m_updating++;
				try
				{
					// Null values leave the current choice alone, so preselected items survive
					// loading settings that are empty there.
					if (value.DataSource != null)
						imageComboBoxTabelle.SelectedItem = value.DataSource;
					if (value.Map != null)
						imageComboBoxKarten.SelectedItem = value.Map;
				}
				finally
				{
					m_updating--;
				}
			}
		}

		/// <summary>
		/// Selects the first table and map when nothing is chosen yet.
		/// </summary>
		public void PreselectItems()
		{
			if (m_editController == null)
				return;
			// Goes through the DataSource and Map setters, so the choices also reach the settings.
			if (imageComboBoxTabelle.SelectedItem == null)
				DataSource = m_editController.GetTables().FirstOrDefault();
			if (imageComboBoxKarten.SelectedItem == null)
				Map = m_editController.GetMaps().FirstOrDefault();
		}

		private void imageComboBoxTabelle_SelectedItemChanged(object sender, EventArgs e)
		{
			// The geocoders read the columns of the chosen table.
			geocoderSettings1.Chooser.Table = imageComboBoxTabelle.SelectedItem;
			geocoderSettings2.Chooser.Table = imageComboBoxTabelle.SelectedItem;
			if (m_updating > 0 || m_settings == null)
				return;
			// Only user changes reach this line; loading settings does not write them back into
			// themselves.
			m_settings.DataSource = imageComboBoxTabelle.SelectedItem as ILTComponent;
		}

		private void imageComboBoxKarten_SelectedItemChanged(object sender, EventArgs e)
		{
			if (m_updating > 0 || m_settings == null)
				return;
			// Same rule as for the table: only user changes update the settings.
			m_settings.Map = imageComboBoxKarten.SelectedItem as GeographicArea;
		}

		protected override bool OnPageValidating()
		{
			if (base.OnPageValidating() == false)
				return false;

			// A table is needed, and a map unless the map choice is hidden (lat/lon geocoding), and a
			// geocoding of the records (both for relational analyses).
			bool rel = m_geocoderStyle == GeocoderStyles.Relational;
			// The map is only required while its combo box is visible; the second geocoding counts
			// only in the relational style.
			if (DataSource == null || (imageComboBoxKarten.Visible && Map == null)
				|| !geocoderSettings1.Chooser.GeocoderSettingsOk || (rel && !geocoderSettings2.Chooser.GeocoderSettingsOk))
			{
				MessageBox.Show(this, Analysen_PropertyPages_Resources.Err_EinstellungenPruefen, ParentWizard?.Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
			// The chosen geocodings become the settings' coupling definitions, as the factory reads them.
			if (m_settings != null)
			{
				var ctl = m_editController as IEMEditingController;
				// The chooser's own map wins over the page map. For example, chooser map M2 with
				// page map M1 gives M2, and no chooser map gives M1. The match calculator is
				// passed only when the controller is an IEMEditingController.
				m_settings.GeocoderSettings.AnalyseGeocoderDefinition = Kopplung.KopplungHelper.FromGeocoder(geocoderSettings1.Geocoder as IGeocoderComponent, DataSource as ILTComponent, geocoderSettings1.Chooser.GetAssociatedMap() ?? Map, ctl?.MatchCalculator);
				if (rel)
					m_settings.GeocoderSettings2.AnalyseGeocoderDefinition = Kopplung.KopplungHelper.FromGeocoder(geocoderSettings2.Geocoder as IGeocoderComponent, DataSource as ILTComponent, geocoderSettings2.Chooser.GetAssociatedMap() ?? Map, ctl?.MatchCalculator);
			}
			return true;
		}
	}
}
