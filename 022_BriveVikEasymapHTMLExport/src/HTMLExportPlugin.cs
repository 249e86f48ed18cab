/*
 * Adds a toolbar command and an "htmlexport" command-line handler that export a map sheet or a
 * report to HTML. The button path builds an HTMLExport for the active page and restores saved
 * designs from the page's and the document's plugin state. It then runs a two-page wizard and
 * either exports the drawing surface directly or, when the target is a report component, lets
 * ExportReport write one export per report page plus an index. The command-line path does the same
 * without a wizard, picking a saved design by caption. m_Doc holds the document only for the
 * length of one run and is cleared in finally blocks, and export_QueryTables reads it while that
 * run is active.
 */
using BriveVik.Common;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Graphics;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Logging;
using BriveVik.Common.Strings;
using BriveVik.Data.Matching;
using BriveVik.Drawing.Winforms;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.Reporting;
using BriveVik.Easymap.App.Reporting.WindowlessComponents;
using BriveVik.Easymap.HTMLExport.Designs.ClickMap;
using BriveVik.Easymap.HTMLExport.Properties;
using Resources = BriveVik.Easymap.HTMLExport.Properties.Resources;
using BriveVik.GDI.Interop;
using BriveVik.Services;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting.IterationControllers;
using BriveVik.WindowlessComponents.Special.Special;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace BriveVik.Easymap.HTMLExport
{
    public sealed class HTMLExportPlugin : IEMPlugin, IDisposable
    {
        private EMRegisteredCommand m_Command;
        private EMPluginManager m_Manager;
        private Easymap.App.Doc.EMDocument m_Doc;

        /// <summary>
        /// The command is created once per plugin instance: Initialize adds it to the manager,
        /// UnInitialize removes it, and Dispose detaches its handlers.
        /// </summary>
        public HTMLExportPlugin()
        {
            m_Command = new EMRegisteredCommand(
                EMRegisteredCommandType.Button,
                Resources.cmdText);
            m_Command.Category = "10";
            m_Command.Ordinal = 3;
            m_Command.Click += new EMRegisteredCommandDelegate(m_Command_Click);
            m_Command.Update += new EMRegisteredCommandDelegate(m_Command_Update);
            // The icon is rendered from the cached XAML image at whatever size and back color the
            // caller asks for.
            m_Command.IconProvider = new StaticImageIconProvider(args =>
            {
                return XamlImageCache.Instance.GetBitmap("webseitenexport", Resources.webseitenexport, args.Size, args.BackColor);
            });
        }

        public void Initialize(EMPluginManager manager)
        {
            m_Manager = manager;
            manager.RegisteredCommands.Add(m_Command);
            // The help text gives the argument order that commandLineHandler reads: sheet caption,
            // saved design caption, target directory, and optional document file.
            manager.Application.CommandLineHandlers.Add("htmlexport", new EMCommandLineHandlerItem(commandLineHandler) { CommandLineHelp = "htmlexport <Blatt> <Design> <Verzeichnis> [Kartenmappe]" });
        }

        public void UnInitialize(EMPluginManager manager)
        {
            manager.RegisteredCommands.Remove(m_Command);
            m_Manager = null;
        }

        private void m_Command_Update(object sender, EMRegisteredCommandArgs e)
        {

        }

        private void m_Command_Click(object sender, EMRegisteredCommandArgs e)
        {
            // m_Doc must be set before the wizard opens, because export_QueryTables returns no
            // tables while it is null; the finally block at the end of this method clears it
            // again.
            m_Doc = e.Document;

            //Setup Export
            var export = new HTMLExport();
            export.Document = m_Doc;
            // The active page's container must be a PaperBasedContainerCtrl; any other container
            // makes this cast throw before the try block is entered.
            export.Root = ((PaperBasedContainerCtrl)m_Doc.ActivePage.MapContainer).Zeichenflaeche;
            export.QueryTables += new PageChooseMatchingTable.QueryTablesEventHandler(export_QueryTables);

            // Returns the page-level state, after moving any initialized designs over from the
            // document-level state.
            var savedState = GetPluginState(e.Document, export, m_Doc.ActivePage);

            try
            {
                // The output root defaults to the document's folder; an unsaved document with a
                // null filename, or an empty folder name, falls back to the global initial open
                // directory.
                if (e.Document.Filename != null)
                    export.OutputPathRoot = System.IO.Path.GetDirectoryName(e.Document.Filename);

                if (string.IsNullOrEmpty(export.OutputPathRoot))
                    export.OutputPathRoot = EMApplication.Current.GlobalSettings.InitialOpenFileDirectory;

                // Example: document title "Plan" and page caption "North" give "Plan - North", and
                // then any characters that are invalid in a filename are replaced with "_".
                export.Title = string.Format("{0} - {1}", e.Document.Title, e.Document.Form.ActivePage.Caption);

                export.Title = FilenameHelper.ReplaceInvalidCharactersFilenameWithoutPathOnly(export.Title, "_");

                // Rebinds each saved design to this export and drops any whose Init throws. The
                // count is taken after this step, so designs dropped here do not mark the document
                // modified.
                InitPluginState(e.Document, export, savedState);

                // Snapshot of the design count; if the wizard adds or deletes saved designs, the
                // comparison after the dialog marks the document modified.
                int anzSavedAlt = savedState.SavedDesigns.Count;

                export.SavedDesigns = savedState.SavedDesigns;

                var wiz = new WizardDialog();
                wiz.Title = Resources.WebseiteExportieren;
                wiz.ApplyPageImage = false;
                wiz.CaptionXamlImageDefinition = Resources.webseitenexport;
                wiz.SetHelpProvider("HTMLExport");

                var page1 = new PageChooseDesign(export);
                var page2 = new PageImageExport(export, e.Document);

                wiz.Pages.Add(page1);
                wiz.Pages.Add(page2);

                Telemetry.LogAction("HTMLExport.Show");

                // Export only runs on OK; a cancelled wizard still reaches the modified check
                // below.
                if (wiz.ShowDialog(e.Document.Form) == DialogResult.OK)
                {
                    //Output
                    try
                    {
                        // The wait indicator is disposed when the using block exits, including
                        // when an export throws into the catch blocks below.
                        using (new PleaseWait(e.Document.Form))
                        {
                            // Report targets go through ExportReport, which writes the pages and
                            // the index and opens the result itself; any other target is exported
                            // once here.
                            if (export.Target is EMReportWindowlessComponent)
                            {
                                ExportReport(export);
                                Telemetry.LogAction("HTMLExport.DoExport.Report", new Dictionary<string, string> { { "Name", export.Design.Caption } }, null);
                            }
                            else
                            {
                                export.DoExport(WinformsFactory.Default);
                                Telemetry.LogAction("HTMLExport.DoExport", new Dictionary<string, string> { { "Name", export.Design.Caption } }, null);

                                ShowErgebnis(export);

                                //Cleanup
                                if (export.CurrentExportImage != null)
                                {
                                    export.CurrentExportImage.Dispose();
                                    export.CurrentExportImage = null;
                                }
                            }
                        }
                    }
                    catch (BitmapTooLargeException bex)
                    {
                        // BitmapTooLargeException and OutOfMemoryException get the low-memory
                        // message, and cancellation gets the generic export error with its final
                        // flag false. Each error is shown here and not rethrown, so the modified
                        // check still runs.
                        TraceHelper.DisplayError(e.Document.Form.ToIWindow(), bex, Resources.ZuWenigArbeitsspeicher, true, true);
                    }
                    catch (OutOfMemoryException bex)
                    {
                        TraceHelper.DisplayError(e.Document.Form.ToIWindow(), bex, Resources.ZuWenigArbeitsspeicher, true, true);
                    }
                    catch (OperationCanceledException bex)
                    {
                        TraceHelper.DisplayError(e.Document.Form.ToIWindow(), bex, Resources.ErrorExport, true, false);
                    }
                    catch (Exception ex)
                    {
                        TraceHelper.DisplayError(e.Document.Form.ToIWindow(), ex, Resources.ErrorExport, true, true);
                    }
                }

                if (anzSavedAlt != savedState.SavedDesigns.Count)
                    m_Doc.SetModified();
            }
            finally
            {
                m_Doc = null;
            }
        }

        /// <summary>
        /// Exports every report page as its own HTML export and collects a link to each page's
        /// index.htm. It then builds an overall index, either as a click map over the iterated
        /// layer or as a plain link list. The generator's Start is paired with End in the outer
        /// finally block.
        /// </summary>
        private void ExportReport(HTMLExport export)
        {
            if (!(export.Target is EMReportWindowlessComponent))
                throw new InvalidOperationException();

            var reportComponent = (EMReportWindowlessComponent)export.Target;

            var generator = new EMReportGenerator();
            generator.Document = this.m_Doc;
            generator.Report = reportComponent.Report;

            var inselController = reportComponent.Report.IterationController as InseldarstellungIterationController;

            // Pages are named by title unless the report iterates with an
            // InseldarstellungIterationController, in which case they are named by tag; the click
            // map built later for that same controller links to "[Key]/index.htm".
            var namingConventions = EMReportPageHtmlExport.OutputPageNameConventions.PageTitle;

            if (inselController != null)
                namingConventions = EMReportPageHtmlExport.OutputPageNameConventions.PageTag;

            var indexPage = new ReportIndexPage();

            // A single args object carries every progress update, and the outer finally block
            // marks it Finished.
            var args = new ProgressEventArgs(this, string.Format(Resources.HTMLExportVon0, generator.Report.Caption));
            m_Doc.SomeProgressChanged(this, args);

            try
            {
                generator.Start();
                for (var i = 0; i < generator.PageCount; i++)
                {
                    // Example: page 3 of 8 reports 3 * 100 / 8 = 37 percent before the page is
                    // written; the update after the last page reports 100.
                    args.Percent = i * 100 / generator.PageCount;
                    args.Text = string.Format(Resources.ExportReportProgress, i, generator.PageCount);
                    this.m_Doc.SomeProgressChanged(this, args);
                    var oldExport = new EMReportPageHtmlExport(export, generator, namingConventions, i);

                    try
                    {
                        oldExport.DoExport(WinformsFactory.Default);

                        // The generator's page index has to be mapped to the controller's output
                        // page index before asking the controller for that page's caption.
                        var outputPageIndex = generator.PageIndexToControllerOutputPageIndex(i);
                        indexPage.AddLink(Path.Combine(oldExport.OutputPath, "index.htm"), reportComponent.Report.IterationController.GetPageCaption(outputPageIndex));

                        args.Percent = (i + 1) * 100 / generator.PageCount;
                        args.Text = string.Format(Resources.ExportReportProgress, i, generator.PageCount);
                        this.m_Doc.SomeProgressChanged(this, args);
                    }
                    finally
                    {
                        oldExport.Dispose();
                    }

                    // Cancel is checked only after the current page has been written and disposed.
                    // After the break, the index is still built from the pages finished so far.
                    if(args.Cancel )
                    {
                        MessageBox.Show(Resources.HTMLReportDurchBenutzerAbgebrochen);
                        break;
                    }
                }

                //Alle Seiten erstellt, jetzt den Index erstellen
                var design = export.Design;
                // The current design is captured before this try block and restored in finally,
                // because the island branch replaces export.Design with the click map.
                try
                {
                    // An index is written only when a ClickMap design is available; if several are
                    // found, the loop keeps the last one, and if none is found, no index is
                    // written and no result is opened.
                    var designs = HTMLExport.GetAvailableDesigns(export);

                    BriveVik.Easymap.HTMLExport.Designs.ClickMap.ClickMap clickMapDesign = null;
                    foreach (var designx in designs)
                    {
                        if (designx is BriveVik.Easymap.HTMLExport.Designs.ClickMap.ClickMap) clickMapDesign = designx as BriveVik.Easymap.HTMLExport.Designs.ClickMap.ClickMap;
                    }

                    if (clickMapDesign != null)
                    {
                        //dorthin diese seite schreiben!
                        if (inselController != null)
                        {
                            // The export is pointed back at the whole drawing surface, and the
                            // current design's image height and sheet background are carried over
                            // to the click map before it replaces the design.
                            export.Target = export.Root;

                            var ih = export.ImageHeight;
                            var exportSheet = export.Design.ExportSheetBackground;

                            export.Design = clickMapDesign;
                            clickMapDesign.ImageHeight = ih;
                            clickMapDesign.ExportSheetBackground = exportSheet;

                            clickMapDesign.HTMLExport = export;

                            // Links each feature of the iterated layer to the per-page index that
                            // was written under its key.
                            var layerClickMap = new ClickMapLayerDefinition(clickMapDesign);
                            layerClickMap.Layer = inselController?.IteratedLayer as WindowlessComponent;
                            layerClickMap.TextFormat = @"[Key]/index.htm";

                            clickMapDesign.LayerDefinitions.Add(layerClickMap);

                            clickMapDesign.Init(false);

                            //Wie ImgClickMap exportieren
                            export.DoExport(WinformsFactory.Default);
                            ShowErgebnis(export);
                        }
                        else
                        {
                            //die von uns definierte indexdatei verwenden
                            indexPage.IndexFileDirectory = export.OutputPath;
                            // In the non-island case, a link-list index.htm is written into the
                            // export's output path as UTF-8. IndexHtmPath is set so that
                            // ShowErgebnis opens this file.
                            var indexPageHtm = Path.Combine(export.OutputPath, "index.htm");

                            export.IndexHtmPath = indexPageHtm;
                            indexPage.Header = export.Title;
                            indexPage.SubHeader = reportComponent.Report.Caption;

                            var html = indexPage.GetHtml();
                            File.WriteAllText(indexPageHtm, html, System.Text.Encoding.UTF8);

                            ShowErgebnis(export);
                        }
                    }
                }
                finally
                {
                    export.Design = design;
                }
            }
            finally
            {
                // This runs on success, on cancellation and on exceptions, so the generator is
                // always ended and listeners always receive a finished progress update.
                generator.End();
                args.Finished = true;
                m_Doc.SomeProgressChanged(this, args);
            }
        }

        /// <summary>
        /// The page-level state is stored under the "HTMLExport" key of the map view's properties
        /// and is created on first use. Document-level designs are initialized and then moved to
        /// the page if Initialized is true. Example: with designs A (initializes) and B (Init
        /// throws), B is dropped, A moves to the page, the document list is left empty and the
        /// document state is cleared.
        /// </summary>
        private HTMLExportPluginState GetPluginState(Easymap.App.Doc.EMDocument doc, HTMLExport export, Easymap.Controls.MapView mapViewWidthProperties)
        {
            //Mit dem MapView
            HTMLExportPluginState stateMapView = (HTMLExportPluginState)mapViewWidthProperties.MapViewProperties["HTMLExport"];

            if (stateMapView == null)
            {
                stateMapView = new HTMLExportPluginState();
                mapViewWidthProperties.MapViewProperties["HTMLExport"] = stateMapView;
            }

            //Mit dem Doc
            HTMLExportPluginState stateDoc = (HTMLExportPluginState)m_Manager.GetDocumentState(this, doc);

            if (stateDoc != null)
            {
                InitPluginState(doc, export, stateDoc);

                // The loop works on a ToArray snapshot because Remove changes the list while it is
                // being walked.
                foreach (var savedDesign in stateDoc.SavedDesigns.ToArray())
                {
                    if (savedDesign.Initialized)
                    {
                        stateMapView.SavedDesigns.Add(savedDesign);
                        stateDoc.SavedDesigns.Remove(savedDesign);
                    }
                }

                if (stateDoc.SavedDesigns.Count == 0)
                    m_Manager.SetDocumentState(this, doc, null);
            }

            return stateMapView;
        }

        /// <summary>
        /// Failures are traced and the failing design is removed rather than rethrown, so one
        /// broken saved design does not block the export.
        /// </summary>
        private void InitPluginState(Easymap.App.Doc.EMDocument doc, HTMLExport export, HTMLExportPluginState state)
        {
            foreach (var saved in state.SavedDesigns.ToArray())
            {
                try
                {
                    saved.HTMLExport = export;
                    saved.Init(true);
                }
                catch (Exception ex)
                {
                    TraceHelper.TraceError(ex, true);
                    state.SavedDesigns.Remove(saved);
                }
            }
        }

        private void ShowErgebnis(HTMLExport export)
        {
            // The result is opened only when the export asks for it and an index path exists.
            // Errors from Process.Start are shown to the user and not rethrown; with no current
            // document, the owner window passed is null.
            if (export.ShowErgebnis && !string.IsNullOrEmpty(export.IndexHtmPath))
            {
                try
                {
                    Process.Start("file://" + export.IndexHtmPath);
                }
                catch (Exception ex)
                {
                    TraceHelper.DisplayError(m_Doc?.Form.ToIWindow(), ex, true);
                }
            }
        }

        private void export_QueryTables(object sender, PageChooseMatchingTable.QueryTablesEventArgs e)
        {
            // Tables are offered only during an active click or command-line run; otherwise the
            // list is left unchanged.
            if (m_Doc == null)
                return;

            e.Tables.AddRange(m_Doc.DataSources.TablesAndViews().Cast<object>());
        }

        /// <summary>
        /// Removing a newly created delegate works because delegates with the same target and
        /// method compare as equal.
        /// </summary>
        public void Dispose()
        {
            if (m_Command != null)
            {
                m_Command.Click -= new EMRegisteredCommandDelegate(m_Command_Click);
                m_Command.Update -= new EMRegisteredCommandDelegate(m_Command_Update);
            }
            m_Command = null;
        }

        /// <summary>
        /// Runs an export with no user interface. CheckParams accepts three or four parameters, and
        /// a missing document filename defaults to "" before being passed to FindDoc.
        /// </summary>
        private void commandLineHandler(object sender, EMCommandLineHandlerArgs e)
        {
            //htmlexport|*|[SheetName]|[Kontur]|[Verzeichnis]|[[DocFilename]]
            CommandLineHelper.CheckParams(e.CommandParams, 3, 4, "htmlexport");

            string caption = CommandLineHelper.GetParam(e.CommandParams, 0, "");
            string exportDesignName = CommandLineHelper.GetParam(e.CommandParams, 1, "");
            string directory = CommandLineHelper.GetParam(e.CommandParams, 2, "");
            string filename = CommandLineHelper.GetParam(e.CommandParams, 3, "");

            var doc = CommandLineHelper.FindDoc(filename);

            // The sheet is looked up by caption; an item that is not a MapView makes the explicit
            // cast throw.
            var view = (Easymap.Controls.MapView)doc.NodeManager.Items.FindByCaptionLocal(caption);

            if (view == null)
                throw new Exception("Sheet not found");

            if (!Directory.Exists(directory))
                throw new Exception("Directory not found");

            this.m_Doc = doc;
            try
            {
                //Setup Export
                var export = new HTMLExport();
                export.Document = doc;
                // The directory argument is split into parent and last segment. Example:
                // "D:\exports\plan" gives output root "D:\exports" and title "plan"; with a
                // trailing separator, the title would be empty.
                export.OutputPathRoot = Path.GetDirectoryName(directory);
                export.Title = Path.GetFileName(directory);
                export.Root = ((PaperBasedContainerCtrl)view.MapContainer).Zeichenflaeche;
                export.QueryTables += new PageChooseMatchingTable.QueryTablesEventHandler(export_QueryTables);

                var savedState = GetPluginState(doc, export, view);
                InitPluginState(doc, export, savedState);

                int anzSavedAlt = savedState.SavedDesigns.Count;

                export.SavedDesigns = savedState.SavedDesigns;

                HTMLExportDesign designSaved = null;

                var designs = HTMLExport.GetAvailableDesigns(export);

                // Takes the first saved design whose caption matches and that is initialized. Its
                // DesignPath is refreshed from the available design with the same Name, and if no
                // name matches, its stored path is kept.
                foreach (var savedDesign in export.SavedDesigns)
                {
                    if (savedDesign.Caption != exportDesignName)
                        continue;

                    if (!savedDesign.Initialized)
                        continue;

                    designSaved = savedDesign;

                    foreach (var design in designs)
                    {
                        if (savedDesign.Name == design.Name)
                        {
                            savedDesign.DesignPath = design.DesignPath;
                            break;
                        }
                    }

                    break;
                }

                if (designSaved == null)
                    throw new Exception("Saved HTML-Export not found");

                export.Design = designSaved;

                if (export.Target is EMReportWindowlessComponent)
                {
                    ExportReport(export);
                }
                else
                {
                    // Unlike the button path, this path writes no telemetry and does not call
                    // ShowErgebnis; ExportReport still calls it on the report path.
                    export.DoExport(WinformsFactory.Default);

                    //Cleanup
                    if (export.CurrentExportImage != null)
                    {
                        export.CurrentExportImage.Dispose();
                        export.CurrentExportImage = null;
                    }
                }
            }
            finally
            {
                this.m_Doc = null;
            }
        }
    }
}
