/*
 * Provides the settings page that configures a LatLonGeocoder by picking a table, a latitude
 * column, a longitude column and, for the default coupling type, a map. Setting EditingController
 * fills the table and map lists. A change of table rebuilds both column lists, and a change of
 * table or map tries to preselect matching columns. Every column pick is passed to the
 * LatLonQualityDisplay, whose mismatch result feeds GetGeocoderSettingsState. The Geocoder
 * property turns the two selected columns into a new LatLonGeocoder, or applies one back by
 * looking up its column names in the current table.
 */
namespace BriveVik.Easymap.Controls.Kopplung.GeocoderChooser.UI
{
    using WindowlessComponents = global::BriveVik.WindowlessComponents;
    using BriveVik.Common;
    using BriveVik.Common.ComponentModel;
    using BriveVik.Common.Controls.Localization;
    using BriveVik.Common.Logging;
    using BriveVik.Common.UIElements;
    using BriveVik.Data.Common;
    using BriveVik.Easymap.Controls.Kopplung.EditController;
    using BriveVik.Easymap.Controls.Kopplung.GeocoderChooser.UI.Controls;
    using BriveVik.Maps.Analysis.Recordbased.Geocoder;
    using BriveVik.WindowlessComponents.Special.Predefined;
    using BriveVik.WindowlessComponents.Special.Predefined.Matching;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    [ToolboxItem(false)]
    public partial class LatLonGeocoderSettings : UserControl , IGeocoderSettingsPage
    {
        IEMEditingController _editingController;

        public LatLonGeocoderSettings()
        {
            this.InitializeComponent();
            // Taken after InitializeComponent so that the MinimumSize set there becomes the value
            // DefaultMinimumSize reports.
            _defaultMinimumSize = MinimumSize;
            TraceHelper.Assert(AutoScaleMode == AutoScaleMode.Inherit, false);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) components.Dispose();
            // Clearing the event drops every subscriber's handler, so a disposed page no longer
            // holds references to them.
            if (disposing) this.GeocoderChanged = null;
            base.Dispose(disposing);
        }

        Size _defaultMinimumSize = Size.Empty;
        protected override Size DefaultMinimumSize { get { return _defaultMinimumSize; } }

        [DefaultValue(null)]
        public IEMEditingController EditingController
        {
            get { return _editingController; }
            set
            {
                // Assigning the same controller again does not refill the lists, so the user's
                // current choices stay as they are.
                if (_editingController == value) return;
                _editingController = value;
                this.FillControls();
            }
        }

        Type IGeocoderSettingsPage.GetGeocoderType() { return typeof(LatLonGeocoder); }

        public void FillControls()
        {
            // GetAvailableDataSources asks the controller for its tables on each call, and
            // FillControls calls it three times: for the data source, for the assertion and for
            // the first item.
            this.imageComboBoxTabelle.DataSource = GetAvailableDataSources();

            TraceHelper.Assert(!GetAvailableDataSources().IsEmpty(), false);

            this.imageComboBoxTabelle.SelectedItem = GetAvailableDataSources().FirstOrDefault();

            // The map box is filled and shown only for the default coupling type. For other types
            // it is hidden, and Map keeps whatever the box last held, which may be nothing.
            if (EditingController != null && EditingController.KopplungController.KopplungType == KopplungTypes.Default)
            {
                this.imageComboBoxKarten.OverrideLabelSkipCategories = 0;
                // The descriptor is set before DataSource so the items are described with one
                // category level skipped from the start.
                this.imageComboBoxKarten.Descriptor = WindowlessComponents.WindowlessComponentTypeDescriptor.Default.SkipCategories(1);
                this.imageComboBoxKarten.DataSource = GetAvailableMaps();
                this.imageComboBoxKarten.SelectedItem = GetAvailableMaps().FirstOrDefault();
            }

            bool vis1 = EditingController != null && EditingController.KopplungController.KopplungType == KopplungTypes.Default;
            this.imageComboBoxKarten.Visible = vis1;
            labelKarte.Visible = vis1;
        }

