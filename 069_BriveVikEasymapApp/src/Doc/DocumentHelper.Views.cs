using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using BriveVik.Common.ComponentModel;
using BriveVik.Data.Common;
using BriveVik.Easymap.App.ControlUI;
using BriveVik.Easymap.App.ControlUI.CommonCommands;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.Dialogs.EMImportWizard;
using BriveVik.Easymap.Controls;
using BriveVik.Easymap.Controls.Controls;
using BriveVik.Easymap.Controls.GridControl;
using BriveVik.Maps.Providers;
using Resources = BriveVik.Easymap.App.Properties.Resources;

namespace BriveVik.Easymap.App.Doc
{
    /// <summary>
    /// The views of a document (pages, panels, tables), saving questions, the import wizard and the
    /// reload of the map lists.
    /// </summary>
    public static partial class DocumentHelper
    {
        #region Arguments of the import wizard
        /// <summary>
        /// Window, document and mode (import or link) of an import wizard run.
        /// </summary>
        public class ShowImportWizardArgs
        {
            public ShowImportWizardArgs(IWin32Window owner, EMDocument document, bool link)
            {
                Owner = owner;
                Document = document;
                Verknuepfen = link;
            }

            /// <summary>
            /// The wizard starts with the given provider; the page choosing the provider is left
            /// out.
            /// </summary>
            public ShowImportWizardArgs(IWin32Window owner, EMDocument document, bool link, BriveVik.Data.Common.Winforms.IDataProviderUI provider)
                : this(owner, document, link)
            {
                Provider = provider;
            }

            /// <summary>
            /// The provider the wizard is fixed to, null: the user chooses one.
            /// </summary>
            public BriveVik.Data.Common.Winforms.IDataProviderUI Provider { get; private set; }

            public IWin32Window Owner { get; private set; }

            public EMDocument Document { get; private set; }

            /// <summary>
            /// True: the table stays linked to its source; false: the rows are imported.
            /// </summary>
            public bool Verknuepfen { get; private set; }

            /// <summary>
            /// The table created by the wizard, null when it was cancelled.
            /// </summary>
            public EMDataSource Result { get; set; }

            /// <summary>
            /// The table created by the wizard (the same as Result).
            /// </summary>
            public EMDataSource DataSource
            {
                get { return Result; }
                set { Result = value; }
            }
        }
        #endregion

        #region Views
        /// <summary>
        /// Puts a component into the document and shows it through its control UI, under the
        /// given caption.
        /// </summary>
        public static void CreateView(EMDocument doc, ILTComponent component, IControlUI controlUI, string caption)
        {
            if (doc == null || component == null || controlUI == null)
            {
                throw new ArgumentNullException();
            }
            if (caption != null)
            {
                component.Caption = caption;
            }
            // A new view gets a name of its own: designer code names every instance of a view alike.
            component.Name = Guid.NewGuid().ToString();
            doc.NodeManager.Items.Add(component);

            controlUI.Document = doc;
            controlUI.Bind(component);
            controlUI.InsertUI();
            doc.ControlUIManager.Items.Add(controlUI);
        }

        /// <summary>
        /// Adds a new page (map view) to the document and makes it the active page.
        /// </summary>
        public static MapView CreateMapView(EMDocument doc)
        {
            MapView mapView = new MapView();
            string caption = LTComponentHelper.GetNextCaption(doc.NodeManager, Resources.PageCaption, false);
            CreateView(doc, mapView, new MapViewUI(doc), caption);
            // The page's sheet gets its own control UI (element factory, drop and insert handling,
            // undo); it lies inside the view, so it is bound without being added to the document.
            EasyMapContainerCtrlUI sheetUI = new EasyMapContainerCtrlUI();
            sheetUI.Document = doc;
            sheetUI.Bind(mapView.MapContainer);
            sheetUI.InsertUI();
            doc.ControlUIManager.Items.Add(sheetUI);
            // A new page has no data binding to wait for, so it paints at once.
            mapView.MapContainer.EnablePaint = true;
            doc.ActivePage = mapView;
            return mapView;
        }

        /// <summary>
        /// Shows a table (data source, view or structure) in a new table window, bound to the
        /// source by name.
        /// </summary>
        public static GridControl CreateTableView(this EMDocument doc, ILTComponent source)
        {
            if (doc == null || source == null)
            {
                throw new ArgumentNullException();
            }
            GridControl grid = new GridControl();
            CreateView(doc, grid, new GridControlUI(), source.Caption);
            CreateBinding(doc, new GridControlDataBinder(), source.Name, grid.Name, false, true);
            return grid;
        }

