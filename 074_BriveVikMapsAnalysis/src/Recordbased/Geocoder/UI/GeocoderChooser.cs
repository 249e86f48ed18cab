/*
 * Wraps two geocoder settings pages, one for map objects and one for latitude/longitude, in a card
 * panel and lets the user pick one with two radio buttons or a switch button. The radio buttons
 * decide which page the public getters (Table, Geocoder, GetAssociatedMap, GeocoderSettingsOk)
 * read from, while most setters push the same value to both pages so they stay aligned. When a
 * radio button is checked, the visible card changes and the table and map are copied over from the
 * other page. Requests from the pages for data sources, layers and maps are forwarded to this
 * control's own events, and every change on either page is re-raised as GeocoderChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.UIElements;
using BriveVik.Maps.Analysis.Recordbased.Geocoder;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Data.Common;



namespace BriveVik.Maps.Analysis.Recordbased.Geocoder.UI {
    public partial class GeocoderChooser : AutoScaleUserControl {
        /// <summary>
        /// Holds the designer's button caption so SetButtonText can restore it when the map object
        /// page is shown again.
        /// </summary>
        private string m_buttonSwitchGeocoderInitialText;
        /// <summary>
        /// Kept here only so the getter can return it; the pages receive their own copy in the
        /// setter.
        /// </summary>
        private Predicate<Column> m_colFilter;
        private UITypeDescriptor m_tableDescriptor = UITypeDescriptor.Default;

        public GeocoderChooser() {
            InitializeComponent();

            // This must run before the radio button is checked below, because that check leads to
            // SetButtonText, which would otherwise write null into the button.
            m_buttonSwitchGeocoderInitialText = buttonSwitchGeocoder.Text;
            if (!DesignMode) {
                cardLayoutPanelGeocoders.HideTabs();
            }

            // Attached before the first page switch so that page events are already forwarded once
            // the control starts reacting.
            AttachGeocoderPageEvents();

            // Checking fires rbMapObjectGeocoder_CheckedChanged, which selects card 0, sets the
            // button text and copies the lat/lon page's table and map into the map object page.
            rbMapObjectGeocoder.Checked = true;

            ApplyAutoScaleModeFont(typeof(GeocoderChooser));
        }

        protected override AutoScaleMode DefaultAutoScaleMode {
            get { return AutoScaleMode.Inherit; }
        }

        /// <summary>
        /// Takes the larger of the two pages' minimum sizes in each dimension, so either page fits,
        /// then adds the heights of the top and bottom panels if they are visible. Example: pages
        /// of 300x200 and 250x240 with a visible 40-high top panel and a hidden bottom panel give
        /// 300x280. The setter ignores assignments.
        /// </summary>
        public override Size MinimumSize {
            get {
                int height = Math.Max(panelMapObjectGeocoder.MinimumSize.Height, panelLatLonGeocoder.MinimumSize.Height);
                int width = Math.Max(panelMapObjectGeocoder.MinimumSize.Width, panelLatLonGeocoder.MinimumSize.Width);
                if (panelOben.Visible) {
                    height += panelOben.Height;
                }
                if (panelUnten.Visible) {
                    height += panelUnten.Height;
                }
                return new Size(width, height);
            }
            set { }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string LabelTabelleText {
            // Reads only the map object page; the setter keeps both pages equal when the text is
            // set through this property.
            get { return panelMapObjectGeocoder.LabelTabelleText; }
            set {
                panelMapObjectGeocoder.LabelTabelleText = value;
                panelLatLonGeocoder.LabelTabelleText = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool AllowChangeTable {
            get { return panelMapObjectGeocoder.AllowChangeTable; }
            set {
                panelMapObjectGeocoder.AllowChangeTable = value;
                panelLatLonGeocoder.AllowChangeTable = value;
            }
        }

        private bool m_allowChangeGeocoderType = true;

        /// <summary>
        /// False hides the choice of the geocoder type (the radio buttons on top and the switch
        /// button below), so the geocoder keeps its type.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool AllowChangeGeocoderType {
            get { return m_allowChangeGeocoderType; }
            set {
                m_allowChangeGeocoderType = value;
                // Hiding these panels also lowers MinimumSize, since it only counts the heights of
                // visible panels.
                panelOben.Visible = value;
                panelUnten.Visible = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string LabelKarteText {
            get { return panelMapObjectGeocoder.LabelKarteText; }
            set {
                panelMapObjectGeocoder.LabelKarteText = value;
                panelLatLonGeocoder.LabelKarteText = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool AllowChangeMap {
            get { return panelMapObjectGeocoder.AllowChangeMap; }
            set {
                panelMapObjectGeocoder.AllowChangeMap = value;
                panelLatLonGeocoder.AllowChangeMap = value;
            }
        }

        /// <summary>
        /// CheckedChanged also fires when this button is unchecked, so this handler returns early
        /// unless the button is checked. It brings the table and map over from the lat/lon page so
        /// the choice carries across.
        /// </summary>
        private void rbMapObjectGeocoder_CheckedChanged(object sender, EventArgs e) {
            if (!rbMapObjectGeocoder.Checked) {
                return;
            }
            SwitchToMapObjectGeocoder();
            panelMapObjectGeocoder.Table = panelLatLonGeocoder.Table;
            panelMapObjectGeocoder.Map = panelLatLonGeocoder.Map;
        }

        /// <summary>
        /// Like the handler above, this returns early on uncheck. It copies the table and map from
        /// the map object page.
        /// </summary>
        private void rbLatLonGeocoder_CheckedChanged(object sender, EventArgs e) {
            if (!rbLatLonGeocoder.Checked) {
                return;
            }
            SwitchToLatLonObjectGeocoder();
            panelLatLonGeocoder.Table = panelMapObjectGeocoder.Table;
            panelLatLonGeocoder.Map = panelMapObjectGeocoder.Map;
        }

        /// <summary>
        /// Toggles between card 0 and card 1. This changes only the visible card and the button
        /// text; the radio buttons, which the public getters consult, stay as they were, and no
        /// table or map is copied.
        /// </summary>
        private void buttonSwitchGeocoder_Click(object sender, EventArgs e) {
            if (cardLayoutPanelGeocoders.SelectedIndex == 0) {
                SwitchToLatLonObjectGeocoder();
            } else {
                SwitchToMapObjectGeocoder();
            }
        }

        /// <summary>
        /// Returns the point just below the top panel, offset by the control's vertical padding.
        /// </summary>
        private Point GetGeocoderPanelLocation() {
            return new Point(panelOben.Left, panelOben.Bottom + Padding.Vertical);
        }

        /// <summary>
        /// Card 0 holds the map object page and card 1 the lat/lon page, matching the order in
        /// which the designer adds them to the card panel.
        /// </summary>
        private void SwitchToMapObjectGeocoder() {
            cardLayoutPanelGeocoders.SelectedIndex = 0;
            SetButtonText();
            RaiseGeocoderChanged();
        }

        private void SwitchToLatLonObjectGeocoder() {
            cardLayoutPanelGeocoders.SelectedIndex = 1;
            SetButtonText();
            RaiseGeocoderChanged();
        }

        private void SetButtonText() {
            if (cardLayoutPanelGeocoders.SelectedIndex == 0) {
                buttonSwitchGeocoder.Text = m_buttonSwitchGeocoderInitialText;
            } else {
                // The text for card 1 comes from the localized text component rather than from the
                // designer caption.
                buttonSwitchGeocoder.Text = localizedTextSwitchKeyGeocoder.Value;
            }
        }

        public void FillControls() {
            panelMapObjectGeocoder.FillControls();
            panelLatLonGeocoder.FillControls();
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object Table {
            get {
                // Chooses the page by radio button, not by the visible card.
                if (rbLatLonGeocoder.Checked) {
                    return panelLatLonGeocoder.Table;
                } else {
                    return panelMapObjectGeocoder.Table;
                }
            }
            set {
                // Both pages get the table, so switching pages later keeps it.
                panelMapObjectGeocoder.Table = value;
                panelLatLonGeocoder.Table = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IGeocoder2 Geocoder {
            get {
                if (rbLatLonGeocoder.Checked) {
                    return panelLatLonGeocoder.Geocoder;
                } else {
                    return panelMapObjectGeocoder.Geocoder;
                }
            }
            set {
                // Only LatLonGeocoder and MapObjectGeocoder are handled; null or any other type
                // leaves the control unchanged. Checking the radio button first lets its handler
                // switch cards and copy table and map before the geocoder is assigned, rather than
                // afterwards; if that radio button is already checked, no handler runs and only
                // the geocoder is assigned.
                if (value is LatLonGeocoder) {
                    rbLatLonGeocoder.Checked = true;
                    panelLatLonGeocoder.Geocoder = (LatLonGeocoder)value;
                } else if (value is MapObjectGeocoder) {
                    rbMapObjectGeocoder.Checked = true;
                    panelMapObjectGeocoder.Geocoder = (MapObjectGeocoder)value;
                }
            }
        }

        public Predicate<Column> ColumnFilter {
            get { return m_colFilter; }
            set {
                m_colFilter = value;
                panelMapObjectGeocoder.ColumnFilter = value;
                panelLatLonGeocoder.ColumnFilter = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public UITypeDescriptor TableDescriptor {
            get { return m_tableDescriptor; }
            set {
                m_tableDescriptor = value;
                panelMapObjectGeocoder.TableDescriptor = value;
                panelLatLonGeocoder.TableDescriptor = value;
            }
        }

        public GeographicArea GetAssociatedMap() {
            if (rbLatLonGeocoder.Checked) {
                return panelLatLonGeocoder.GetAssociatedMap();
            } else {
                return panelMapObjectGeocoder.GetAssociatedMap();
            }
        }

        public bool GeocoderSettingsOk {
            get {
                if (rbLatLonGeocoder.Checked) {
                    return panelLatLonGeocoder.GeocoderSettingsOk;
                } else {
                    return panelMapObjectGeocoder.GeocoderSettingsOk;
                }
            }
        }

        /// <summary>
        /// Both pages share one data source handler; only the map object page asks for layers and
        /// only the lat/lon page asks for maps. Changes on either page are forwarded as this
        /// control's GeocoderChanged.
        /// </summary>
        private void AttachGeocoderPageEvents() {
            panelMapObjectGeocoder.AvailableDataSourcesRequested += geocoder_AvailableDataSourcesRequested;
            panelMapObjectGeocoder.AvailableLayersRequested += panelMapObjectGeocoder_AvailableLayersRequested;
            panelMapObjectGeocoder.GeocoderChanged += geocoder_GeocoderChanged;

            panelLatLonGeocoder.AvailableDataSourcesRequested += geocoder_AvailableDataSourcesRequested;
            panelLatLonGeocoder.AvailableMapsRequested += panelLatLonGeocoder_AvailableMapsRequested;
            panelLatLonGeocoder.GeocoderChanged += geocoder_GeocoderChanged;
        }

        /// <summary>
        /// Answers the page's request by raising this control's own AvailableLayersRequested and
        /// passing the result back through the same argument object.
        /// </summary>
        private void panelMapObjectGeocoder_AvailableLayersRequested(object sender, AvailableComponentsRequestedArgs<GeographicLayer> e) {
            e.AvailableComponents = GetAvailableLayers();
        }

        private void panelLatLonGeocoder_AvailableMapsRequested(object sender, AvailableComponentsRequestedArgs<GeographicArea> e) {
            e.AvailableComponents = GetAvailableMaps();
        }

        private void geocoder_AvailableDataSourcesRequested(object sender, AvailableComponentsRequestedArgs<object> e) {
            e.AvailableComponents = GetAvailableDataSources();
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public event EventHandler<AvailableComponentsRequestedArgs<object>> AvailableDataSourcesRequested;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public event EventHandler<AvailableComponentsRequestedArgs<GeographicLayer>> AvailableLayersRequested;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public event EventHandler<AvailableComponentsRequestedArgs<GeographicArea>> AvailableMapsRequested;

        /// <summary>
        /// With no subscriber, an empty array is returned; otherwise whatever the subscriber stored
        /// in the arguments is returned unchanged.
        /// </summary>
        private IEnumerable<GeographicLayer> GetAvailableLayers() {
            if (AvailableLayersRequested == null) {
                return new GeographicLayer[] { };
            }
            var e = new AvailableComponentsRequestedArgs<GeographicLayer>();
            AvailableLayersRequested(this, e);
            return e.AvailableComponents;
        }

        /// <summary>
        /// Without a map subscriber, the maps are derived from the available layers: each layer's
        /// GeographicArea, with duplicates removed. If there is no layer subscriber either, the
        /// result is empty.
        /// </summary>
        private IEnumerable<GeographicArea> GetAvailableMaps() {
            if (AvailableMapsRequested == null) {
                return (from gl in GetAvailableLayers() select gl.GeographicArea).Distinct();
            }
            AvailableComponentsRequestedArgs<GeographicArea> e = new AvailableComponentsRequestedArgs<GeographicArea>();
            this.AvailableMapsRequested(this, e);
            return e.AvailableComponents;
        }

        /// <summary>
        /// Same pattern as GetAvailableLayers: empty array without a subscriber, else the
        /// subscriber's answer.
        /// </summary>
        private IEnumerable<object> GetAvailableDataSources() {
            if (AvailableDataSourcesRequested == null) {
                return new object[] { };
            }
            var e = new AvailableComponentsRequestedArgs<object>();
            AvailableDataSourcesRequested(this, e);
            return e.AvailableComponents;
        }

        /// <summary>
        /// Raised by page switches in this control and by changes reported from either page.
        /// </summary>
        public event EventHandler GeocoderChanged;

        private void RaiseGeocoderChanged() {
            if (GeocoderChanged != null) {
                // Passes null as the event arguments, so handlers must not rely on them.
                GeocoderChanged(this, null);
            }
        }

        /// <summary>
        /// Re-raises a page's change with this control as the sender instead of the page.
        /// </summary>
        private void geocoder_GeocoderChanged(object sender, EventArgs e) {
            RaiseGeocoderChanged();
        }
    }
}
