using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Data.Common;
using BriveVik.Easymap.App.ControlUI;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.Document;
using BriveVik.Easymap.Controls;
using BriveVik.Easymap.Controls.GridControl;
using BriveVik.Easymap.Controls.PropertyView;
using BriveVik.Easymap.Controls.Tabellenauswahl;
using BriveVik.Maps.Analysis;
using BriveVik.WindowlessComponents.Special.Predefined;
using MainFormCommands_Resources = BriveVik.Easymap.App.MainFormCommands.MainFormCommands_Resources;

namespace BriveVik.Easymap.App.Doc
{
    /// <summary>
    /// Tables of a document (adding new tables, table windows of layers and analyses, key, refresh,
    /// link/import) and the docked panels (Tabellen, Inhalt, Eigenschaften).
    /// </summary>
    public static partial class DocumentHelper
    {
        #region New tables
        /// <summary>
        /// Adds a new table to the document (undoable) under a caption not used yet; with
        /// showTable it is shown in a new table window.
        /// </summary>
        public static void CreateNewDataSource(this EMDocument doc, DataSource dataSource, bool showTable = false)
        {
            if (doc == null || dataSource == null)
            {
                throw new ArgumentNullException();
            }
            if (dataSource is EMDataSource emDataSource && emDataSource.DataManager == null)
            {
                emDataSource.DataManager = doc.DataManager;
            }
            if (string.IsNullOrEmpty(dataSource.Caption))
            {
                dataSource.Caption = Document_Resources.Tabellen;
            }
            if (LTComponentHelper.FindComponentByCaptionLocal(doc.DataManager, dataSource.Caption) != null)
            {
                dataSource.Caption = doc.DataManager.GetNextCaptionLocal(dataSource.Caption);
            }
            doc.DataManager.DataSources.Add(dataSource);
            AddCreateUndo(doc, dataSource, doc.DataManager);
            doc.FireDocumentChanged();
            if (showTable)
            {
                CreateTableView(doc, dataSource);
            }
        }

        /// <summary>
        /// A new table holding the text of the clipboard (not yet added to the document); null
        /// when the clipboard holds no text.
        /// </summary>
        public static DataSource GetClipboardDefaultDataSource(EMDocument doc)
        {
            if (doc == null)
            {
                throw new ArgumentNullException(nameof(doc));
            }
            var provider = new BriveVik.Data.Providers.ClipboardDataProvider.ClipboardDataProvider();
            if (!provider.CanUseProvider)
            {
                return null;
            }
            var ds = new EMDataSource(doc.DataManager, provider);
            // The clipboard cannot be read again later, so the rows are kept in the document.
            ds.PersistData = true;
            ds.AutoGenerateColumns();
            ds.Caption = LTComponentHelper.GetNextCaption(doc.DataManager, provider.Caption, false);
            return ds;
        }
        #endregion

        #region Table windows
        /// <summary>
        /// Shows the attribute table of a layer in a new table window.
        /// </summary>
        public static GridControl CreateLayerTableView(this EMDocument doc, GeographicLayer layer)
        {
            return CreateTableView(doc, layer, new LayerBoundGridControlBinder());
        }

        /// <summary>
        /// Shows the result table of an analysis in a new table window.
        /// </summary>
        public static Task CreateAnalysisTableViewAsync(this EMDocument doc, Analysis analysis)
        {
            CreateTableView(doc, analysis, new AnalysisTableViewBinder());
            return Task.CompletedTask;
        }

        /// <summary>
        /// A new table window for the source, bound to it by name through the given binder.
        /// </summary>
        private static GridControl CreateTableView(EMDocument doc, ILTComponent source, IDataBinding binder)
        {
            if (doc == null || source == null)
            {
                throw new ArgumentNullException();
            }
            GridControl grid = new GridControl();
            CreateView(doc, grid, new GridControlUI(), source.Caption);
            CreateBinding(doc, binder, source.Name, grid.Name, false, true);
            return grid;
        }
        #endregion

