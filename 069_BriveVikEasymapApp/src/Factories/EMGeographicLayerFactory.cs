/*
 * Builds map areas, layers and compound layers for an EMDocument, records each element it creates,
 * and gives each area and layer a control UI registered with the document. CreateAndInsert wraps
 * the base insertion in one undo container. If insertion fails, it cancels that container and
 * deletes the recorded elements in reverse order. Finish applies application defaults to the
 * recorded elements and binds the pending areatext analyses. After layers are created, the
 * LayerCreated handler may show a key-column dialog and then offer additional topographic layers,
 * which a deferred action inserts later. Document must be set before use, because nearly every
 * path reads it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using BriveVik.Drawing;

using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Predefined;

using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Browsing;
using BriveVik.Maps.Providers.SpecialSupports;

using BriveVik.Common.Controls.Dialogs;
using BriveVik.Common.Logging;
using BriveVik.Common.ComponentModel;

using BriveVik.Maps.Providers.Winforms.Dialogs;

using BriveVik.Common.Graphics;

using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.Easymap.App.ControlUI;
using BriveVik.Easymap.App.ControlUI.WindowlessComponents;
using BriveVik.Easymap.App.Analysen;
using BriveVik.Common;
using BriveVik.Easymap.App.Doc;
using BriveVik.WindowlessComponents.Special.Special;
using BriveVik.WindowlessComponents.Special.Special.Factories;
using BriveVik.Easymap.App.Analysen.Bindings;
using BriveVik.Common.Undo;
using BriveVik.Easymap.Controls;
using BriveVik.Easymap.App.Factories.Dialogs;
using BriveVik.Easymap.App.Dialogs.SelectKeyColumns;
using BriveVik.Common.Registry;
using BriveVik.Maps.Providers.Winforms.MapBrowserControls;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Easymap.App.Factories {
/// <summary>
/// Erzeugt die Landkartendarstellung.
/// </summary>
public class EMGeographicLayerFactory : GeographicLayerFactory, IEMDocumentProperty, IPreferedContainer
{
    #region Überschreibbare Methoden
    /// <summary>
    /// Backing field of Document. It is null until a caller sets it, and the control UIs receive
    /// this field directly.
    /// </summary>
    private EMDocument m_Document = null;

    /// <summary>
    /// Parameterless form, which allows dialogs. DelayedLayerInsertion uses it when a proposal
    /// names no custom factory type.
    /// </summary>
    public EMGeographicLayerFactory() : this(true)
    {
        this.ShowAllLayers = true;
    }
    /// <summary>
    /// Every area, layer and compound layer created in the current run. Create clears it at the
    /// start and Finish clears it at the end; in between it drives either the defaults in Finish or
    /// the rollback in CreateAndInsert.
    /// </summary>
    private List<WindowlessComponent> m_createdElements = new List<WindowlessComponent>();

    /// <summary>
    /// Bindings added by CreateAreatextAnalysis. Bind is called on them only in Finish, after which
    /// they are removed from this list.
    /// </summary>
    private List<HiddenAreatextAnalysisBinding> m_ngbAreatextAnalyses = new List<HiddenAreatextAnalysisBinding>();

    /// <summary>
    /// With allowUI false, the key-column dialog, the topography proposal and the connection-string
    /// dialog are all skipped. The handler is subscribed once per instance.
    /// </summary>
    public EMGeographicLayerFactory(bool allowUI)
    {
        this.AllowUI = allowUI;
        this.ShowAllLayers = true;

        this.LayerCreated += new LayerCreatedEventHandler(GeographicLayerFactory_LayerCreated);
    }

    /// <summary>
    /// A non-null container must pass the base check and also be registered in the document's
    /// RunningObjectTable. A null container just returns the base result.
    /// </summary>
    public override bool CanInsertInto(WindowlessContainer ce)
    {
        bool bRes = base.CanInsertInto(ce);
        if (ce != null && bRes)
        {
            bRes = Document.RunningObjectTable[ce] != null;
        }
        return bRes;
    }

    #region Create-Methoden

    /// <summary>
    /// Erzeugt die Karte(n), das Rahmenfenster usw.
    /// </summary>
    /// <param name="factory"></param>
    /// <returns></returns>
    public override object Create(WindowlessComponentFactory factory)
    {
        // Starts a fresh list so rollback and Finish only see elements of this run.
        m_createdElements.Clear();
        return base.Create(factory);
    }

    protected override List<_WcEntry> Create(WindowlessComponentFactory factory, IPhysicalMap map)
    {
        return base.Create(factory, map);
    }

    protected override GeographicArea CreateGeographicArea(WindowlessComponentFactory factory)
    {
        // If the factory does not yield a GeographicArea, null is returned and nothing is recorded
        // or given a UI.
        GeographicArea area = factory.Create(typeof(EMGeographicArea)) as GeographicArea;
        if (area == null) { return null; }
        m_createdElements.Add(area);

        // The UI is named after the area and registered with the ControlUIManager before Bind
        // attaches it to the area.
        GeographicAreaControlUI ui = new GeographicAreaControlUI();
        ui.Document = m_Document;
        ui.ControlName = area.Name;
        this.Document.ControlUIManager.ControlUIs.Add(ui);
        ui.Bind(area);

        return area;
    }

    /// <summary>
    /// When true, SetVisible shows every layer except those the map's own defaults hide.
    /// CreateAndInsert sets it to false for a map-area container if zoom-dependent visibilities are
    /// disabled, and nothing here sets it back.
    /// </summary>
    private bool m_ShowAllLayers = false;
    private bool ShowAllLayers
    {
        get { return m_ShowAllLayers; }
        set { m_ShowAllLayers = value; }
    }

    /// <summary>
    /// Gibt an, ob die "CreateAndInsert"-Methode durch ein externes Kommando (ErrAdd) aufgerufen wird.
    /// </summary>
    public bool IsExternalDragDrop
    {
        get; 
        set;
    }

    public override bool CreateAndInsert(WindowlessContainer ce)
    {
        GeographicArea karte = ce as GeographicArea;
        if (karte != null)
        {
            if (! this.Document.DocumentSettings.EnableZoomDependentVisibilities)
            {
                ShowAllLayers = false;
            }
        }

        // All inserts of one call form a single undo container. The finally block always ends it,
        // so Begin and End stay paired on every path.
        if (Document.UndoManager != null)
            Document.UndoManager.BeginContainer(Factories_Resources.InsertMap);

        try
        {
            return base.CreateAndInsert(ce);
        }
        catch (Exception ex)
        {
            // A cancellation is turned into a false result after cleanup instead of an exception.
            bool aborted = ex is OperationCanceledException;
            try
            {
                // Rollback cancels the undo container first and then deletes the created elements
                // in reverse creation order. Reverse changes the list in place, and the list is
                // not cleared here.
                if (Document.UndoManager != null)
                    Document.UndoManager.CancelCurrentContainer();
                // Was man einmal angelegt hat, wieder herlöschen
                m_createdElements.Reverse();
                WindowlessComponent[] wcToDelete = m_createdElements.ToArray();
                foreach (WindowlessComponent wc in wcToDelete)
                    DocumentHelper.DeleteComponent(Document, wc);
            }
            catch (Exception ex2)
            {
                // Errors during cleanup are traced and reported but not rethrown, so the original
                // exception still decides the outcome.
                TraceHelper.TraceAndReportError(ex2, true);
            }

            // A plain throw keeps the original exception and its stack trace for every
            // non-cancellation failure.
            if (aborted)
                return false;
            else
                throw;
        }
        finally
        {
            // Also runs after CancelCurrentContainer, which closes the container opened above.
            if (Document.UndoManager != null)
                Document.UndoManager.EndContainer();

        }
    }

    public override void InitFromBrowseResult(BrowseResult browseResult)
    {
        base.InitFromBrowseResult(browseResult);
        // Topography is offered unless the browse result marks an additional layer. A null result
        // falls through the null checks to false, so AskInsertTopos becomes true.
        AskInsertTopos = !(browseResult?.isAdditionalLayer ?? false);
    }

    public bool AllowUI
    {
        get;
        set;
    }

    public bool AskInsertTopos
    {
        get; 
        set;
    }

    /// <summary>
    /// Returns early when UI is disabled or another handler already handled the event. The dialog
    /// is shown only when SetGeographicLayers succeeds and something remains to select; otherwise
    /// the page finishes without user input. Painting of the active page's map container is
    /// suspended while the dialog is open and restored in finally. DoInsertTopos runs whatever the
    /// dialog result was.
    /// </summary>
    private void GeographicLayerFactory_LayerCreated(object sender, LayerCreatedEventArgs e)
    {
        if (!AllowUI || e.Handled)
        {
            return;
        }

        using (DlgSelectKeyColumns dlgSelectKeyCols = new DlgSelectKeyColumns())
        if (dlgSelectKeyCols.PageSelectKeyColumns.SetGeographicLayers(e.CreatedLayers))
        {
            if (dlgSelectKeyCols.PageSelectKeyColumns.SomethingToSelect) 
            {
                using (new PleaseWaitSuspend())
                {
                    bool bEnablePaint = Document.ActivePage.MapContainer.EnablePaint;
                    Document.ActivePage.MapContainer.EnablePaint = false;
                    try
                    {
                        dlgSelectKeyCols.ShowDialog(Document.Form);
                    }
                    finally
                    {
                        Document.ActivePage.MapContainer.EnablePaint = bEnablePaint;
                    }
                }
            }
            else
            {
                dlgSelectKeyCols.PageSelectKeyColumns.Finish();
            }
        }
        DoInsertTopos(e);

    }

    /// <summary>
    /// Returns null without a parent window or with UI disabled. Cancel or an empty selection also
    /// yields null. If several entries are selected, only the first one is returned.
    /// </summary>
    protected override string AskForConnectionString(IServiceProvider serviceProvider, IWin32Window parent)
    {
        if (parent == null || !AllowUI)
        {
            return null;
        }

        using (DlgSelectEbene dlg = new DlgSelectEbene())
        {
            dlg.ServiceProvider = serviceProvider;
            dlg.BrowseContextFactory = () => new SqLiteBrowseContext();

            if (dlg.ShowDialog(parent) == DialogResult.Cancel ||
                dlg.SelectedEbenen.Length == 0)
            {
                return null;
            }

            return dlg.SelectedEbenen[0];
        }
    }
    #endregion

    /// <summary>
    /// Wird aufgerufen, wenn der Import fertig ist.
    /// </summary>
    /// <param name="createdObjects"></param>
    public override void Finish(object[] createdObjects)
    {
        // The base finishes first. Then every recorded element gets application defaults and the
        // list is emptied.
        base.Finish(createdObjects);

        foreach (var wc in m_createdElements)
        {
            this.InitWithAppDefaults(wc);
        }

        m_createdElements.Clear();

        // Iterates over a copy because removing from m_ngbAreatextAnalyses while enumerating it
        // directly would throw an InvalidOperationException.
        foreach (var item in m_ngbAreatextAnalyses.ToArray())
        {

            item.Bind();
            m_ngbAreatextAnalyses.Remove(item);

        }
    }

    /// <summary>
    /// Pen for area borders. InitWithAppDefaults converts it to the area's coordinates and makes it
    /// transparent.
    /// </summary>
    protected virtual Pen DefaultBorderPen
    {
        get
        {
            return GlobalSettings.Current.DefaultPen;
        }
    }

    ///<summary>
    ///<para>Der füllungsfarbe einer Kartenlandschaft ist ungesetzt.</para>
    ///</summary>
    protected virtual Brush DefaultFill
    {
        get
        {
            return PredefinedBrushes.Transparent;
        }
    }

    /// <summary>
    /// Both variables stay null for a component that is neither an area nor a layer. Such a
    /// component still gets the BeginInit/EndInit bracket and an Invalidate.
    /// </summary>
    protected void InitWithAppDefaults(WindowlessComponent wc)
    {
        GeographicArea area = wc as GeographicArea;
        GeographicLayer layer = wc as GeographicLayer;

        wc.BeginInit();

        if (area != null)
        {
            // Both the shadow and border pens are converted from point measures into the
            // coordinate system of the area's parent.
            Pen p = GlobalSettings.Current.DefaultShadowPen;
            p = LayoutMetricHelper.GetPointPenInCoords(p, area.Parent);
            wc.Shadow = p;

            Pen p2 = this.DefaultBorderPen;
            p2 = LayoutMetricHelper.GetPointPenInCoords(p2, area.Parent);
            // The border keeps the converted pen's other settings but is drawn transparent.
            p2.Color = Color.Transparent;
            wc.Border = p2;
        }

        if (layer != null)
        {
            // Layers get the report-environment default and the document's custom-controller
            // defaults.
            EMGeographicLayer.SetDefShowInReportumgebung(layer);
            wc.InitializeCustomControllerDefaults(Document);
        }

        wc.EndInit();
        // Repaints so the new defaults show at once.
        wc.Invalidate();
    }

    /// <summary>
    /// Areatext logical layers get an EMGeographicAreatextLayer with a matching control UI; all
    /// other logical layers get EMGeographicLayer. A null factory result returns null before
    /// anything is recorded.
    /// </summary>
    protected override GeographicLayer CreateGeographicLayer(WindowlessComponentFactory factory, ILogicalLayer logLayer)
    {
        GeographicLayer folie = null;
        if (logLayer is ILogicalAreatextLayer)
        {
            folie = factory.Create(typeof(EMGeographicAreatextLayer)) as GeographicLayer;
        }
        else
        {
            folie = factory.Create(typeof(EMGeographicLayer)) as GeographicLayer;
        }
        if (folie == null) { return null; }
        m_createdElements.Add(folie);

        folie.SetLogicalLayer(logLayer);

        EMGeographicLayerControlUI ui = null;
        if (folie is EMGeographicAreatextLayer)
        {
            ui = new EMGeographicAreatextLayerControlUI();
        }
        else
        {
            ui = new EMGeographicLayerControlUI();
        }
        ui.Document = m_Document;
        ui.ControlName = folie.Name;
        this.Document.ControlUIManager.ControlUIs.Add(ui);
        folie.SetLogicalLayer(logLayer);

        // Creates the visibility controller that the scale range below is copied into.
        folie.InitializeCustomControllerDefaults(Document);

        // DefaultScaleDependentStyle
        IHasDefaultScaleDependentStyle shlHasDefault = logLayer as IHasDefaultScaleDependentStyle;
        // The scale range is copied only when the logical layer offers a default and the layer's
        // visibility controller is an IScaleDependentStyle. For example, a default of min 1000 and
        // max 50000 gives the controller that same range.
        if (shlHasDefault != null)
        {
            IScaleDependentStyle def = shlHasDefault.GetDefaultScaleDependendStyle();
            if (def != null)
            {
                IScaleDependentStyle db = folie.CustomVisibilityController as IScaleDependentStyle;
                if (db != null)
                {
                    db.ScaleDenominatorMin = def.ScaleDenominatorMin;
                    db.ScaleDenominatorMax = def.ScaleDenominatorMax;
                }
            }
        }

        // Binding happens after the defaults are in place. For an areatext layer, the hidden
        // analysis is then created.
        ui.Bind(folie);
        if (logLayer is ILogicalAreatextLayer)
        {
            CreateAreatextAnalysis(folie);
        }

        return folie;
    }


    /// <summary>
    /// Erzeugt die versteckte Flächentextanalyse in der Datenquelle und die datenbankunabhängige Analyse
    /// </summary>
    public void CreateAreatextAnalysis(GeographicLayer folie)
    {
        // A null layer or a non-areatext logical layer returns without doing anything.
        ILogicalLayer shl = folie?.LogicalLayer;
        if (!(shl is ILogicalAreatextLayer))
        {
            return;
        }

        //Datenbankunabhängiger Teil
        Analysen.Factory.AnalyseFactory areaTextAnalysisFactory = new Analysen.Factory.AnalyseFactory(this.Document);
        areaTextAnalysisFactory.AnalysisType = typeof(Analysen.Overrides.EMHiddenAreatextAnalysis);
        Maps.Analysis.Mapbased.AreatextAnalysis analysis = areaTextAnalysisFactory.Create() as Maps.Analysis.Mapbased.AreatextAnalysis;

        // The factory must yield an AreatextAnalysis; any other result stops the whole insert with
        // this exception.
        if (analysis == null)
        {
            throw new InvalidOperationException("7840927576: Erzeugen der internen Analyse für datenabhängige Texte fehlgeschlagen.");
        }
        Analysen.Factory.AnalyseFactory.InitWithAppDefaults(analysis);
        analysis.Layer = folie;

        // The analysis is inserted before the binding is built, because the binding refers to it
        // by name.
        areaTextAnalysisFactory.Insert(analysis);

        //Datenbankabhängiger Teil
        HiddenAreatextAnalysisBinding ngb = new HiddenAreatextAnalysisBinding() { Document = this.Document, BindFrom = analysis.Name, BindTo = folie.Name };

        // The binding links the analysis name to the layer name. It is added to the document now
        // but bound only in Finish.
        Document.DataBindingManager.DataBindings.Add(ngb);
        m_ngbAreatextAnalyses.Add(ngb);
    }

    /// <summary>
    /// A separate EMCompoundLayerFactory shares this Document. The cast selects the ElementFactory
    /// overload of Create. A successful result is recorded for defaults and rollback.
    /// </summary>
    protected override CompoundLayer CreateCompoundLayer(WindowlessComponentFactory factory)
    {
        EMCompoundLayerFactory wcf = new EMCompoundLayerFactory();
        wcf.Document = Document;
        EMCompoundLayer compound = ((ElementFactory)wcf).Create(factory) as EMCompoundLayer;
        if (compound == null) { return null; }

        m_createdElements.Add(compound);

        return compound;
    }

    /// <summary>
    /// The map's layer defaults can hide a layer even when ShowAllLayers is true. Otherwise
    /// ShowAllLayers makes the component visible. Without it, only area, topo-border, bordertext,
    /// border and point layers are shown. For example, an areatext layer or a non-layer component
    /// returns false.
    /// </summary>
    protected override bool SetVisible(WindowlessComponent wc, IPhysicalMap map, bool singleLayer)
    {
        IPhysicalMapLayerDefaults launcher = map as IPhysicalMapLayerDefaults;
        if (launcher != null)
        {
            GeographicLayer folie = wc as GeographicLayer;
            if (folie != null && !launcher.GetLayerDefaultVisibility(folie.LogicalLayer, singleLayer))
            {
                return false;
            }
        }

        if (ShowAllLayers)
        {
            return true;
        }

        if (wc is GeographicLayer)
        {
            GeographicLayer folie = wc as GeographicLayer;
            ILogicalLayer shl = folie.LogicalLayer;

            if (shl is ILogicalAreaLayer) { return true; }
            if (shl is ILogicalTopoBorderLayer) { return true; }
            if (shl is ILogicalBordertextLayer) { return true; }
            if (shl is ILogicalBorderLayer) { return true; }
            if (shl is ILogicalPointLayer) { return true; }


            return false;
        }

        return false;

    }
    #endregion

    public EMDocument Document 
    {
        get { return m_Document; }
        set { m_Document = value; }
    }

    /// <summary>
    /// Only map areas are preferred as insertion targets.
    /// </summary>
    public bool IsPreferedContainer(WindowlessContainer wc)
    {
        if (wc is GeographicArea)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Registry value Settings/AutoInsertTopoEbenen, which reads as false when absent.
    /// </summary>
    private static bool DefaultInsertTopos
    {
        get
        {
            return BriveVik.Common.Registry.Registry.Default.ReadValue("Settings", "AutoInsertTopoEbenen", false);
        }
        set
        {
            BriveVik.Common.Registry.Registry.Default.WriteValue("Settings", "AutoInsertTopoEbenen", value);
        }
    }

    /// <summary>
    /// Returns early without UI, event, created map, or AskInsertTopos. The HashSet uses the
    /// connection-string comparer, so proposals that this comparer treats as equal are added only
    /// once.
    /// </summary>
    private void DoInsertTopos(LayerCreatedEventArgs e)
    {
        if (!AllowUI || e == null || e.CreatedMap == null || !AskInsertTopos)
        {
            return;
        }

        HashSet<AdditionalLayersProposalResult> selection = new HashSet<AdditionalLayersProposalResult>(AdditionalLayersProposalResultConnectionStringComparer.Instance);

        using (var dlg = new DlgAskInsertDekoLayers())
        {
            // Benutzer fragen ob er noch weitere Layer einfügen will
            dlg.ServiceProvider = Document;
            dlg.BrowseContextFactory = () => new SqLiteBrowseContext();

            // Uses the map bounds including invisible layers, together with the map's projection,
            // so the controller can judge proposals against the area of the created layers.
            GeoBounds bounds = new GeoBounds(e.CreatedMap.GetCoveredArea(GeographicArea.CoveredAreaModes.CoveredAreaModeIncludeInvisible).Bounds, e.CreatedMap.ProjectionSettings);

            // AdditionalLayerController konfigurieren #START#
            var additionalLayerController = new AdditionalLayerController(bounds, e.CreatedLayers.Select(_gl => _gl.LogicalLayer));
            dlg.BrowseResultFilter = additionalLayerController.BrowseResultFilter;

            dlg.NodeSorter = additionalLayerController.CompareNodes;
            dlg.BrowseResultDuplicateComparer = additionalLayerController.GetBrowseResultEqualityComparer();
            dlg.ChooseRemovedBrowseResult = additionalLayerController.GetRemovedBrowseResultChooser();
            dlg.DontAskAgain = false;

            // Preselection scoring, um für den gegebenen Datenbestand sinnvollere Ebenen vorauszuwählen
            dlg.BrowseResultPresector = (BrowseResult currentResult) => additionalLayerController.GetPreselectionScore(currentResult);

            // Insert Additional Layers must be remembered
            var addLayerRegistry = new AdditionalLayerRegistry(GetInitializingBrowseResult()?.pathBase?.ToString());

            dlg.DontAskAgainText = string.Format(Factories_Resources.FmtRememberAutoTopoInsertion, BrowseResugaltaTix.GetDisplayPath(GetInitializingBrowseResult()?.pathBase, false));
            // Connection strings stored earlier are handed to the controller.
            additionalLayerController.LastSelectedConnectionStrings = addLayerRegistry.AdditionalLayersProposals.Select(alp => alp.ConnectionString).ToList();
        // AdditionalLayerController konfigurieren #ENDE#

            IEnumerable<AdditionalLayersProposalResult> layers = null;

            // Layers come from one of three sources: an empty set when the controller skips, the
            // stored proposals when the registry says to reuse them, or the dialog. Leaving the
            // dialog with anything but OK inserts nothing. With DontAskAgain checked, the
            // selection is stored.
            bool skipInsertAdditionalLayers = additionalLayerController.SkipInsertAdditionalLayers;
            if (skipInsertAdditionalLayers)
            {
                layers = Enumerable.Empty<AdditionalLayersProposalResult>();
            }
            else
            {
                if (!addLayerRegistry.UseSavedResult)
                {
                    using (new PleaseWaitSuspend())
                    {
                        if (dlg.ShowDialog(Document.MainForm) != DialogResult.OK)
                        {
                            return;
                        }
                    }
                    layers = dlg.SelectedAdditionalLayers.ToArray();
                    if (dlg.DontAskAgain)
                    {
                        addLayerRegistry.AdditionalLayersProposals = layers;
                    }
                }
                else
                {
                    layers = addLayerRegistry.AdditionalLayersProposals.ToArray();
                }
            }

            foreach (var layer in layers)
            {
                selection.Add(layer);
            }

            // Nichts weiter zu tun
            if (selection.Count == 0)
            {
                return;
            }
        }

        //// Die eigentliche Insertion der Adds Layer per delegate.
        //// Der Insert kann z.T. recht lang dauern. Wird hier die Wartebox gezeigt, wird der
        //// Application.Idle() Aufruf innerhalb von Pleasewait aufgerufen, was dazu führt, dass der Windel
        //// einen Doppelklick schlucken kann, der aber zu einem der gerade eingefügten Layer geht. Grml!
        //// Die Meldung dazu hier nur als Erinnerung.
        var layers2Insert = selection.ToArray();
        DelayedLayerInsertion insertLater = new DelayedLayerInsertion();
        insertLater.AdditionalLayers = layers2Insert;
        insertLater.Document = this.Document;
        insertLater.Karte = e.CreatedMap;
        Deferrer.EnqueueDeferredAction(insertLater.DoInsert);
    }

    /// <summary>
    /// Holds everything DoInsert needs until the deferred action runs.
    /// </summary>
    private class DelayedLayerInsertion
    {
        public AdditionalLayersProposalResult[] AdditionalLayers;
        public EMDocument Document;
        public GeographicArea Karte;

        /// <summary>
        /// One wait box covers the whole loop. A failure on one proposal is reported as a harmless
        /// error, and the loop goes on with the next proposal.
        /// </summary>
        public void DoInsert()
        {
            using (PleaseWait pw = new PleaseWait(Document.Form))
            {
                foreach (var itm in AdditionalLayers)
                {
                    try
                    {
                        ElementFactory ey = null;

                        if (itm.CustomFactoryType != null)
                        {
                            // Activator needs a public parameterless constructor. A type that is
                            // not an ElementFactory gives null and leads to the exception below.
                            ey = Activator.CreateInstance(itm.CustomFactoryType) as ElementFactory;
                        }
                        else
                        {
                            ey = new EMGeographicLayerFactory();
                        }

                        if (ey == null)
                        {
                            throw new InvalidOperationException("65296839: Bad CustomFactoryType");
                        }

                        // The connection string and document are set only on factories that
                        // implement the matching interfaces.
                        IPhysicalMapConnectionString cs = ey as IPhysicalMapConnectionString;
                        if (cs != null)
                        {
                            cs.ConnectionString = itm.ConnectionString;
                        }

                        var wcp = ey as IEMDocumentProperty;
                        if (wcp != null)
                        {
                            wcp.Document = Document;
                        }

                        // The map must accept the factory, and the factory must accept the map;
                        // otherwise the proposal is skipped silently.
                        if (Karte.CanInsertObject(ey) && ey.CanInsertInto(Karte))
                        {
                            ey.CreateAndInsert(Karte);
                        }
                    }
                    catch (Exception ex)
                    {
                        TraceHelper.DisplayHarmlessError(Document.Form.ToIWindow(), ex, "Einfügen von Topografie");
                    }
                }
            }
        }
    }
}
}