        #region UI

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string LabelTabelleText
        {
            get { return this.labelTabelle.Text; }

            set { this.labelTabelle.Text = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool AllowChangeTable
        {
            get { return this.imageComboBoxTabelle.Enabled; }

            set
            {
                this.imageComboBoxTabelle.Enabled = value;
                this.labelTabelle.Enabled = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string LabelKarteText
        {
            get { return this.labelKarte.Text; }

            set { this.labelKarte.Text = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool AllowChangeMap
        {
            get { return this.imageComboBoxKarten.Enabled; }

            set
            {
                this.imageComboBoxKarten.Enabled = value;
                this.labelKarte.Enabled = value;
            }
        }

        #endregion

        #region Tabelle

        private IEnumerable<Object> GetAvailableDataSources()
        {
            // Without a controller an empty array is returned, so the table box gets an empty list
            // instead of null.
            if (EditingController == null) return new Object[0];
            return EditingController.GetTables();
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object Table
        {
            get { return this.imageComboBoxTabelle.SelectedItem; }

            set { this.imageComboBoxTabelle.SelectedItem = value; }
        }

        private IDataSource TabelAsIDataSource { get { return Table.ToDataSource(); } }

        private void imageComboBoxTabelle_SelectedItemChanged(object sender, EventArgs e)
        {
            // The column lists are rebuilt first so that the quality display, which is given the
            // new table next, sees columns that belong to it.
            this.InitLatLonColumns();
            this.latLonQualityCheck1.DataSource = Table as ILTComponent;
        }

        private void InitLatLonColumns()
        {
            cbLat.DataSource = GetAvailableColumns();
            cbLon.DataSource = GetAvailableColumns();
            this.CalcBestLatLonColumn();
        }
        #endregion

        #region Tabelle Spalten Lat/Lon

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public UITypeDescriptor TableDescriptor
        {
            get
            {
                return this.imageComboBoxTabelle.Descriptor;
            }
            set
            {
                this.imageComboBoxTabelle.Descriptor = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Predicate<Column> ColumnFilter { get; set; }

        /// <summary>
        /// The iterator runs lazily, so cbLat and cbLon each enumerate the columns anew and reflect
        /// ColumnFilter and AllowTextColumnsForLatLon as they are at that moment.
        /// </summary>
        private IEnumerable<Column> GetAvailableColumns()
        {
            if (TabelAsIDataSource == null) yield break;

            foreach (Column col in TabelAsIDataSource.Columns)
            {
                // Hidden columns are dropped, then any column the optional ColumnFilter rejects. A
                // remaining column is offered if it is numeric or of type LatLng; a string column,
                // for example, is offered only when AllowTextColumnsForLatLon is true.
                if (col.Hidden) continue;
                if ((this.ColumnFilter != null) && !this.ColumnFilter(col)) continue;

                if (
                    this.AllowTextColumnsForLatLon
                    ||
                    col.DataType.IsNumericType()
                    ||
                    col.DataType.MatchType(typeof(BriveVik.Common.Spatial.LatLng))
                )
                    yield return col;
            }
        }

        private bool _allowTextColumnsForLatLon = false;
        public bool AllowTextColumnsForLatLon
        {
            get { return this._allowTextColumnsForLatLon; }
            set
            {
                // The column lists are rebuilt only on a real change, because InitLatLonColumns
                // also redoes the automatic column choice.
                if (this._allowTextColumnsForLatLon == value) return;
                this._allowTextColumnsForLatLon = value;
                this.InitLatLonColumns();
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Column LatColumn
        {
            get { return cbLat.SelectedItem as Column; }
            set
            {
                cbLat.SelectedItem = value;
                // The event is raised on every assignment, including one made by
                // CalcBestLatLonColumn, even when the same column is selected again.
                this.RaiseGeocoderChanged();
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Column LonColumn
        {
            get { return cbLon.SelectedItem as Column; }
            set
            {
                cbLon.SelectedItem = value;
                this.RaiseGeocoderChanged();
            }
        }

        #endregion

        #region Karte

        private IEnumerable<GeographicArea> GetAvailableMaps()
        {
            if (EditingController == null) return new GeographicArea[0];
            // Maps without ProjectionSettings are left out, since they cannot place coordinates.
            return EditingController.GetMaps().Where(ga => (ga.ProjectionSettings != null));
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        private GeographicArea Map
        {
            get { return this.imageComboBoxKarten.SelectedItem as GeographicArea; }
            set { this.imageComboBoxKarten.SelectedItem = value; }
        }

        GeographicArea IGeocoderSettingsPage.Map
        {
            get { return this.Map; }
            set { this.Map = value; }
        }

        private void imageComboBoxKarten_SelectedItemChanged(object sender, EventArgs e)
        {
            // The best columns depend on the map's covered area, so they are worked out again
            // before the quality display gets the new map.
            this.CalcBestLatLonColumn();
            this.latLonQualityCheck1.Map = this.Map;
        }
        #endregion

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public LatLonGeocoder Geocoder
        {
            get
            {
                // A new geocoder is built on each read, and only the two column names are set. An
                // empty selection gives a null field name.
                LatLonGeocoder result = new LatLonGeocoder();
                result.m_FieldLat = this.LatColumn?.Name;
                result.m_FieldLon = this.LonColumn?.Name;
                return result;
            }
            set
            {
                // Column names can only be resolved against a selected table, so the value is
                // ignored until one exists.
                if (value == null || TabelAsIDataSource == null) return;
                Column col;

                col = TabelAsIDataSource.Columns[value.m_FieldLat];
                // A name the table does not contain leaves the current selection of that box
                // unchanged, instead of clearing it.
                if (col != null) this.LatColumn = col;

                col = TabelAsIDataSource.Columns[value.m_FieldLon];
                if (col != null) this.LonColumn = col;
            }
        }

        IGeocoderComponent IGeocoderSettingsPage.Geocoder
        {
            get { return Geocoder; }

            // A null value passes the cast and is then ignored by the setter. A geocoder of any
            // other type makes the cast throw InvalidCastException.
            set { Geocoder = (LatLonGeocoder)value; }
        }

        public GeocoderSettingsState GetGeocoderSettingsState()
        {
            GeocoderSettingsState state = new GeocoderSettingsState();
            // Each check merges its state into the result, and a later check overwrites
            // ErrorMessage. If both columns are set but the quality display reports a total
            // mismatch, the state is Bad with the coordinate message. If a column is also missing,
            // the merged state keeps Invalid while the message is the mismatch one.
            if (this.LatColumn == null) {
                state.State = GeocoderSettingsState.CombineState( state.State, GeocoderSettingsStates.Invalid );
                state.ErrorMessage = Geocoder_Resources.MissingSetting;
            }
            if (this.LonColumn == null) {
                state.State = GeocoderSettingsState.CombineState( state.State, GeocoderSettingsStates.Invalid );
                state.ErrorMessage = Geocoder_Resources.MissingSetting;
            }

            if (this.latLonQualityCheck1.IsTotalMismatch)
            {
                state.State = GeocoderSettingsState.CombineState( state.State, GeocoderSettingsStates.Bad );
                state.ErrorMessage = this.localizedTextErrKoordinatenUngeeignet.Value;
            }
            return state;
        }

        public event EventHandler GeocoderChanged;

        private void RaiseGeocoderChanged()
        {
            // The handler receives null instead of EventArgs.Empty.
            if (this.GeocoderChanged != null) this.GeocoderChanged(this, null);
        }

        private void cbLat_SelectedItemChanged(object sender, EventArgs e)
        {
            // The selected item is read back from the box, so clearing the selection hands a null
            // name to the quality display.
            this.latLonQualityCheck1.LatColumnName = ((Column)this.cbLat.SelectedItem)?.Name;
        }
        private void cbLon_SelectedItemChanged(object sender, EventArgs e)
        {
            this.latLonQualityCheck1.LonColumnName = ((Column)this.cbLon.SelectedItem)?.Name;
        }

        protected void CalcBestLatLonColumn()
        {
            // Both a map and a table are needed, because the match uses the table's columns and
            // the map's covered area.
            if ((this.Map == null) || (this.Table == null)) return;
            string latCol, lonCol;

            try
            {
                LatLonMatchCalculatorHelper.GetPredefLatLonCols(
                    TabelAsIDataSource, null, this.Map.CoveredGeographicArea, !this.AllowTextColumnsForLatLon,
                     out lonCol, out latCol );
                if (lonCol != null) this.LatColumn = TabelAsIDataSource.Columns[lonCol];
                if (latCol != null) this.LonColumn = TabelAsIDataSource.Columns[latCol];
            }
            catch (Exception ex)
            {
                // Any failure of the match is traced and swallowed, so the column boxes keep their
                // previous selection and the page stays usable.
                TraceHelper.TraceError(ex, true);
            }
        }
    }

}
