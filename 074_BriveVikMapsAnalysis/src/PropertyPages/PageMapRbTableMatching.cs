/*
 * Lets the user pick a table and a map (GeographicArea) from the lists an
 * IAnalysisEditingController supplies, and reports each change through events. Setting
 * AnalysisEditingController refills both combo boxes. It skips tables that give no data source,
 * selects the table whose Name equals PreselectedTableName, and otherwise falls back to the first
 * entry of each list. The Map and DataSource setters select a given value and add it only when the
 * list is still empty. PreselectedTableName must be set before the controller, because the
 * controller setter uses it once and then clears it.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Classify;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Data.Common;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Maps.Analysis.PropertyPages {
    /// <summary>
    /// Zuordnung Karte-Tabelle
    /// </summary>
    [ToolboxItem(false)]
    public partial class PageMapRbTableMatching : UserControl, IAnalysisEditingControllerProperty {
        /// <summary>
        /// Typed wrapper over comboBoxTable: AddItem pairs an object with the caption shown, and
        /// SelectedItem hands that object back.
        /// </summary>
        LtComboBoxAdapter<object> m_cbaTable;
        LtComboBoxAdapter<GeographicArea> m_cbaKarten;
        IAnalysisEditingController m_editController;

        public PageMapRbTableMatching() {
            InitializeComponent();
            m_cbaTable = new LtComboBoxAdapter<object>(comboBoxTable);
            m_cbaKarten = new LtComboBoxAdapter<GeographicArea>(comboBoxKarten);
        }

        protected override void Dispose(bool disposing) {
            if(disposing && (components != null)) {
                components.Dispose();
            }
            // Dropping the event subscribers on dispose keeps this page from holding references to
            // its listeners.
            if(disposing) {
                MapChanged = null;
                TableChanged = null;
                KeyColumnChanged = null;
            }
            base.Dispose(disposing);
        }


        #region Properties

        public IAnalysisEditingController AnalysisEditingController {
            get {
                return m_editController;
            }
            set {
                m_editController = value;
                // The current map is remembered before the lists are cleared, so a map set earlier
                // through Map stays selected if the controller lists it again.
                GeographicArea geoArea0 = m_cbaKarten.SelectedItem;
                comboBoxTable.Items.Clear();
                comboBoxKarten.Items.Clear();

                if(m_editController == null) {
                    return;
                }

                // An entry is listed only if ToDataSource() gives a data source and it is an
                // ILTComponent, which supplies the Caption and Name used here.
                foreach(object objTable in m_editController.GetTables()) {
                    if(objTable.ToDataSource() == null) {
                        continue;
                    }

                    ILTComponent ltTable = objTable as ILTComponent;
                    if(ltTable != null) {
                        m_cbaTable.AddItem(objTable, ltTable.Caption);

                        if (m_preselectedTableName == ltTable.Name) {
                            m_cbaTable.SelectedItem = objTable;
                        }
                    }
                }
                // The preselection applies to one fill only, so a later controller assignment does
                // not select that table again.
                m_preselectedTableName = null;

                // This fallback selection raises SelectedIndexChanged and so TableChanged, just as
                // a user choice would.
                if(comboBoxTable.Items.Count > 0 && comboBoxTable.SelectedIndex == -1) {
                    comboBoxTable.SelectedIndex = 0;
                }

                // A map with a parent is shown as "Parent/Caption", for example a parent captioned
                // "Europe" and an area "France" gives "Europe/France".
                foreach(GeographicArea geoArea in m_editController.GetMaps()) {
                    if(geoArea.Parent != null) {
                        m_cbaKarten.AddItem(geoArea, geoArea.Parent.Caption + "/" + geoArea.Caption);
                    }
                    else {
                        m_cbaKarten.AddItem(geoArea, geoArea.Caption);
                    }
                }
                m_cbaKarten.SelectedItem = geoArea0;
                if(comboBoxKarten.Items.Count > 0 && comboBoxKarten.SelectedIndex == -1) {
                    comboBoxKarten.SelectedIndex = 0;
                }
            }
        }

        public GeographicArea Map {
            set {
                if(value == null) {
                    return;
                }

                // Only an empty list gets the value added, so a map can be shown before any
                // controller is set; with a filled list the value is only selected.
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
                // As with Map, a non-null value that is not an ILTComponent is neither added nor
                // selected.
                if(comboBoxTable.Items.Count == 0 && ltTable != null) {
                    m_cbaTable.AddItem(value, ltTable.Caption);
                }
                if(value != null && ltTable != null) {
                    m_cbaTable.SelectedItem = value;
                }
            }
            get {
                return m_cbaTable.SelectedItem;
            }
        }
        #endregion

        #region Event handling
        private void Datenherkunft_Load(object sender, EventArgs e) {
        }
        private void comboBoxTable_SelectedIndexChanged(object sender, EventArgs e) {
            // TableChanged is raised only when the newly selected table yields a data source.
            if (DataSource.ToDataSource() == null) return;
            if(TableChanged != null) {
                TableChanged(this, EventArgs.Empty);
            }
        }

        private void comboBoxKarten_SelectedIndexChanged(object sender, EventArgs e) {
            if(MapChanged != null) {
                MapChanged(this, EventArgs.Empty);
            }
        }

        private void comboBoxKey_SelectedIndexChanged(object sender, EventArgs e) {
            if(KeyColumnChanged != null) {
                KeyColumnChanged(this, EventArgs.Empty);
            }
        }
        #endregion

        public event EventHandler MapChanged;
        public event EventHandler TableChanged;
        public event EventHandler KeyColumnChanged;
    }
}