        #region Key, refresh, link/import
        /// <summary>
        /// Lets the user choose the key columns of a table; the analyses on the table follow the
        /// new key.
        /// </summary>
        public static void EMDataSourceSetPrimaryKey(IWin32Window owner, EMDocument doc, EMDataSource dataSource)
        {
            if (doc == null || dataSource == null)
            {
                throw new ArgumentNullException();
            }
            DataTable table = dataSource.InnerDataSource as DataTable;
            if (table == null)
            {
                return;
            }
            var current = new HashSet<string>(dataSource.PrimaryKey ?? new string[0]);
            using (Form dlg = new Form())
            using (CheckedListBox list = new CheckedListBox())
            using (Button ok = new Button())
            using (Button cancel = new Button())
            {
                dlg.Text = dataSource.Caption;
                dlg.FormBorderStyle = FormBorderStyle.SizableToolWindow;
                dlg.StartPosition = FormStartPosition.CenterParent;
                dlg.ClientSize = new System.Drawing.Size(300, 320);
                list.Dock = DockStyle.Fill;
                list.CheckOnClick = true;
                list.IntegralHeight = false;
                var columns = new List<Column>();
                foreach (Column column in dataSource.Columns)
                {
                    if (column.InnerColumnName != null && table.Columns.Contains(column.InnerColumnName))
                    {
                        columns.Add(column);
                        list.Items.Add(column.Name, current.Contains(column.Name));
                    }
                }
                var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
                ok.Text = "OK";
                ok.DialogResult = DialogResult.OK;
                cancel.Text = "Abbrechen";
                cancel.DialogResult = DialogResult.Cancel;
                buttons.Controls.Add(cancel);
                buttons.Controls.Add(ok);
                dlg.Controls.Add(list);
                dlg.Controls.Add(buttons);
                dlg.AcceptButton = ok;
                dlg.CancelButton = cancel;
                if (dlg.ShowDialog(owner) != DialogResult.OK)
                {
                    return;
                }
                var key = new List<DataColumn>();
                for (int i = 0; i < columns.Count; i++)
                {
                    if (list.GetItemChecked(i))
                    {
                        key.Add(table.Columns[columns[i].InnerColumnName]);
                    }
                }
                try
                {
                    table.PrimaryKey = key.ToArray();
                    // The table keeps the key too: it is saved with it, and the dialog, the table window and the analyses read it.
                    dataSource.PrimaryKey = columns.Where((c, i) => list.GetItemChecked(i)).Select(c => c.Name).ToArray();
                }
                catch (Exception ex)
                {
                    TraceHelper.DisplayError(owner.ToIWindow(), ex, true);
                    return;
                }
            }
            BriveVik.Easymap.App.Analysen.Internal.PrimaryKeyChange.HandlePrimaryKeyChange(doc, dataSource);
            doc.Modified = true;
        }

        /// <summary>
        /// Reads the data of the tables anew from their sources; errors are shown.
        /// </summary>
        public static void RefreshEMDataSources(IWin32Window owner, EMDocument doc, IEnumerable<DataSource> dataSources)
        {
            if (doc == null || dataSources == null)
            {
                throw new ArgumentNullException();
            }
            doc.DataManager.Refresh(dataSources.Where(d => !d.IsNullOrDeleted()), true);
        }

        /// <summary>
        /// Turns a linked table into an imported one (its rows are kept in the document) and an
        /// imported one back into a link to its source, where the source can be read again.
        /// </summary>
        public static void EMDataSourceConvert(IWin32Window owner, EMDocument doc, EMDataSource dataSource)
        {
            if (doc == null || dataSource == null)
            {
                throw new ArgumentNullException();
            }
            if (dataSource.PersistData)
            {
                // A link needs a source that can be stored and read again.
                if (dataSource.DataProvider == null || !dataSource.DataProvider.CanSerialize)
                {
                    return;
                }
                dataSource.PersistData = false;
                try
                {
                    dataSource.Refresh();
                }
                catch (Exception ex)
                {
                    dataSource.PersistData = true;
                    TraceHelper.DisplayError(owner.ToIWindow(), ex, true);
                    return;
                }
            }
            else
            {
                dataSource.PersistData = true;
            }
            doc.Modified = true;
            doc.FireDocumentChanged();
        }
        #endregion

