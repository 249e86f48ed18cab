using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.UIElements;
using BriveVik.Data.Common;
using BriveVik.Drawing.Winforms;
using Crownwood.DotNetMagic.Controls;

namespace BriveVik.Easymap.Controls.Tabellenauswahl
{
    /// <summary>
    /// Table window: a tree of the document's data sources (tables, views, queries), each with its
    /// columns as child nodes when <see cref="ShowColumns"/> is set. Captions and icons come from
    /// <see cref="Descriptor"/>. The tool bar offers import, link, query and refresh, and a link to
    /// the data catalogue; what they do is left to the handlers of the matching events.
    /// </summary>
    [ToolboxItem(false)]
    public class Tabellenauswahl : LTComponentUserControl
    {
        /// <summary>
        /// Category of the commands a data source offers to the table selection (e.g. its default
        /// "show table window" command), in the "Group\SubGroup" form of the other command categories.
        /// </summary>
        public const string CommandCategory = "Data\\Tabellenauswahl";

        private readonly ToolStrip m_toolStrip;
        private readonly ToolStripButton m_toolImport;
        private readonly ToolStripButton m_toolLink;
        private readonly ToolStripButton m_toolQuery;
        private readonly ToolStripButton m_toolRefresh;
        private readonly LinkLabel m_linkDataCatalog;
        private readonly TreeControl m_tree;
        private IEnumerable<ILTComponent> m_dataSources;
        private ILTComponent[] m_shownSources = new ILTComponent[0];
        private bool m_showColumns;

        public Tabellenauswahl()
        {
            m_tree = new TreeControl { Dock = DockStyle.Fill };
            m_tree.DoubleClick += Tree_DoubleClick;
            m_tree.KeyDown += Tree_KeyDown;

            m_toolImport = new ToolStripButton("Importieren", null, (s, e) => NewImport?.Invoke(this, EventArgs.Empty)) { ToolTipText = "Neue Tabelle importieren" };
            m_toolLink = new ToolStripButton("Verknüpfen", null, (s, e) => NewLink?.Invoke(this, EventArgs.Empty)) { ToolTipText = "Neue Verknüpfung erstellen" };
            m_toolQuery = new ToolStripButton("Abfrage", null, (s, e) => NewQuery?.Invoke(this, EventArgs.Empty)) { ToolTipText = "Neue Abfrage erstellen" };
            m_toolRefresh = new ToolStripButton("Aktualisieren", null, (s, e) => OnRefreshClicked()) { ToolTipText = "Daten aktualisieren" };
            m_toolStrip = new ToolStrip(m_toolImport, m_toolLink, m_toolQuery, new ToolStripSeparator(), m_toolRefresh) { Dock = DockStyle.Top, GripStyle = ToolStripGripStyle.Hidden };

            m_linkDataCatalog = new LinkLabel { Dock = DockStyle.Bottom, Text = "Daten aus dem Datenkatalog installieren", Visible = false, AutoSize = false, Height = 22 };
            m_linkDataCatalog.LinkClicked += (s, e) => DataCatalogLinkClicked?.Invoke(this, EventArgs.Empty);

            Controls.Add(m_tree);
            Controls.Add(m_linkDataCatalog);
            Controls.Add(m_toolStrip);
        }

        public event EventHandler NewImport;
        public event EventHandler NewLink;
        public event EventHandler NewQuery;
        /// <summary>Raised on a double click on a data source node.</summary>
        public event EventHandler NodeDoubleClick;
        /// <summary>Raised when Delete is pressed on a data source node.</summary>
        public event EventHandler NodeDelete;
        /// <summary>Raised by the refresh button before the tree is built again.</summary>
        public event EventHandler Refreshing;
        public event EventHandler DataCatalogLinkClicked;

        /// <summary>
        /// The tree that shows the data sources.
        /// </summary>
        [Browsable(false)]
        public TreeControl Tree => m_tree;

        /// <summary>
        /// Supplies caption and icon of each data source; without it the source's caption is shown.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public UITypeDescriptor Descriptor { get; set; }

