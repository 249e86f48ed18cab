using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Logging;
using BriveVik.Easymap.Controls.MapViewHelper.MapChange.Internal;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Browsing;

namespace BriveVik.Easymap.Controls.MapViewHelper.MapChange.UI
{
    /// <summary>
    /// Page of the map change dialog. It shows one row per distinct base map (browse path) used by
    /// the given items; for each row the user picks the base map from the map pool that replaces
    /// it. Every row becomes one MapChangeRule (source path to destination path). A row left at
    /// "keep" gives an identity rule, which the matching reports as "nothing to do".
    /// </summary>
    internal class MapChangeCtrl : WizardPage
    {
        /// <summary>
        /// Only used for the default masks, so source and destination paths are built the same way
        /// the matching compares them.
        /// </summary>
        static readonly MapChangeRule s_defaultRule = new MapChangeRule();

        /// <summary>
        /// State of one row: the source path and the destinations offered, by display text.
        /// </summary>
        class RowInfo
        {
            public BrowseResult Source;
            public BrowseResultPath SourcePath;
            public Dictionary<string, BrowseResultPath> Destinations = new Dictionary<string, BrowseResultPath>();
        }

        IEnumerable<IGeographicStructureBased> _mapChangeItems = Enumerable.Empty<IGeographicStructureBased>();
        GlobalMapPool _mapPool;
        bool _scanning;

        DataGridView dataGridView1;
        DataGridViewTextBoxColumn ColOldMap;
        DataGridViewComboBoxColumn ColNewMap;
        Panel panelFolder;
        TextBox txtFolder;
        Button btnFolder;
        Button btnAutoFind;
        Label lblStatus;