        #region Pages
        /// <summary>
        /// Orders the pages of the document by their captions; the other components keep their
        /// places.
        /// </summary>
        public static void SortPapers(EMDocument doc, bool descending)
        {
            if (doc == null)
            {
                return;
            }
            LTComponentCollection items = doc.NodeManager.Items;
            List<ILTComponent> current = new List<ILTComponent>();
            foreach (ILTComponent c in items)
            {
                current.Add(c);
            }
            IEnumerable<MapView> pages = current.OfType<MapView>();
            List<MapView> sorted = (descending
                ? pages.OrderByDescending(p => p.Caption, StringComparer.CurrentCultureIgnoreCase)
                : pages.OrderBy(p => p.Caption, StringComparer.CurrentCultureIgnoreCase)).ToList();

            List<ILTComponent> target = new List<ILTComponent>(current);
            int next = 0;
            for (int i = 0; i < target.Count && next < sorted.Count; i++)
            {
                if (target[i] is MapView)
                {
                    target[i] = sorted[next++];
                }
            }
            for (int i = 0; i < target.Count; i++)
            {
                if (!ReferenceEquals(items[i], target[i]))
                {
                    items.MoveTo(target[i], i);
                }
            }
            doc.Modified = true;
        }
        #endregion

        #region Panels
        /// <summary>
        /// Shows the panel of the type: an open one is activated (with activate), else a new one is
        /// created. init runs for a new panel only.
        /// </summary>
        private static void ShowPanel(EMDocument doc, Type componentType, Func<LTComponentUserControl> createComponent,
            Func<DockingControlUI> createControlUI, string caption, bool activate, Action<DockingControlUI> init)
        {
            if (doc == null)
            {
                throw new ArgumentNullException(nameof(doc));
            }
            ILTComponent existing = doc.NodeManager.Items.FindByTypeLocal(componentType).FirstOrDefault();
            if (existing != null)
            {
                if (activate && doc.Form is MainForm mainForm)
                {
                    mainForm.ActivateComponent(existing);
                }
                return;
            }
            DockingControlUI controlUI = createControlUI();
            LTComponentUserControl component = createComponent();
            CreateView(doc, component, controlUI, caption ?? component.Caption);
            init?.Invoke(controlUI);
        }

        /// <summary>
        /// Shows the panel of the tables (Tabellen); activate brings it to the front.
        /// </summary>
        public static Task ShowTabellenauswahlAsync(this EMDocument doc, bool activate)
        {
            ShowTabellenauswahl(doc, activate);
            return Task.CompletedTask;
        }

        public static void ShowTabellenauswahl(EMDocument doc, bool activate)
        {
            ShowPanel(doc, typeof(Tabellenauswahl), () => new Tabellenauswahl(), () => new TabellenauswahlControlUI(),
                Document_Resources.Tabellen, activate, null);
        }

        /// <summary>
        /// Shows the content panel (Inhalt) and brings it to the front.
        /// </summary>
        public static void ShowInhalt(EMDocument doc)
        {
            ShowPanel(doc, typeof(InhaltExplorer), () => new InhaltExplorer(), () => new InhaltExplorerControlUI(),
                Document_Resources.Inhalt, true, ui => ((InhaltExplorerControlUI)ui).Initialize());
        }

        public static Task ShowInhaltAsync(EMDocument doc)
        {
            ShowInhalt(doc);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Shows the property panel (Eigenschaften) and brings it to the front.
        /// </summary>
        public static Task ShowPropertyViewAsync(EMDocument doc)
        {
            ShowPanel(doc, typeof(PropertyView), () => new PropertyView(), () => new PropertyViewControlUI(),
                MainFormCommands_Resources.PropertyViewCaption, true, ui => ((PropertyViewControlUI)ui).Initialize());
            return Task.CompletedTask;
        }
        #endregion
    }
}
