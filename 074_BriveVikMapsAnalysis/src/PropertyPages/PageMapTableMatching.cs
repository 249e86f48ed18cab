/*
 * Matches a data table to a map layer through a key column and shows how well the two match.
 * Setting AnalysisEditingController fills the layer list first and then the table list. Selecting
 * a table refills the key column list, keeps the previous key or picks the best one, and then
 * raises TableChanged and KeyColumnChanged. Each key selection feeds matchStatistik1 and
 * recalculates it. CalcBestKeyColumn tries every listed key on a separate statistics object.
 * LogicalLayerType and PreselectedTableName must be set before the controller, because they take
 * effect only while the lists are filled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Classify;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Data.Common;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Maps.Analysis.Common.UI;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Maps.Analysis.PropertyPages {
    [ToolboxItem(false)]
    public partial class PageMapTableMatching : UserControl, IAnalysisEditingControllerProperty {
        LtComboBoxAdapter<object> m_cbaTable;
        LtComboBoxAdapter<GeographicLayer> m_cbaKarten;
        LtComboBoxAdapter<string> m_cbaSpalten;
        IAnalysisEditingController m_editController;
        /// <summary>
        /// Filter for listed layers; a layer is kept when its LogicalLayer's type passes MatchType
        /// against this type, and the default is ILogicalAreaLayer.
        /// </summary>
        System.Type m_logLayerType = typeof(ILogicalAreaLayer);

        public PageMapTableMatching() {
            InitializeComponent();
            m_cbaTable = new LtComboBoxAdapter<object>(comboBoxTable);
            m_cbaKarten = new LtComboBoxAdapter<GeographicLayer>(comboBoxKarten);
            m_cbaSpalten = new LtComboBoxAdapter<string>(comboBoxKey);
        }

        protected override void Dispose(bool disposing) {
            if(disposing && (components != null)) {
                components.Dispose();
            }
            if(disposing) {
                LayerChanged = null;
                TableChanged = null;
                KeyColumnChanged = null;
            }
            base.Dispose(disposing);
        }

        #region Properties
        public System.Type LogicalLayerType {
            get {
                return m_logLayerType;
            }
            set {
                m_logLayerType = value;
            }
        }

        public IAnalysisEditingController AnalysisEditingController {
            get {
                return m_editController;
            }
            set {
                m_editController = value;

                // The selected layer is remembered before clearing, so the same layer is chosen
                // again if it is listed again.
                GeographicLayer geoArea0 = m_cbaKarten.SelectedItem;
                comboBoxKarten.Items.Clear();
                comboBoxTable.Items.Clear();

                if(m_editController == null) {
                    return;
                }

                // Layers are filled before tables. Selecting the first table runs
                // comboBoxTable_SelectedIndexChanged, which may call CalcBestKeyColumn, and that
                // reads MapLayer; the layer selection has by then also set
                // matchStatistik1.TargetTable.
                foreach(GeographicLayer geoLayer in m_editController.GetLayers()) {
                    // AnalysisGeographicLayer entries are never offered as targets.
                    if(geoLayer is AnalysisGeographicLayer) {
                        continue;
                    }
                    if(geoLayer.LogicalLayer.GetType().MatchType(m_logLayerType)) {
                        if(geoLayer.Parent != null) {
                            m_cbaKarten.AddItem(geoLayer, geoLayer.Parent.Caption + "/" + geoLayer.Caption);
                        }
                        else {
                            m_cbaKarten.AddItem(geoLayer, geoLayer.Caption);
                        }
                    }
                }
                m_cbaKarten.SelectedItem = geoArea0;
                if(comboBoxKarten.Items.Count > 0 && comboBoxKarten.SelectedIndex == -1) {
                    comboBoxKarten.SelectedIndex = 0;
                }

                foreach(object objTable in m_editController.GetTables()) {
                    if(objTable.ToDataSource() == null) {
                        continue;
                    }
                    ILTComponent ltTable = objTable as ILTComponent;
                    if(ltTable != null) {
                        m_cbaTable.AddItem(objTable, ltTable.Caption);
                        if(m_preselectedTableName == ltTable.Name) {
                            m_cbaTable.SelectedItem = objTable;
                        }
                    }
                }
                // The preselection applies to one fill only.
                m_preselectedTableName = null;


                if(comboBoxTable.Items.Count > 0 && comboBoxTable.SelectedIndex == -1) {
                    comboBoxTable.SelectedIndex = 0;
                }

            }
        }

        public GeographicLayer MapLayer {
            set {
                if(value == null) {
                    return;
                }

                // Only an empty list gets the value added; with a filled list the value is only
                // selected.
                if(comboBoxKarten.Items.Count == 0 && value != null) {
                    m_cbaKarten.AddItem(value, value.Caption);
                }

                if(value != null) {
                    m_cbaKarten.SelectedItem = value;
                }
            }
            get {
                return m_cbaKarten.SelectedItem;
            }
        }

        string m_preselectedTableName;
        public string PreselectedTableName {
            set {
                m_preselectedTableName = value;
            }
        }
        public object DataSource {
            set {
                if(value == null) {
                    return;
                }

                ILTComponent ltTable = value as ILTComponent;
                if(comboBoxTable.Items.Count == 0 && ltTable!= null) {
                    m_cbaTable.AddItem(value, ltTable.Caption);
                }
                if(value != null && ltTable!=null) {
                    m_cbaTable.SelectedItem = value;
                }
            }
            get {
                return m_cbaTable.SelectedItem;
            }
        }

        public string KeyColumnName{
            set {
                // A null value is ignored, so this setter cannot clear the key selection.
                if(value!=null){
                    m_cbaSpalten.SelectedItem = value;
                }
            }
            get {
                return m_cbaSpalten.SelectedItem;
            }
        }
        #endregion

        #region Event handling
        private void Datenherkunft_Load(object sender, EventArgs e) {
        }
        private void comboBoxTable_SelectedIndexChanged(object sender, EventArgs e) {
            // The old key name is kept so that the same column stays selected when the new table
            // has a column of that name.
            string strKeyOld = m_cbaSpalten.SelectedItem;

            comboBoxKey.Items.Clear();
            if(DataSource == null) {
                return;
            }

            IDataSource ds = DataSource.ToDataSource();
            if(ds==null){
                return;
            }
            // Set before the key list is refilled, so the statistics that each key selection
            // recalculates use the new table.
            matchStatistik1.SourceTable = DataSource;
            // While the key list is rebuilt and reselected, comboBoxKey_SelectedIndexChanged still
            // recalculates the statistics but holds back KeyColumnChanged; the event is raised
            // once below, after TableChanged.
            m_bKeyColumnChangedEnabled = false;
            foreach(Column col in ds.Columns) {
                // Hidden columns are never offered as keys.
                if(col.Hidden) {
                    continue;
                }
                Type typeCol = col.DataType;
                // Only columns whose DataType is object or passes MatchType against IConvertible
                // are offered as keys.
                if(!(
                    typeCol == typeof(object) || typeCol.MatchType(typeof(IConvertible))
                    )) {
                    continue;
                }
                m_cbaSpalten.AddItem(col.Name, col.Caption);
            }
            m_cbaSpalten.SelectedItem = strKeyOld;
            // When the old key is not among the new columns, the best matching column is chosen
            // automatically.
            if(comboBoxKey.Items.Count > 0 && comboBoxKey.SelectedIndex == -1) {
                CalcBestKeyColumn();
            }
            m_bKeyColumnChangedEnabled = true;
            try {
                this.UseWaitCursor = true;

                if(TableChanged != null) {
                    TableChanged(this, EventArgs.Empty);
                }
                if(KeyColumnChanged != null) {
                    KeyColumnChanged(this, EventArgs.Empty);
                }
            }
            finally {
                this.UseWaitCursor = false;
            }
        }

        /// <summary>
        /// Set false by comboBoxTable_SelectedIndexChanged for the duration of its key list
        /// rebuild.
        /// </summary>
        bool m_bKeyColumnChangedEnabled = true;
        private void comboBoxKarten_SelectedIndexChanged(object sender, EventArgs e) {
            try {
                this.UseWaitCursor = true;

                if(LayerChanged != null) {
                    LayerChanged(this, EventArgs.Empty);
                }
                // The statistics target follows the layer selection; the key column is left
                // unchanged, so the shown numbers are refreshed only on the next key selection.
                matchStatistik1.TargetTable = MapLayer;
                
            }
            finally {
                this.UseWaitCursor = false;
            }


        }

        private void comboBoxKey_SelectedIndexChanged(object sender, EventArgs e) {
            try {
                this.UseWaitCursor = true;

                if(m_bKeyColumnChangedEnabled && KeyColumnChanged != null) {
                    KeyColumnChanged(this, EventArgs.Empty);
                }
                // The visible statistics always follow the current key, even while
                // KeyColumnChanged is being held back.
                matchStatistik1.SourceKeyColumnName = KeyColumnName;
                matchStatistik1.CalcMatch();
            }
            finally {
                this.UseWaitCursor = false;

            }
        }
        #endregion

        public event EventHandler LayerChanged;
        public event EventHandler TableChanged;
        public event EventHandler KeyColumnChanged;

        private void button1_Click(object sender, EventArgs e) {
            try {
                this.UseWaitCursor = true;

                CalcBestKeyColumn();
            }
            finally {
                this.UseWaitCursor = false;
            }
        }
        /// <summary>
        /// Tries each listed key column on its own FilteredMatchStatistik in quick-test mode, so
        /// matchStatistik1 is untouched until a column is selected. The highest
        /// MatchedRecordsPercent wins and MatchedMapElementsPercent breaks ties; the comparisons
        /// are strict, so on a full tie the earlier column stays. For example, A 80/50, B 80/60 and
        /// C 90/10 give C. If every column scores 0 and 0, nothing is selected.
        /// </summary>
        protected void CalcBestKeyColumn() {
            FilteredMatchStatistik matchStat = new FilteredMatchStatistik();
            matchStat.SourceTable = DataSource;
            matchStat.TargetTable = MapLayer;

            int idxBestKeyCol = -1;
            float fBestMatchedRecordsPercent = 0;
            float fBestMatchedMapElementsPercent = 0;

            matchStat.QuickTest = true;
            List<string> keyCols = this.m_cbaSpalten.Items;
            for(int i = 0; i < keyCols.Count; i++) {
                string colName = keyCols[i];

                matchStat.SourceKeyColumnName = colName;
                matchStat.CalcMatch();
                if(matchStat.MatchedRecordsPercent>fBestMatchedRecordsPercent
                    || (matchStat.MatchedRecordsPercent == fBestMatchedRecordsPercent && matchStat.MatchedMapElementsPercent>fBestMatchedMapElementsPercent)
                    )
                {
                    fBestMatchedRecordsPercent = matchStat.MatchedRecordsPercent;
                    fBestMatchedMapElementsPercent = matchStat.MatchedMapElementsPercent;
                    idxBestKeyCol = i;
                }
            }
            if(idxBestKeyCol != -1) {
                // Setting SelectedIndex runs comboBoxKey_SelectedIndexChanged, which recalculates
                // the visible statistics for the chosen column.
                comboBoxKey.SelectedIndex = idxBestKeyCol;
            }
        }

        private void button2_Click(object sender, EventArgs e) {
            using MatchViewDialog dlg = new MatchViewDialog();
            // Struktur becomes null when no layer is selected or its logical layer is not an
            // IGeographicStructure.
            dlg.Struktur = MapLayer?.LogicalLayer as IGeographicStructure;
            dlg.Table = DataSource.ToDataSource();
            dlg.ColumnName = KeyColumnName;
            dlg.ShowDialog(this);
        }
    }
}