        public MapChangeCtrl()
        {
            InitializeComponent();
            this.Caption = MapChange_Resources.KartengrundlagenWechseln;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IServiceProvider ServiceProvider { get; set; }

        /// <summary>
        /// The pool the destinations are taken from. It is scanned when the page is shown, if it
        /// is not initialized yet.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public GlobalMapPool MapPool
        {
            get => _mapPool;
            set
            {
                _mapPool = value;
                if (_mapPool != null)
                    txtFolder.Text = _mapPool.SearchPath ?? string.Empty;
            }
        }

        /// <summary>
        /// The folder searched for new base maps; null or empty searches the default folders.
        /// Setting it hands the folder to the pool as its search path (which makes the pool scan
        /// again).
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string CurrentFolder
        {
            get => string.IsNullOrEmpty(txtFolder.Text) ? null : txtFolder.Text;
            set
            {
                txtFolder.Text = value ?? string.Empty;
                if (_mapPool != null)
                    _mapPool.SearchPath = CurrentFolder;
            }
        }

        /// <summary>
        /// The layers whose base maps are offered for change. Setting it refills the grid.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IEnumerable<IGeographicStructureBased> MapChangeItems
        {
            get => _mapChangeItems;
            set
            {
                _mapChangeItems = value ?? Enumerable.Empty<IGeographicStructureBased>();
                FillGrid();
            }
        }

        /// <summary>
        /// One rule per row, built fresh on every read from the current choices.
        /// </summary>
        public IEnumerable<MapChangeRule> MapChangeRules
        {
            get
            {
                List<MapChangeRule> rules = new List<MapChangeRule>();
                foreach (DataGridViewRow row in dataGridView1.Rows)
                {
                    RowInfo info = row.Tag as RowInfo;
                    if (info == null)
                        continue;
                    MapChangeRule rule = new MapChangeRule();
                    rule.source = info.SourcePath;
                    // Without a choice, or with a destination no longer offered, the row keeps its
                    // base map.
                    string chosen = row.Cells[ColNewMap.Index].Value as string;
                    BrowseResultPath destination;
                    if (chosen == null || !info.Destinations.TryGetValue(chosen, out destination))
                        destination = info.SourcePath;
                    rule.destination = destination;
                    rules.Add(rule);
                }
                return rules;
            }
        }

        /// <summary>
        /// The browse result of the item's base map: the pooled one when the pool knows it, else
        /// the map's own (the same fallback the pool uses).
        /// </summary>
        BrowseResult GetSourceBrowseResult(IGeographicStructureBased item)
        {
            IPhysicalMap pm = Internal.Helper.GetPhysicalMap(item);
            if (pm == null)
                return null;
            if (_mapPool != null && _mapPool.IsInitialized)
                return _mapPool.GetBrowseResult(pm);
            return (pm as IHasBrowseResult)?.GetBrowseResult();
        }

        static string GetDisplayText(BrowseResult br, BrowseResultPath path)
        {
            string s = BrowseResugaltaTix.GetDisplayPath(path);
            if (string.IsNullOrEmpty(s))
                s = br?.description ?? path?.ToString() ?? string.Empty;
            if (!string.IsNullOrEmpty(br?.stand) && !s.Contains(br.stand))
                s += " (" + br.stand + ")";
            return s;
        }

        /// <summary>
        /// Rebuilds the rows. Choices already made are kept for rows whose source is still there.
        /// </summary>
        void FillGrid()
        {
            Dictionary<BrowseResultPath, string> previous = new Dictionary<BrowseResultPath, string>();
            foreach (DataGridViewRow row in dataGridView1.Rows)
            {
                RowInfo info = row.Tag as RowInfo;
                if (info != null && row.Cells[ColNewMap.Index].Value is string s)
                    previous[info.SourcePath] = s;
            }
            dataGridView1.Rows.Clear();

            List<RowInfo> sources = new List<RowInfo>();
            foreach (IGeographicStructureBased item in _mapChangeItems)
            {
                BrowseResult br = GetSourceBrowseResult(item);
                BrowseResultPath path = br.GetCombinedPath(s_defaultRule.sourceMask);
                if (BrowseResultPath.IsNullOrEmpty(path) || sources.Any(r => r.SourcePath == path))
                    continue;
                sources.Add(new RowInfo() { Source = br, SourcePath = path });
            }

            foreach (RowInfo info in sources.OrderBy(r => GetDisplayText(r.Source, r.SourcePath)))
            {
                string keep = MapChange_Resources.GrundlageBeibehalten;
                info.Destinations[keep] = info.SourcePath;

                DataGridViewComboBoxCell cell = new DataGridViewComboBoxCell();
                cell.Items.Add(keep);
                foreach (BrowseResult brDest in GetCandidates(info.Source))
                {
                    BrowseResultPath destPath = brDest.GetCombinedPath(s_defaultRule.destinationMask);
                    if (BrowseResultPath.IsNullOrEmpty(destPath) || destPath == info.SourcePath || info.Destinations.ContainsValue(destPath))
                        continue;
                    string text = GetDisplayText(brDest, destPath);
                    if (info.Destinations.ContainsKey(text))
                        continue;
                    info.Destinations[text] = destPath;
                    cell.Items.Add(text);
                }

                int rowIdx = dataGridView1.Rows.Add();
                DataGridViewRow row = dataGridView1.Rows[rowIdx];
                row.Tag = info;
                row.Cells[ColOldMap.Index].Value = GetDisplayText(info.Source, info.SourcePath);
                row.Cells[ColOldMap.Index].ToolTipText = info.Source?.filename;
                row.Cells[ColNewMap.Index] = cell;
                string old;
                cell.Value = previous.TryGetValue(info.SourcePath, out old) && info.Destinations.ContainsKey(old) ? old : keep;
            }
        }

        /// <summary>
        /// Destinations offered for a source: with an initialized pool the thematically compatible
        /// results first (newest date first), then all others; before the scan nothing.
        /// </summary>
        IEnumerable<BrowseResult> GetCandidates(BrowseResult source)
        {
            if (_mapPool == null || !_mapPool.IsInitialized)
                return Enumerable.Empty<BrowseResult>();
            List<BrowseResult> compatible = source == null
                ? new List<BrowseResult>()
                : _mapPool.GetThematicCompatibleBrowseResults(source)
                    .OrderByDescending(br => br.stand, StringComparer.OrdinalIgnoreCase).ToList();
            return compatible.Concat(_mapPool.GetAllBrowseResults().Except(compatible).ToList());
        }

        /// <summary>
        /// Scans the pool when the page is shown; OK is disabled while the scan runs, so no rules
        /// are returned against a half-filled pool.
        /// </summary>
        protected override void OnPageActivating()
        {
            base.OnPageActivating();
            var _ = ScanAsync();
        }

        async Task ScanAsync()
        {
            if (_mapPool == null || _mapPool.IsInitialized || _scanning)
                return;
            _scanning = true;
            CanNext = false;
            CanFinish = false;
            btnAutoFind.Enabled = false;
            lblStatus.Text = MapChange_Resources.StatusPending + " ...";
            try
            {
                await _mapPool.InitializeAsync();
            }
            catch (Exception ex)
            {
                TraceHelper.TraceError(ex, true);
            }
            finally
            {
                _scanning = false;
            }
            if (IsDisposed)
                return;
            lblStatus.Text = string.Empty;
            CanNext = true;
            CanFinish = true;
            btnAutoFind.Enabled = true;
            FillGrid();
        }

        /// <summary>
        /// Picks another folder: the pool becomes invalid and is scanned again.
        /// </summary>
        private void btnFolder_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dlg = new FolderBrowserDialog())
            {
                dlg.SelectedPath = CurrentFolder ?? string.Empty;
                if (dlg.ShowDialog(this) != DialogResult.OK)
                    return;
                CurrentFolder = dlg.SelectedPath;
            }
            FillGrid();
            var _ = ScanAsync();
        }

