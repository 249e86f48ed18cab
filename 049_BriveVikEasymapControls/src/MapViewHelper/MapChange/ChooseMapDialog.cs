/*
 * Lets the user pick one complete map from a browsable tree of map sources and hands back its
 * connection string. Callers set OldMap and SelectedMapConnectionString, and each setter reloads
 * the tree through FillMaps. FillMaps applies the compatibility filter only when the checkbox is
 * both checked and enabled. While the tree fills, a node whose DSN file matches the current
 * connection string is selected. Selecting a leaf node stores its connection string and enables
 * OK, and closing with no selected node is refused unless the dialog was cancelled.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using BriveVik.Common.Strings;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Browsing;


namespace BriveVik.Easymap.Controls.MapViewHelper.MapChange
{
    public partial class ChooseMapDialog : System.Windows.Forms.Form
    {
        #region Private Construction Stuff

        /// <summary>
        /// Connection string of the chosen map. It is set by the caller, by selecting a leaf node
        /// and by the OK click, and read back by callers after the dialog closes.
        /// </summary>
        string m_selectedMapConnectionString;
        /// <summary>
        /// Map to be replaced. When it is non-null, the compatibility checkbox becomes usable and
        /// the tree can be limited to maps compatible with it.
        /// </summary>
        IPhysicalMap m_oldMap;

        public ChooseMapDialog()
        {
            InitializeComponent();
            // The accept button is removed while the directory combo box has focus and restored
            // when focus leaves, so pressing Enter in the combo box does not press OK.
            layerAuswahl1.DirectoryComboBox.Enter += new EventHandler(layerAuswahl1_Enter);
            layerAuswahl1.DirectoryComboBox.Leave += new EventHandler(layerAuswahl1_Leave);
            // Node-added events drive the preselection of the current map, and the browse start
            // and finish events lock the compatibility checkbox while a browse runs.
            layerAuswahl1.SelectorCtrl.AfterAddNode += new EventHandler<BriveVik.Maps.Providers.Winforms.MelraniaEbenenSelector2.MelraniaEbenenSelector2EventArgs>(SelectorCtrl_AfterAddNode);
            layerAuswahl1.SelectorCtrl.BeforeAddNode += new EventHandler<BriveVik.Maps.Providers.Winforms.MelraniaEbenenSelector2.MelraniaEbenenSelector2EventArgs>(SelectorCtrl_BeforeAddNode);
            layerAuswahl1.SelectorCtrl.BrowseStart += new EventHandler(SelectorCtrl_BrowseStart);
            layerAuswahl1.SelectorCtrl.BrowseFinish += new EventHandler(SelectorCtrl_BrowseFinish);
            // The checkbox starts checked but disabled, so no filtering happens until OldMap is
            // given a map, because FillMaps requires Enabled as well as Checked.
            checkBoxOnlyCompatibles.Checked = true;
            checkBoxOnlyCompatibles.Enabled = false;
            layerAuswahl1.UseAsynchronousFill = true;
            layerAuswahl1.SelectorCtrl.CompleteMapsOnly = true;
            layerAuswahl1.SelectorCtrl.AfterSelect += new TreeViewEventHandler(SelectorCtrl_AfterSelect);
            // OK stays disabled until SelectTreeNode sees a leaf node.
            btnOk.Enabled = false;
        }

        protected override void Dispose(bool disposing)
        {
            // Detaches the node handlers attached in the constructor. A new delegate removes the
            // old one because delegates to the same method and target compare equal.
            layerAuswahl1.SelectorCtrl.AfterAddNode -= new EventHandler<BriveVik.Maps.Providers.Winforms.MelraniaEbenenSelector2.MelraniaEbenenSelector2EventArgs>(SelectorCtrl_AfterAddNode);
            layerAuswahl1.SelectorCtrl.BeforeAddNode -= new EventHandler<BriveVik.Maps.Providers.Winforms.MelraniaEbenenSelector2.MelraniaEbenenSelector2EventArgs>(SelectorCtrl_BeforeAddNode);
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Private Construction Stuff

        void SelectorCtrl_AfterSelect(object sender, TreeViewEventArgs e)
        {
            SelectTreeNode(e.Node);
        }

        void SelectTreeNode(TreeNode node)
        {
            // OK is disabled first, so any selection that is not a leaf BrowseResult (a null node,
            // a folder or another tag) leaves OK disabled and the stored string unchanged.
            btnOk.Enabled = false;
            if (node == null)
                return;
            if (!(node.Tag is BrowseResult))
                return;
            BrowseResult br = (BrowseResult)node.Tag;
            if (br.type != BrowseResultType.Leaf)
                return;
            // Only leaves store a connection string here, and btnOk_Click later overwrites it
            // again from the same node.
            m_selectedMapConnectionString = br.connectionString;
            btnOk.Enabled = true;
        }

        /// <summary>
        /// Verbindungsinformationen über den gewählten Grundlagen
        /// </summary>
        public string SelectedMapConnectionString
        {
            set
            {
                m_selectedMapConnectionString = value;
                // A non-null value reloads the tree at that map's directory, so the current map
                // can be found and preselected. Setting null only clears the stored string.
                if (m_selectedMapConnectionString != null)
                    FillMaps(GetPath(m_selectedMapConnectionString));
            }
            get
            {
                return m_selectedMapConnectionString;
            }
        }

        /// <summary>
        /// Die Karte die zu ersetzen ist
        /// </summary>
        /// <remarks>
        /// Kompatibilitätsbeziehungen werden beachtet.
        /// Wenn Null ist die Kompatibilitätsbeziehung aufgehoben
        /// Es werden alle verfügbaren Karten angezeigt.
        /// </remarks>
        public IPhysicalMap OldMap
        {
            get
            {
                return m_oldMap;
            }
            set
            {
                m_oldMap = value;
                // A null map disables the checkbox, which turns compatibility filtering off in
                // FillMaps. In either case the default listing is then reloaded.
                if (m_oldMap == null)
                    checkBoxOnlyCompatibles.Enabled = false;
                else
                    checkBoxOnlyCompatibles.Enabled = true;
                FillMaps(null);
            }
        }

        void SelectorCtrl_BeforeAddNode(object sender, BriveVik.Maps.Providers.Winforms.MelraniaEbenenSelector2.MelraniaEbenenSelector2EventArgs e)
        {
        }

        /// <summary>
        /// Returns the DSN value with every ".lnk" removed, or null when there is no DSN key. It is
        /// used to compare a node's file with the current selection.
        /// </summary>
        static string GetFilename(string connectionString)
        {
            Hashtable args = ArgumentParser.Parse(connectionString);
            if (!args.Contains("DSN"))
                return null;
            string filename = args["DSN"].ToString();
            filename = filename.Replace(".lnk", "");
            return filename;
        }
        /// <summary>
        /// An explicit Dir value wins; otherwise the folder of the DSN file is used. Example: a DSN
        /// of C:\maps\city.map.lnk becomes C:\maps\city.map, which gives C:\maps. Returns null when
        /// neither key is present.
        /// </summary>
        static string GetPath(string connectionString)
        {
            Hashtable args = ArgumentParser.Parse(connectionString);
            if (args.Contains("Dir"))
                return args["Dir"].ToString();
            if (args.Contains("DSN"))
            {
                string filename = args["DSN"].ToString();
                filename = filename.Replace(".lnk", "");
                return Path.GetDirectoryName(filename);
            }
            return null;
        }

        /// <summary>
        /// Runs for each node the selector adds. If the node's DSN file equals that of
        /// SelectedMapConnectionString, ignoring case, the node is selected. That raises
        /// AfterSelect, which enables OK for a leaf. Any exception is swallowed and the node is
        /// simply not preselected.
        /// </summary>
        void SelectorCtrl_AfterAddNode(object sender, BriveVik.Maps.Providers.Winforms.MelraniaEbenenSelector2.MelraniaEbenenSelector2EventArgs e)
        {
            try
            {
                string filenameNew = GetFilename(e.BrowseResult.connectionString);
                string filenameOld = GetFilename(SelectedMapConnectionString);
                if (filenameNew != null && filenameOld != null && filenameNew.Equals(filenameOld, StringComparison.InvariantCultureIgnoreCase))
                {
                    e.TreeNode.TreeView.SelectedNode = e.TreeNode;
                }
            }
            catch
            {
            }
        }

        void ChooseMapDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            TreeNode node = layerAuswahl1.SelectorCtrl.SelectedNode;
            // Keeps the dialog open when it would close without a selected node, unless the result
            // is Cancel.
            if (node == null && DialogResult != DialogResult.Cancel)
                e.Cancel = true;
        }

        /// <summary>
        /// Copies the connection string from the selected node. OK is enabled only for leaves, and
        /// the button's DialogResult.OK then closes the dialog.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            TreeNode node = layerAuswahl1.SelectorCtrl.SelectedNode;
            if (node == null)
                return;
            if (!(node.Tag is BrowseResult))
                return;
            BrowseResult br = (BrowseResult)node.Tag;
            m_selectedMapConnectionString = br.connectionString;
        }

        /// <summary>
        /// Sets the compatibility target before loading, so the listing that follows is filtered.
        /// The directory argument only decides between the default listing and the folder of
        /// SelectedMapConnectionString.
        /// </summary>
        void FillMaps(string directory)
        {
            if (checkBoxOnlyCompatibles.Checked && checkBoxOnlyCompatibles.Enabled)
                layerAuswahl1.SelectorCtrl.ForceCompatibilityTo = OldMap;
            else
                layerAuswahl1.SelectorCtrl.ForceCompatibilityTo = null;
            if (String.IsNullOrEmpty(directory))
                layerAuswahl1.LoadDirectory();
            else
                layerAuswahl1.CurrentFolder = GetPath(SelectedMapConnectionString);
        }

        /// <summary>
        /// Toggling the filter reloads the default listing with the new setting.
        /// </summary>
        private void checkBoxOnlyCompatibles_CheckedChanged(object sender, EventArgs e)
        {
            FillMaps(null);
        }

        void layerAuswahl1_Enter(object sender, EventArgs e)
        {
            AcceptButton = null;
        }

        void layerAuswahl1_Leave(object sender, EventArgs e)
        {
            AcceptButton = btnOk;
        }

        /// <summary>
        /// Enabled state of the checkbox, saved when a browse starts and restored when it finishes.
        /// </summary>
        bool oldcheckBoxOnlyCompatiblesEnabled = false;
        void SelectorCtrl_BrowseFinish(object sender, EventArgs e)
        {
            this.checkBoxOnlyCompatibles.Enabled = oldcheckBoxOnlyCompatiblesEnabled;
        }

        void SelectorCtrl_BrowseStart(object sender, EventArgs e)
        {
            // Remembers whether the checkbox was usable, then disables it for the length of the
            // browse.
            oldcheckBoxOnlyCompatiblesEnabled = this.checkBoxOnlyCompatibles.Enabled;
            // Kompatitibilität würde zur Suche nach einem bestimmten Datei-Typ führen
            this.checkBoxOnlyCompatibles.Enabled = false;
        }
    }
}
