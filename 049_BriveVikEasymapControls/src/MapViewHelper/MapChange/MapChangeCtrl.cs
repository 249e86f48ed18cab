/*
 * A wizard page that lists each distinct file-based map used by the given items and lets the user
 * choose a replacement for each one. Fill gathers the physical maps, removes duplicates by
 * connection string with the spatial reference stripped, sorts them by file name and writes one
 * row per map. Each row holds the short file name in the read-only first column with the full name
 * as tooltip, the connection string in the second column, and the map in Tag. The second column is
 * displayed as its DSN file name, is changed through ChooseNewMap or the auto-find button, and
 * MapChanges reads the rows back.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

using BriveVik.Common.Controls.DataGridView;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.IO;
using BriveVik.Common.Logging;
using BriveVik.Common.Strings;
using BriveVik.Easymap.Melrania.Customizing;
using BriveVik.Maps.Providers;

namespace BriveVik.Easymap.Controls.MapViewHelper.MapChange {
    public class MapChangeCtrl : WizardPage {
        private IContainer components;
        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.Panel panel1;
        private Button btnAutoFind;
        private ToolTip toolTip1;
        private DataGridViewTextBoxColumn ColOldMap;
        private BriveVik.Common.Controls.DataGridView.FileChooserColumn ColNewMap;

        public MapChangeCtrl() {
            InitializeComponent();

            this.dataGridView1.DefaultDataError();
            ColNewMap.OnChooseFile = ChooseNewMap;
        }

        /// <summary>
        /// Equality uses the connection string, which Contains relies on, while ordering uses the
        /// file name, which Sort relies on. Two entries with the same file but different connection
        /// strings therefore both stay.
        /// </summary>
        private struct _UsedMap : System.IComparable {
            public string filename;
            public string connectionString;
            public IPhysicalMap pm;

            public int CompareTo(object obj) {
                return filename.CompareTo( ( ( _UsedMap )obj ).filename );
            }

            public override bool Equals(object obj) {
                return connectionString.Equals( ( ( _UsedMap )obj ).connectionString );
            }

            public override int GetHashCode() {
                return connectionString.GetHashCode();
            }
        }

        public void Fill( IEnumerable<IGeographicStructureBased> mapChangeItems ) {
            System.Collections.Generic.List<_UsedMap> filenames = new System.Collections.Generic.List<_UsedMap>();

            foreach ( IGeographicStructureBased item in mapChangeItems ) {
                // Only items whose structure is bound to a physical map, and whose map is file
                // based, produce rows.
                if ( item.GetGeographicStructure() is IPhysicalMapBound ) {
                    IPhysicalMapBound gso = ( IPhysicalMapBound )item.GetGeographicStructure();
                    IPhysicalMap mapProvider = gso.PhysicalMap;
                    if ( mapProvider != null && mapProvider.IsFileBased ) {
                        _UsedMap used;
                        used.filename = mapProvider.Filename;
                        used.connectionString = mapProvider.ConnectionString;
                        // Stripping the spatial reference makes connection strings that differ
                        // only there count as one map; the first such item supplies the filename
                        // and map.
                        used.connectionString =
                            ConnectionStringHelper.RemoveSpatialReference( used.connectionString );
                        used.pm = mapProvider;
                        if ( !filenames.Contains( used ) ) {
                            filenames.Add( used );
                        }
                    }
                }
            }
            filenames.Sort();

            for ( int i = 0 ; i < filenames.Count ; i++ ) {
                // The cells show the name FileCopyManager.GetOriginalFilename returns, not the
                // map's own Filename.
                string filename = FileCopyManager.GetOriginalFilename( filenames[i].filename, true );

                string connectstring = filenames[i].connectionString;

                string connectOriginalFilename = SetConnectionStringToOriginalFilename( connectstring );
                int rowIdx = this.dataGridView1.Rows.Add();

                string simpleFilename = Path.GetFileName( filename );
                this.dataGridView1.Rows[rowIdx].Cells[0].Value = simpleFilename;

                this.dataGridView1.Rows[rowIdx].Cells[0].ToolTipText = filename;
                this.dataGridView1.Rows[rowIdx].Cells[1].Value = connectOriginalFilename;
                this.dataGridView1.Rows[rowIdx].Cells[1].ToolTipText =
                    ConnectionStringToKlartext( connectOriginalFilename );
                // ChooseNewMap reads this map back from the current row.
                this.dataGridView1.Rows[rowIdx].Tag = filenames[i].pm;
            }
        }

        /// <summary>
        /// Parses the string into key/value pairs and replaces DSN with its original file name.
        /// Without a DSN key the string is only parsed and rebuilt.
        /// </summary>
        private static string SetConnectionStringToOriginalFilename( string cs ) {
            System.Collections.Hashtable h = ArgumentParser.Parse( cs );
            if ( h.ContainsKey( "DSN" ) ) {
                string fn = FileCopyManager.GetOriginalFilename( h["DSN"].ToString(), true );
                h["DSN"] = fn.ToString();
            }
            return ArgumentParser.StringRepresentation( h );
        }

        /// <summary>
        /// Returns the file name part of the DSN entry. With no DSN the Hashtable yields null, the
        /// resulting exception is traced, and the whole string is returned.
        /// </summary>
        private static string ConnectionStringToKlartext( string cs ) {
            System.Collections.Hashtable h = ArgumentParser.Parse( cs );
            try {
                return Path.GetFileName( h["DSN"].ToString() );
            } catch ( System.Exception ex ) {
                TraceHelper.TraceError( ex, true );
                return cs;
            }
        }

        /// <summary>
        /// Called by the new-map column's file chooser. On any result other than OK it returns
        /// false and leaves the old connection string as the output.
        /// </summary>
        protected bool ChooseNewMap( string oldMapConnectionString, out string newMapConnectionString ) {
            using ( ChooseMapDialog dlg = new ChooseMapDialog() ) {
                if ( dataGridView1.CurrentCellAddress.Y < dataGridView1.RowCount ) {
                    dlg.OldMap = dataGridView1.Rows[dataGridView1.CurrentCellAddress.Y].Tag as IPhysicalMap;
                }
                dlg.SelectedMapConnectionString = oldMapConnectionString;
                dlg.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
                newMapConnectionString = oldMapConnectionString;
                if ( dlg.ShowDialog( this ) != DialogResult.OK ) {
                    return false;
                }
                newMapConnectionString = dlg.SelectedMapConnectionString;
                return true;
            }
        }

        /// <summary>
        /// Maps the first column's tooltip (the full original file name) to the second column's
        /// connection string. Unchanged rows map to their own connection string, and rows with the
        /// same full name keep the last row's value.
        /// </summary>
        public Dictionary<string, string> MapChanges {
            get {
                Dictionary<string, string> res = new Dictionary<string, string>();

                foreach ( DataGridViewRow row in this.dataGridView1.Rows ) {
                    res[row.Cells[0].ToolTipText] = row.Cells[1].Value.ToString();
                }

                return res;
            }
        }

        private void dataGridView1_CellFormatting(
            object sender, DataGridViewCellFormattingEventArgs e) {
            // Only the new-map column's display is shortened; the cell value keeps the full
            // connection string.
            if ( e.ColumnIndex != ColNewMap.Index ) {
                return;
            }

            if ( e.Value != null ) {
                e.Value = ConnectionStringToKlartext( e.Value.ToString() );
                e.FormattingApplied = true;
            }
        }

        private void btnAutoFind_Click(object sender, System.EventArgs e) {
            foreach ( DataGridViewRow row in this.dataGridView1.Rows ) {
                string connectionString = row.Cells[1].Value.ToString();
                // A null result means no newer map was found and the row keeps its value.
                string newMapConnTectionString = NewMapFinder.GetNewerMapConnect( connectionString );
                if ( newMapConnTectionString != null ) {
                    row.Cells[1].Value = newMapConnTectionString;
                }
            }
        }

        #region IDisposable Members

        protected override void Dispose( bool disposing ) {
            if ( disposing && ( components != null ) ) {
                components.Dispose();
            }
            base.Dispose( disposing );
        }
        #endregion

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources =
                new ComponentResourceManager( typeof( MapChangeCtrl ) );
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnAutoFind = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip( this.components );
            this.ColOldMap = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColNewMap = new BriveVik.Common.Controls.DataGridView.FileChooserColumn();
            ( ( System.ComponentModel.ISupportInitialize )( this.dataGridView1 ) ).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.AccessibleDescription = null;
            this.dataGridView1.AccessibleName = null;
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            resources.ApplyResources( this.dataGridView1, "dataGridView1" );
            this.dataGridView1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridView1.BackgroundImage = null;
            this.dataGridView1.ColumnHeadersHeightSizeMode =
                System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange( new System.Windows.Forms.DataGridViewColumn[] {
            this.ColOldMap,
            this.ColNewMap} );
            this.dataGridView1.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dataGridView1.Font = null;
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowHeadersVisible = false;
            this.toolTip1.SetToolTip( this.dataGridView1, resources.GetString( "dataGridView1.ToolTip" ) );
            this.dataGridView1.CellFormatting +=
                new System.Windows.Forms.DataGridViewCellFormattingEventHandler( this.dataGridView1_CellFormatting );
            // 
            // panel1
            // 
            this.panel1.AccessibleDescription = null;
            this.panel1.AccessibleName = null;
            resources.ApplyResources( this.panel1, "panel1" );
            this.panel1.BackgroundImage = null;
            this.panel1.Controls.Add( this.btnAutoFind );
            this.panel1.Font = null;
            this.panel1.Name = "panel1";
            this.toolTip1.SetToolTip( this.panel1, resources.GetString( "panel1.ToolTip" ) );
            // 
            // btnAutoFind
            // 
            this.btnAutoFind.AccessibleDescription = null;
            this.btnAutoFind.AccessibleName = null;
            resources.ApplyResources( this.btnAutoFind, "btnAutoFind" );
            this.btnAutoFind.BackgroundImage = null;
            this.btnAutoFind.Font = null;
            this.btnAutoFind.Name = "btnAutoFind";
            this.toolTip1.SetToolTip( this.btnAutoFind, resources.GetString( "btnAutoFind.ToolTip" ) );
            this.btnAutoFind.UseVisualStyleBackColor = true;
            this.btnAutoFind.Click += new System.EventHandler( this.btnAutoFind_Click );
            // 
            // ColOldMap
            // 
            resources.ApplyResources( this.ColOldMap, "ColOldMap" );
            this.ColOldMap.Name = "ColOldMap";
            this.ColOldMap.ReadOnly = true;
            // 
            // ColNewMap
            // 
            this.ColNewMap.FileFilter = "";
            resources.ApplyResources( this.ColNewMap, "ColNewMap" );
            this.ColNewMap.Name = "ColNewMap";
            this.ColNewMap.OnChooseFile = null;
            // 
            // MapChangeCtrl
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources( this, "$this" );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.CaptionImage = null;
            this.Controls.Add( this.dataGridView1 );
            this.Controls.Add( this.panel1 );
            this.Font = null;
            this.Name = "MapChangeCtrl";
            this.toolTip1.SetToolTip( this, resources.GetString( "$this.ToolTip" ) );
            ( ( System.ComponentModel.ISupportInitialize )( this.dataGridView1 ) ).EndInit();
            this.panel1.ResumeLayout( false );
            this.ResumeLayout( false );
        }
        #endregion
    }
}