        /// <summary>
        /// Puts a query into the document's view list (undoable), links it to the tables it reads
        /// and, with showTable, shows it in a new table window.
        /// </summary>
        public static Task CreateEMViewAsync(this EMDocument doc, EMView view, bool showTable)
        {
            if (doc == null || view == null)
            {
                throw new ArgumentNullException();
            }
            if (view.ViewManager == null)
            {
                view.ViewManager = doc.ViewManager;
            }
            doc.ViewManager.Views.Add(view);
            view.UpdateEMViewBindings(doc);
            AddCreateUndo(doc, view, doc.ViewManager);
            doc.FireDocumentChanged();

            if (showTable)
            {
                CreateTableView(doc, view);
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Creates a new query in the query editor; on OK it is put into the document and shown in
        /// a table window. Returns the new query, null when the editor was cancelled.
        /// </summary>
        public static async Task<EMView> CreateEMViewAsync(this EMDocument doc, IWin32Window owner)
        {
            if (doc == null)
            {
                throw new ArgumentNullException();
            }
            EMView view = new EMView(doc);
            view.Caption = LTComponentHelper.GetNextCaption(doc.ViewManager, Resources.NeueAbfrage, false);

            DialogResult result = await view.EditAsync(doc, owner);
            if (result != DialogResult.OK)
            {
                view.Dispose();
                return null;
            }

            await CreateEMViewAsync(doc, view, true);
            return view;
        }

        /// <summary>
        /// Shows the table with the given name in a new table window.
        /// </summary>
        public static GridControl CreateTableView(EMDocument doc, string sourceName)
        {
            ILTComponent source = doc.FindNamedObject(sourceName);
            if (source == null)
            {
                throw new ArgumentException(sourceName, nameof(sourceName));
            }
            return CreateTableView(doc, source);
        }

        /// <summary>
        /// Shows the attribute table of a geographic structure in a new table window.
        /// </summary>
        public static GridControl CreateStructureTableView(this EMDocument doc, IGeographicStructure structure)
        {
            return CreateTableView(doc, (ILTComponent)structure);
        }

        /// <summary>
        /// Brings the pages of the document into the order of the tabs of its window. Only the
        /// places held by pages change; the other components keep theirs.
        /// </summary>
        public static void SortMapviewLikeTabControls(EMDocument doc, ITabControl tabControl)
        {
            if (doc == null || tabControl == null)
            {
                return;
            }
            LTComponentCollection items = doc.NodeManager.Items;
            List<ILTComponent> current = new List<ILTComponent>();
            foreach (ILTComponent c in items)
            {
                current.Add(c);
            }
            List<MapView> tabOrder = new List<MapView>();
            foreach (ITabPage page in tabControl.TabPages)
            {
                if (page.Control is MapView mv && current.Contains(mv))
                {
                    tabOrder.Add(mv);
                }
            }

            // The places of the pages in the list, filled in the order of the tabs.
            List<ILTComponent> target = new List<ILTComponent>(current);
            int next = 0;
            for (int i = 0; i < target.Count && next < tabOrder.Count; i++)
            {
                if (target[i] is MapView)
                {
                    target[i] = tabOrder[next++];
                }
            }
            for (int i = 0; i < target.Count; i++)
            {
                if (!ReferenceEquals(items[i], target[i]))
                {
                    items.MoveTo(target[i], i);
                }
            }
        }
        #endregion

        #region Dialogs
        /// <summary>
        /// Asks whether the changes of the document are to be saved.
        /// </summary>
        public static DialogResult AskSave(EMDocument doc)
        {
            string text = string.Format(Resources.AskSaveChanges0, doc.Caption);
            return MessageBox.Show(doc.Form as IWin32Window, text, EMApplication.ProductName,
                MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
        }

        /// <summary>
        /// Lets the user choose the file the document is saved to. False when cancelled.
        /// </summary>
        public static bool GetProjektFilename(EMDocument doc)
        {
            using (SaveFileDialog dlg = new SaveFileDialog())
            {
                dlg.Filter = EMApplication.Current.SaveFileFormats.Filter;
                dlg.DefaultExt = Resources.DefaultExtension;
                dlg.AddExtension = true;
                dlg.OverwritePrompt = true;
                dlg.CheckPathExists = true;
                dlg.SupportMultiDottedExtensions = true;
                if (!string.IsNullOrEmpty(doc.Filename))
                {
                    dlg.InitialDirectory = Path.GetDirectoryName(doc.Filename);
                    dlg.FileName = Path.GetFileName(doc.Filename);
                }
                else
                {
                    dlg.InitialDirectory = GlobalSettings.Current.InitialOpenFileDirectory;
                    dlg.FileName = doc.Title;
                }
                if (dlg.ShowDialog(doc.Form as IWin32Window) != DialogResult.OK)
                {
                    return false;
                }
                doc.Filename = dlg.FileName;
                return true;
            }
        }

        /// <summary>
        /// Shows the page setup of a page (the page's own command).
        /// </summary>
        public static DialogResult ShowPageSettingsDialog(EMDocument doc, MapView mapView)
        {
            if (mapView == null || mapView.MapContainer == null)
            {
                return DialogResult.Cancel;
            }
            var zeichenflaeche = mapView.MapContainer.Zeichenflaeche;
            // The same steps as the page's own command (CommandPageSetup), here with the result
            // of the dialog given back.
            using (var dlg = new BriveVik.Easymap.Controls.Dialogs.PageSetup.DlgPageSetup())
            {
                if (mapView.CurrentPrintDocument != null)
                {
                    dlg.PhysicalPrinterSettings = mapView.CurrentPrintDocument.PrinterSettings;
                }
                dlg.PhysicalPageSettings = (BriveVik.Common.Printing.DeviceIndependentPageSettings)(object)zeichenflaeche.PhysicalPageSettings.Clone();
                dlg.LogicalPageSettings = (BriveVik.Common.Printing.DeviceIndependentPageSettings)(object)zeichenflaeche.LogicalPageSettings.Clone();
                dlg.Overlapping = zeichenflaeche.Overlap;

                DialogResult result = dlg.ShowDialog(doc?.Form as IWin32Window);
                if (result == DialogResult.Cancel)
                {
                    return result;
                }
                if (doc?.Form is MainForm mainForm)
                {
                    mainForm.PrinterSettingsChanged = true;
                }
                doc?.UndoManager?.BeginContainer(Resources.SeiteEinrichten, null);
                try
                {
                    zeichenflaeche.SetPageParameters(
                        dlg.LogicalPageSettings,
                        dlg.PhysicalPageSettings,
                        dlg.Overlapping,
                        dlg.AdaptElementsToNewSize);
                }
                finally
                {
                    doc?.UndoManager?.EndContainer();
                }
                return result;
            }
        }

        /// <summary>
        /// Shows the property editor for the objects; the changes are one undo step. A single object whose
        /// editing is handed to a function (an analysis layer: its analysis's pages; a report frame: its report's settings)
        /// is edited by it.
        /// </summary>
        public static async Task DoEditPropertiesAsync(EMDocument doc, IEnumerable<object> objects)
        {
            if (objects.Count() == 1 && ((objects.First() as Analysen.Layer.ISupportsEditPropertiesFunc)?.EditPropertiesFunc != null || (objects.First() as Reporting.WindowlessComponents.EMReportWindowlessComponent)?.EditPropertiesHandler != null) && objects.First() is BriveVik.Common.Interfaces.ICustomPropertyEditing custom)
            {
                await custom.EditPropertiesAsync();
                return;
            }
            using (EMCommandEditProperties cmd = new EMCommandEditProperties(objects, doc))
            {
                await cmd.ExecuteAsync(doc?.Form as IWin32Window, false);
            }
        }

        public static Task DoEditPropertiesAsync(EMDocument doc, object obj)
        {
            return DoEditPropertiesAsync(doc, new object[] { obj });
        }

        /// <summary>
        /// Runs the import wizard; the new table is added to the document and shown.
        /// </summary>
        public static Task RunImportWizardAsync(ShowImportWizardArgs args)
        {
            if (ShowImportWizard(args))
            {
                CreateNewDataSource(args.Document, args.DataSource, true);
            }
            return Task.CompletedTask;
        }

        public static Task RunImportWizardAsync(this EMDocument doc, ShowImportWizardArgs args)
        {
            return RunImportWizardAsync(args);
        }

        /// <summary>
        /// Runs the import wizard and gives the new table in args.DataSource, not yet added to the
        /// document (see CreateNewDataSource). False when the wizard was cancelled.
        /// </summary>
        public static bool ShowImportWizard(ShowImportWizardArgs args)
        {
            EMDocument doc = args.Document;
            using (EMStdImportWizard wizard = new EMStdImportWizard())
            {
                wizard.Document = doc;
                wizard.Verknuepfen = args.Verknuepfen;
                if (args.Provider != null)
                {
                    wizard.ForceProvider(args.Provider);
                }
                if (wizard.ShowDialog(args.Owner) != DialogResult.OK)
                {
                    return false;
                }
                args.Result = wizard.CreateDataSource();
                return args.Result != null;
            }
        }
        #endregion

        #region Maps
        /// <summary>
        /// Lists the available maps anew in the map panels of all open documents (after maps were
        /// installed or the map service changed).
        /// </summary>
        public static void ReloadMaps()
        {
            EMApplication app = EMApplication.Current;
            if (app == null)
            {
                return;
            }
            foreach (EMDocument doc in app.Documents)
            {
                foreach (LayerAuswahl la in doc.NodeManager.FindByType<LayerAuswahl>())
                {
                    la.ReloadMaps(false);
                }
            }
        }
        #endregion
    }
}
