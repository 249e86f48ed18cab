/*
 * Lets the user pick a data table, a key column in it, a map and a layer on that map, and turns
 * the choice into a MapObjectGeocoder. Tables and layers come from whoever handles
 * AvailableDataSourcesRequested and AvailableLayersRequested. Selection handlers chain the
 * updates: a new table refills the column list, a new map refills the layer list, and a column or
 * layer change recomputes the match statistics and raises GeocoderChanged. CalcBestKeyColumn
 * preselects the key column that matches best. FillControls must run after the request events are
 * wired, or both lists stay empty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.UIElements;
using BriveVik.Common.UIElements;
using BriveVik.Data.Common;
using BriveVik.Data.Matching;
using BriveVik.Drawing;
using BriveVik.Maps.Analysis.Common.UI;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Predefined;
using Size = BriveVik.Drawing.Size;

namespace BriveVik.Maps.Analysis.Recordbased.Geocoder.UI
{
    [ToolboxItem(false)]
    public partial class MapObjectGeocoderSettings : AutoScaleUserControl
    {
        private System.Drawing.Size defSize;
        private System.Drawing.Size defMinSize;
        private System.Drawing.Size defZuordnungPanelSize;
        private ColumnAmpelUITypeDescriptor m_matchDescriptor;

        private Dictionary<string, IImage> m_resultAmpeln = new Dictionary<string, IImage>();

        /// <summary>
        /// The default sizes are read after InitializeComponent, once resources have set them. The
        /// column descriptor asks this control for a status image per column through
        /// AmpelRequested.
        /// </summary>
        public MapObjectGeocoderSettings()
        {
            InitializeComponent();

            defSize = base.Size;
            defMinSize = MinimumSize;
            defZuordnungPanelSize = panelZuordnungsergebnis.Size;
            panelZuordnungsergebnis.BackColor = System.Drawing.Color.White;
            cbMatchColumn.ComboBox.ImageWidth = 34;
            m_matchDescriptor = new ColumnAmpelUITypeDescriptor();
            m_matchDescriptor.AmpelRequested += m_matchDescriptor_AmpelRequested;

            ApplyAutoScaleModeFont(typeof(MapObjectGeocoderSettings));
        }

        protected override AutoScaleMode DefaultAutoScaleMode
        {
            get
            {
                return AutoScaleMode.Inherit;
            }
        }

        protected override void ScaleControl(System.Drawing.SizeF factor, BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified);
        }

        /// <summary>
        /// Setting each SelectedItem is meant to start the handler chain that fills the column and
        /// layer lists. Each Get call raises its request event again.
        /// </summary>
        public void FillControls()
        {
            imageComboBoxTabelle.DataSource = GetAvailableDataSources();
            imageComboBoxTabelle.SelectedItem = GetAvailableDataSources().FirstOrDefault();
            imageComboBoxKarten.OverrideLabelSkipCategories = 0; 
            imageComboBoxKarten.Descriptor = WindowlessComponentTypeDescriptor.Default.SkipCategories(1);
            imageComboBoxKarten.DataSource = GetAvailableMaps();
            imageComboBoxKarten.SelectedItem = GetAvailableMaps().FirstOrDefault();
        }

        /// <summary>
        /// Clearing GeocoderChanged drops every subscriber, so the disposed control holds no
        /// references to its listeners.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            if (disposing)
                GeocoderChanged = null;
            base.Dispose(disposing);
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string LabelTabelleText
        {
            get { return labelTabelle.Text; }
            set { labelTabelle.Text = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool AllowChangeTable
        {
            get { return imageComboBoxTabelle.Enabled; }
            set
            {
                imageComboBoxTabelle.Enabled = value;
                labelTabelle.Enabled = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string LabelKarteText
        {
            get { return labelKarte.Text; }
            set { labelKarte.Text = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool AllowChangeMap
        {
            get { return imageComboBoxKarten.Enabled; }
            set
            {
                imageComboBoxKarten.Enabled = value;
                labelKarte.Enabled = value;
            }
        }

        /// <summary>
        /// If no handler is attached, the table list is empty. A handler that leaves
        /// AvailableComponents alone also yields an empty list, because the args start with an
        /// empty array.
        /// </summary>
        public event EventHandler<AvailableComponentsRequestedArgs<object>> AvailableDataSourcesRequested;

        private IEnumerable<object> GetAvailableDataSources()
        {
            if (AvailableDataSourcesRequested == null)
                return new object[0];

            var args = new AvailableComponentsRequestedArgs<object>();
            AvailableDataSourcesRequested(this, args);
            return args.AvailableComponents;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object Table
        {
            get { return imageComboBoxTabelle.SelectedItem; }
            set { imageComboBoxTabelle.SelectedItem = value; }
        }

        IDataSource TabelAsIDataSource
        {
            get { return DataSourceHelper.GetAsIDataSource(Table); }
        }

        /// <summary>
        /// Points the statistics at the new table and then picks the best key column. Setting
        /// MatchColumn there runs cbMatchColumn_SelectedIndexChanged, which calculates the match.
        /// </summary>
        private void imageComboBoxTabelle_SelectedItemChanged(object sender, EventArgs e)
        {
            cbMatchColumn.Descriptor = m_matchDescriptor;
            cbMatchColumn.DataSource = GetAvailableColumns();
            matchStatistik1.SourceTable = Table;
            CalcBestKeyColumn();
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public BriveVik.Common.UIElements.UITypeDescriptor TableDescriptor
        {
            get { return imageComboBoxTabelle.Descriptor; }
            set { imageComboBoxTabelle.Descriptor = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Predicate<Column> ColumnFilter { get; set; }

        /// <summary>
        /// Lazy iterator that is re-evaluated each time it is enumerated. It yields nothing when
        /// Table is not an IDataSource. It skips hidden columns and, when ColumnFilter is set,
        /// columns the filter rejects.
        /// </summary>
        private IEnumerable<Column> GetAvailableColumns()
        {
            if (TabelAsIDataSource == null)
                yield break;

            foreach (Column column in TabelAsIDataSource.Columns)
                if (!column.Hidden)
                {
                    if (ColumnFilter == null || ColumnFilter(column))
                    {
                        yield return column;
                    }
                }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Column MatchColumn
        {
            get { return cbMatchColumn.SelectedItem as Column; }
            set { cbMatchColumn.SelectedItem = value; }
        }

        /// <summary>
        /// A null column sends a null key name to the statistics before recalculating.
        /// </summary>
        private void cbMatchColumn_SelectedIndexChanged(object sender, EventArgs e)
        {
            matchStatistik1.SourceKeyColumnName = (MatchColumn == null) ? null : MatchColumn.Name;
            matchStatistik1.CalcMatch();
            RaiseGeocoderChanged();
            
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public event EventHandler<AvailableComponentsRequestedArgs<GeographicLayer>> AvailableLayersRequested;

        private IEnumerable<GeographicLayer> GetAvailableLayers()
        {
            if (AvailableLayersRequested == null)
                return new GeographicLayer[0];

            var args = new AvailableComponentsRequestedArgs<GeographicLayer>();
            AvailableLayersRequested(this, args);
            return args.AvailableComponents;
        }

        /// <summary>
        /// Keeps only layers whose GeographicArea is the selected map, so it returns nothing while
        /// no map is selected.
        /// </summary>
        private IEnumerable<GeographicLayer> GetAvailableLayersFiltered()
        {
            return GetAvailableLayers().Where(gl => gl.GeographicArea == Map);
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected GeographicLayer Layer
        {
            get { return cbLayer.SelectedItem as GeographicLayer; }
            set { cbLayer.SelectedItem = value; }
        }

        /// <summary>
        /// The best key column is recomputed against the new layer before matching, because the
        /// best column depends on the target.
        /// </summary>
        private void cbLayer_SelectedIndexChanged(object sender, EventArgs e)
        {
            matchStatistik1.TargetTable = cbLayer.SelectedItem;
            CalcBestKeyColumn();
            matchStatistik1.CalcMatch();
            RaiseGeocoderChanged();
        }

        /// <summary>
        /// Example: layers A1 and A2 on area X and B1 on area Y give the maps X and Y. Choosing X
        /// later limits the layer list to A1 and A2.
        /// </summary>
        private IEnumerable<GeographicArea> GetAvailableMaps()
        {
            return GetAvailableLayers().Select(gl => gl.GeographicArea).Distinct();
        }

        /// <summary>
        /// Preselects the first layer of the new map, or null if the map has no layers.
        /// </summary>
        private void imageComboBoxKarten_SelectedItemChanged(object sender, EventArgs e)
        {
            cbLayer.DataSource = GetAvailableLayersFiltered();
            cbLayer.SelectedItem = GetAvailableLayersFiltered().FirstOrDefault();
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal GeographicArea Map
        {
            get { return imageComboBoxKarten.SelectedItem as GeographicArea; }
            set { imageComboBoxKarten.SelectedItem = value; }
        }

        public GeographicArea GetAssociatedMap()
        {
            return Map;
        }

        /// <summary>
        /// The getter builds a new geocoder on each read from the current layer and column name;
        /// m_FieldKey is null when no column is chosen.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public MapObjectGeocoder Geocoder
        {
            get
            {
                return new MapObjectGeocoder()
                {
                    Layer = Layer,
                    m_FieldKey = MatchColumn?.Name
                };
            }
            set
            {
                if (value == null)
                    return;

                // The map must be set before the layer, because changing the map refills cbLayer
                // with that map's layers only. Setting the layer first would leave it outside the
                // list.
                imageComboBoxKarten.SelectedItem = value.Layer.GeographicArea;
                Layer = value.Layer;
                // Harte FKeys werden nicht gesichert; deshalb kann man MatchColumn auch nicht zurücksetzen
                var key = TabelAsIDataSource?.Columns[value.m_FieldKey];
                if (key != null)
                    MatchColumn = key;
            }
        }

        /// <summary>
        /// True only when a layer and a key column are chosen and the last calculated match
        /// percentage is not zero. Any exception while checking counts as false.
        /// </summary>
        public bool GeocoderSettingsOk
        {
            get
            {
                try
                {
                    if (Layer == null || MatchColumn == null)
                        return false;

                    if (Geocoder != null && matchStatistik1.MatchedRecordsPercent == 0)
                        return false;

                    return true;
                }
                catch
                {
                    return false;
                }

            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ShowZuordnungstatistik
        {
            get { return panelZuordnungsergebnis.Visible; }
            set
            {
                panelZuordnungsergebnis.Visible = value;
                bindingDisplay1.Visible = value;
            }
        }

        public event EventHandler GeocoderChanged;

        private void RaiseGeocoderChanged()
        {
            if (GeocoderChanged != null)
                GeocoderChanged(this, null);
        }

        /// <summary>
        /// Does nothing without a table, so the current column selection stays as it is.
        /// </summary>
        protected void CalcBestKeyColumn()
        {
            if (Table == null)
                return;

            var targetSize = new Size(16, 16);
            // m_resultAmpeln is passed here with a 16x16 target size. The descriptor handler later
            // looks images up in it by column name.
            var columnIndex = MatchingHelper.CalcBestColumn(Table, Layer, GetAvailableColumns().Select( c=> c.Name).ToList(), m_resultAmpeln, targetSize, new FilteredMatchStatistik());

            // -1 means no column was chosen. Otherwise the index refers to the list of names
            // above, so it relies on GetAvailableColumns giving the same columns in the same order
            // when enumerated again.
            if (columnIndex != -1)
                MatchColumn = GetAvailableColumns().ToList()[columnIndex];
        }

        /// <summary>
        /// Opens a modal dialog with match details for the current column. Struktur is null when
        /// there is no layer or its logical layer is not an IGeographicStructure. The using
        /// declaration disposes the dialog once ShowDialog returns.
        /// </summary>
        private void btnShowMatchDetails_Click(object sender, EventArgs e)
        {
            if (MatchColumn == null)
                return;
            using var dlg = new MatchViewDialog();
            dlg.Struktur = Layer?.LogicalLayer as BriveVik.Maps.Providers.IGeographicStructure;
            dlg.Table = TabelAsIDataSource;
            dlg.ColumnName = MatchColumn.Name;
            dlg.VisibleAreasOnly = matchStatistik1.VisibleAreasOnly;
            dlg.ShowDialog(this);
        }

        /// <summary>
        /// Columns without a stored image leave e.Image as it was.
        /// </summary>
        private void m_matchDescriptor_AmpelRequested(object sender, ColumnAmpelUITypeDescriptor.AmpelRequestedArgs e)
        {
            IImage img = null;
            if (m_resultAmpeln.TryGetValue(e.ColumnName, out img))
            {
                e.Image = img;
            }
        }

        /// <summary>
        /// The statistics are set to calculate on a thread, so the percentage can arrive after the
        /// selection events. Raising GeocoderChanged again lets listeners re-read
        /// GeocoderSettingsOk with the finished result.
        /// </summary>
        private void matchStatistik1_MatchCalculated(object sender, EventArgs e)
        {
            RaiseGeocoderChanged();
        }

        private void labelKarte_Click(object sender, EventArgs e)
        {

        }
    }

    /// <summary>
    /// AvailableComponents starts as an empty array, so callers never get null unless a handler
    /// assigns it.
    /// </summary>
    public class AvailableComponentsRequestedArgs<T> : EventArgs
    {
        public AvailableComponentsRequestedArgs()
        {
            AvailableComponents = new T[0];
        }

        public IEnumerable<T> AvailableComponents { get; set; }
    }
}