        /// <summary>
        /// For every row still at "keep", chooses the first offered destination that is
        /// thematically compatible with the source (the newest one).
        /// </summary>
        private void btnAutoFind_Click(object sender, EventArgs e)
        {
            if (_mapPool == null || !_mapPool.IsInitialized)
                return;
            foreach (DataGridViewRow row in dataGridView1.Rows)
            {
                RowInfo info = row.Tag as RowInfo;
                if (info?.Source == null || (row.Cells[ColNewMap.Index].Value as string) != MapChange_Resources.GrundlageBeibehalten)
                    continue;
                foreach (BrowseResult br in _mapPool.GetThematicCompatibleBrowseResults(info.Source)
                             .OrderByDescending(b => b.stand, StringComparer.OrdinalIgnoreCase))
                {
                    BrowseResultPath destPath = br.GetCombinedPath(s_defaultRule.destinationMask);
                    if (destPath == info.SourcePath)
                        continue;
                    KeyValuePair<string, BrowseResultPath> entry = info.Destinations.FirstOrDefault(kv => kv.Value == destPath);
                    if (entry.Key != null)
                    {
                        row.Cells[ColNewMap.Index].Value = entry.Key;
                        break;
                    }
                }
            }
        }

        private void InitializeComponent()
        {
            this.dataGridView1 = new DataGridView();
            this.ColOldMap = new DataGridViewTextBoxColumn();
            this.ColNewMap = new DataGridViewComboBoxColumn();
            this.panelFolder = new Panel();
            this.txtFolder = new TextBox();
            this.btnFolder = new Button();
            this.btnAutoFind = new Button();
            this.lblStatus = new Label();
            ((ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.panelFolder.SuspendLayout();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new DataGridViewColumn[] { this.ColOldMap, this.ColNewMap });
            this.dataGridView1.Dock = DockStyle.Fill;
            this.dataGridView1.EditMode = DataGridViewEditMode.EditOnEnter;
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowHeadersVisible = false;
            // 
            // ColOldMap
            // 
            this.ColOldMap.HeaderText = "Bisherige Kartengrundlage";
            this.ColOldMap.Name = "ColOldMap";
            this.ColOldMap.ReadOnly = true;
            // 
            // ColNewMap
            // 
            this.ColNewMap.HeaderText = "Neue Kartengrundlage";
            this.ColNewMap.Name = "ColNewMap";
            // 
            // panelFolder
            // 
            this.panelFolder.Controls.Add(this.txtFolder);
            this.panelFolder.Controls.Add(this.btnFolder);
            this.panelFolder.Controls.Add(this.btnAutoFind);
            this.panelFolder.Controls.Add(this.lblStatus);
            this.panelFolder.Dock = DockStyle.Bottom;
            this.panelFolder.Height = 56;
            this.panelFolder.Name = "panelFolder";
            // 
            // txtFolder
            // 
            this.txtFolder.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.txtFolder.Location = new System.Drawing.Point(0, 4);
            this.txtFolder.Name = "txtFolder";
            this.txtFolder.ReadOnly = true;
            this.txtFolder.Width = 300;
            // 
            // btnFolder
            // 
            this.btnFolder.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnFolder.Location = new System.Drawing.Point(306, 3);
            this.btnFolder.Name = "btnFolder";
            this.btnFolder.Size = new System.Drawing.Size(30, 23);
            this.btnFolder.Text = "...";
            this.btnFolder.UseVisualStyleBackColor = true;
            this.btnFolder.Click += new EventHandler(this.btnFolder_Click);
            // 
            // btnAutoFind
            // 
            this.btnAutoFind.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnAutoFind.Location = new System.Drawing.Point(206, 30);
            this.btnAutoFind.Name = "btnAutoFind";
            this.btnAutoFind.Size = new System.Drawing.Size(130, 23);
            this.btnAutoFind.Text = "Automatisch suchen";
            this.btnAutoFind.UseVisualStyleBackColor = true;
            this.btnAutoFind.Click += new EventHandler(this.btnAutoFind_Click);
            // 
            // lblStatus
            // 
            this.lblStatus.AutoSize = true;
            this.lblStatus.Location = new System.Drawing.Point(0, 34);
            this.lblStatus.Name = "lblStatus";
            // 
            // MapChangeCtrl
            // 
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.panelFolder);
            this.Name = "MapChangeCtrl";
            this.Size = new System.Drawing.Size(340, 260);
            ((ISupportInitialize)(this.dataGridView1)).EndInit();
            this.panelFolder.ResumeLayout(false);
            this.panelFolder.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