        /// <summary>
        /// The data sources to show. The sequence is read again by every <see cref="DataRefresh"/>,
        /// so a live (lazily evaluated) sequence keeps the tree current.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IEnumerable<ILTComponent> DataSources
        {
            get { return m_dataSources; }
            set
            {
                m_dataSources = value;
                DataRefresh(true);
            }
        }

        [DefaultValue(false)]
        public bool ShowLinkDataCatalog
        {
            get { return m_linkDataCatalog.Visible; }
            set { m_linkDataCatalog.Visible = value; }
        }

        [DefaultValue(false)]
        public bool ShowColumns
        {
            get { return m_showColumns; }
            set
            {
                if (m_showColumns == value) return;
                m_showColumns = value;
                DataRefresh(true);
            }
        }

        /// <summary>
        /// The data source of the selected node; null when a column or nothing is selected.
        /// </summary>
        [Browsable(false)]
        public ILTComponent SelectedItem => m_tree.SelectedNode?.Tag as ILTComponent;

        /// <summary>
        /// The selected column with its data source; null when no column is selected.
        /// </summary>
        [Browsable(false)]
        public Tuple<ILTComponent, Column> SelectedColumn => m_tree.SelectedNode?.Tag as Tuple<ILTComponent, Column>;

        /// <summary>
        /// Builds the tree again from <see cref="DataSources"/>. Without force it is only rebuilt
        /// when the list of sources changed. Expanded sources and the selection are kept.
        /// </summary>
        public void DataRefresh(bool force)
        {
            ILTComponent[] sources = m_dataSources?.Where(ds => ds != null && !ds.Deleted).ToArray() ?? new ILTComponent[0];
            if (!force && sources.SequenceEqual(m_shownSources))
                return;

            object selectedTag = m_tree.SelectedNode?.Tag;
            var expanded = new HashSet<ILTComponent>(m_tree.Nodes.Cast<Node>().Where(n => n.Expanded).Select(n => n.Tag as ILTComponent).Where(c => c != null));

            m_tree.Nodes.Clear();
            m_shownSources = sources;
            Node toSelect = null;
            foreach (ILTComponent source in sources)
            {
                Node node = CreateNode(source);
                m_tree.Nodes.Add(node);
                if (Equals(source, selectedTag)) toSelect = node;

                if (m_showColumns)
                {
                    ColumnCollection columns = source.ToDataSource()?.Columns;
                    if (columns != null)
                    {
                        foreach (Column col in columns)
                        {
                            var colNode = new Node(col.Caption ?? col.Name) { Tag = Tuple.Create(source, col) };
                            node.Nodes.Add(colNode);
                            var selCol = selectedTag as Tuple<ILTComponent, Column>;
                            if (selCol != null && Equals(selCol.Item1, source) && Equals(selCol.Item2, col)) toSelect = colNode;
                        }
                    }
                    if (expanded.Contains(source)) node.Expand();
                }
            }
            if (toSelect != null) toSelect.Select();
        }

        private Node CreateNode(ILTComponent source)
        {
            var node = new Node(source.Caption) { Tag = source };
            if (Descriptor == null)
                return node;
            try
            {
                var size = new BriveVik.Drawing.Size(16, 16);
                TypeDescription desc = Descriptor.GetTypeDescription(source, null, size, false);
                if (!string.IsNullOrEmpty(desc.Caption)) node.Text = desc.Caption;
                node.Image = desc.GetIcon(new IconProviderArgs(size, BackColor.FromGDI(), WinformsFactory.Default))?.ToGDI();
            }
            catch (Exception ex)
            {
                BriveVik.Common.Logging.TraceHelper.TraceError(ex, true);
            }
            return node;
        }

        private void OnRefreshClicked()
        {
            Refreshing?.Invoke(this, EventArgs.Empty);
            DataRefresh(true);
        }

        private void Tree_DoubleClick(object sender, EventArgs e)
        {
            if (SelectedItem != null)
                NodeDoubleClick?.Invoke(this, EventArgs.Empty);
        }

        private void Tree_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Delete && SelectedItem != null)
            {
                NodeDelete?.Invoke(this, EventArgs.Empty);
                e.Handled = true;
            }
        }
    }
}
