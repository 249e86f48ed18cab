/*
 * Implements a command that swaps the underlying map data of layers for other map data, optionally
 * deleting layers or spreading one layer over several targets. OnExecuteAsync collects the layers
 * that qualify, runs the subclass hooks and hands a MapChangeContext to DoMapChangeAsync.
 * DoMapChangeAsync loops between a rule dialog and a result list dialog, and the user can go back
 * from the list to edit the rules. Confirmed items are then applied one by one inside a single
 * undo container, with a progress view. Finally the compound layers that contain the changed
 * layers are checked. The shared _mapPool is rebuilt at the start of each run, before any dialog
 * uses it.
 */
using BriveVik.Easymap.Controls.MapViewHelper.MapChange.Internal;
using BriveVik.Easymap.Controls.MapViewHelper.MapChange.UI;
using BriveVik.Maps.Aggregation.Layer;
using BriveVik.Maps.Aggregation.Layer.PointStructures;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;
using BriveVik.Common.Interfaces;
using BriveVik.Drawing;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Browsing;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Maps.Providers.SpecialSupports.Helper;
using BriveVik.Projection;
using BriveVik.Undo;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Commands.CompoundLayerCommands;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Easymap.Controls.MapViewHelper.MapChange
{
    using Helper = Internal.Helper;
    /// <summary>
    /// Subclasses supply the candidate layers through GetLayers and may override the undo manager,
    /// the before and after hooks and the per-layer replacement step.
    /// </summary>
    public abstract class CommandKartengrundlagenWechseln : XamlCommand
    {
        public static string CommandName = "CommandKartengrundlagenWechseln";

        /// <summary>
        /// Carries the services for one execution. Layers is filled in OnExecuteAsync, only with
        /// layers that pass IsValidLayerForMapChange, before DoMapChangeAsync reads it.
        /// </summary>
        protected class MapChangeContext
        {
            public IServiceProvider ServiceProvider { get; set; }

            public IWin32Window ParentWindow { get; set; }

            public BriveVik.Undo.UndoManager UndoManager { get; set; }

            public IExecutionContext ExecutionContext { get; set; }

            public List<IGeographicStructureBased> Layers { get; } = new List<IGeographicStructureBased>();
         }

         #region Daten
         
        /// <summary>
        /// Assigned anew in DoMapChangeAsync before AskSettingsByUI passes it to the rule dialog.
        /// It is initialized again on every pass of the rule loop and is then used for
        /// rule-to-layer matching.
        /// </summary>
        private GlobalMapPool _mapPool;

        #endregion Daten

        public CommandKartengrundlagenWechseln()
            : base(CommandName, MapChange_Resources.KartengrundlagenWechseln)
        {
            // Both options default to true for every new command instance.
            AllowChangeProjection = true;
            AdaptGeographicAreaProjections = true;
        }

        protected override void Dispose(bool disposing)
        {
            // Clears the event subscriptions so that the disposed command no longer holds
            // references to its subscribers.
            BeforeChangeMaps = null;
            AfterChangeMaps = null;

            base.Dispose(disposing);
        }

        protected abstract IEnumerable<IGeographicStructureBased> GetLayers();

        /// <summary>
        /// Static, so callers can get the icon without creating a command instance.
        /// InternalGetIconImage routes through the same provider.
        /// </summary>
        public static BriveVik.Common.Graphics.IIconProvider GetStaticIconProvider()
        {
            return new BriveVik.Common.Graphics.XamlImageIconProvider(
                "MapChange",
                BriveVik.Easymap.Controls.Properties.Resources.KartengrundlageWechselnXaml);
        }

        public static BriveVik.Drawing.IImage GetStaticIconImage(
            BriveVik.Common.Graphics.IconProviderArgs args)
        {
            BriveVik.Common.Graphics.IIconProvider staticIconProvider = GetStaticIconProvider();
            if (staticIconProvider == null)
                return (BriveVik.Drawing.IImage)null;
            return staticIconProvider.GetIcon(args);
        }

        protected override BriveVik.Drawing.IImage InternalGetIconImage(
            BriveVik.Common.Graphics.IconProviderArgs args)
        {
            return CommandKartengrundlagenWechseln.GetStaticIconImage(args);
        }

        /// <summary>
        /// Decides in order. No geographic structure gives false, and analysis layers give false.
        /// Aggregation layers qualify only when their Structure exists and is read-only, so a null
        /// Structure gives false. Any other layer needs a physical map that implements
        /// IHasBrowseResult. The assert flags only the rejected layers that are not point
        /// structures, so a point structure can be rejected without a trace.
        /// </summary>
        public static bool IsValidLayerForMapChange(IGeographicStructureBased logLayer)
        {
            IGeographicStructure geographicStructure = logLayer.GetGeographicStructure();
            if (geographicStructure == null)
                return false;
            if (logLayer is AnalysisGeographicLayer)
                return false;
            if (geographicStructure is AggregationBaseLayer)
                return ((AggregationBaseLayer)geographicStructure).Structure?.ReadOnly ?? false;
            if (!(geographicStructure?.PhysicalLayer?.PhysicalMap is IHasBrowseResult))
            {
                TraceHelper.Assert(
                    geographicStructure is PointStructureLogicalLayer,
                    "IsValidLayerForMapChange liefert für View " + geographicStructure.Info() + " false");
                return false;
            }
            return true;
        }

        /// <summary>
        /// A null provider yields no undo manager. The rest of the command then skips
        /// BeginContainer, EndContainer and AddUndoDirect.
        /// </summary>
        protected virtual UndoManager GetUndoManager(IServiceProvider serviceProvider)
        {
            if (serviceProvider != null)
                return serviceProvider.GetService<UndoManager>();
            return (UndoManager)null;
        }

        protected override void OnUpdate(CommandUpdateArgs updateArgs)
        {
            // The command can run only when an execution context is present; it is always shown.
            this.Enabled = updateArgs.ExecutionContext != null; 
            this.Visible = true;
        }

        protected virtual void OnBeforeMapChange(
            IExecutionContext executionContext,
            IEnumerable<IGeographicStructureBased> layers)
        {
        }

        protected virtual void OnAfterMapChange(
            IExecutionContext executionContext,
            IEnumerable<IGeographicStructureBased> layers)
        {
        }

        /// <summary>
        /// The after hook runs even when the user cancels a dialog, because DoMapChangeAsync then
        /// returns normally. It is skipped only if an exception escapes.
        /// </summary>
        protected override async Task OnExecuteAsync(CommandExecuteArgs executeArgs)
        {
            IExecutionContext executionContext = executeArgs.ExecutionContext;

            if (executionContext == null)
                return;

            MapChangeContext mapChangeContext = new MapChangeContext()
            {
                ServiceProvider = executionContext, // Achtung beim Service-Provider! Wenn kein explizites ServiceProviderSet wird der ExecutionContext verwendet
                ParentWindow = executionContext.GetService<IWin32Window>(),
                UndoManager = GetUndoManager(executionContext),
                ExecutionContext = executeArgs.ExecutionContext,
            };

            // Filters with IsValidLayerForMapChange, so the dialogs, the hooks and the matching
            // step see only layers that qualify.
            foreach (IGeographicStructureBased logLayer in GetLayers().Where(IsValidLayerForMapChange))
            {
                mapChangeContext.Layers.Add(logLayer);
            }

            OnBeforeMapChange(executeArgs.ExecutionContext,mapChangeContext.Layers);
            await DoMapChangeAsync(mapChangeContext);
            OnAfterMapChange(executeArgs.ExecutionContext, mapChangeContext.Layers);
        }
        
        /// <summary>
        /// Returns null when there is no owner window or the user does not confirm. On OK the
        /// rules are returned and the dialog is disposed.
        /// </summary>
        private IEnumerable<MapChangeRule> AskSettingsByUI(MapChangeContext mapChangeContext)
        {
            MapChangeDialog dialog = new MapChangeDialog(mapChangeContext.ServiceProvider, _mapPool);

            dialog.MapChangeItems = mapChangeContext.Layers;
            IWin32Window parent = mapChangeContext.ParentWindow;
            if (parent == null)
            {
                dialog.Dispose();
                return null;
            }
            // Opens the dialog in the folder from InitialMapPath.
            dialog.CurrentFolder = InitialMapPath;
            bool dialogConfirmed = dialog.ShowDialog(parent) == DialogResult.OK;
            if (!dialogConfirmed)
                dialog.Dispose();
            if (!dialogConfirmed)
                return null;
            // The rules are copied into an array before the dialog is disposed, so the caller
            // never enumerates a collection owned by the disposed dialog.
            IEnumerable<MapChangeRule> rules = dialog.MapChangeRules?.ToArray();
            dialog.Dispose();
            return rules;
        }

        public bool AllowChangeProjection { get; set; }

        public bool AdaptGeographicAreaProjections { get; set; }

        public string InitialMapPath { get; set; }

        public event EventHandler BeforeChangeMaps;

        public event EventHandler AfterChangeMaps;

        /// <summary>
        /// Runs the interactive loop. Each pass asks for rules, matches them to layers and shows
        /// the match list. A Back request starts another pass. Cancel, or a null rule set, ends the
        /// run with no change. Otherwise the non-ignored items are applied once, or a message
        /// reports that there is nothing to change, and the loop exits.
        /// </summary>
        private async Task DoMapChangeAsync(MapChangeContext mapChangeContext)
        {
            if (mapChangeContext == null)
            {
                throw new Exception("Required Properties not set");
            }

            if (mapChangeContext.ServiceProvider == null)
            {
                // A missing service provider is only traced. Execution continues, and the later
                // calls on the provider are made with null.
                TraceHelper.Assert(false, "ServiceProvider==null. Ersatzweise wird der executionContext als Service-Provider verwendet.");
            }

            _mapPool = new GlobalMapPool(mapChangeContext.ServiceProvider);

            // The reporter may be null. Matching then runs without progress reporting.
            IProgressReporterEx reportProgress = mapChangeContext.ServiceProvider?.GetService<IProgressReporterEx>();
            TraceHelper.Assert(reportProgress != null, "IProgressReporterEx konnte nicht über ServiceProvider ermittelt werden. Fortschrittsmeldungen werden nicht korrekt funktionieren.");

            MapChangeLayerListDialog dlgMapChangeItems = null;

            IEnumerable<MapChangeItem> mapChanges = Enumerable.Empty<MapChangeItem>();
            while (true)
            {
                // A null result means there was no owner window or the dialog was not confirmed,
                // and it ends the command.
                IEnumerable<MapChangeRule> mapChangeRules = AskSettingsByUI(mapChangeContext);
                if (mapChangeRules == null)
                    break;

                DumpRules(mapChangeRules);

                // Initialized on every pass, including after a Back request, before the rules are
                // matched against the pool.
                await _mapPool.InitializeAsync();
                _mapPool.DumpStatistics();

#pragma warning disable IDISP014 // Use a single instance of IDisposable
                using (PleaseWait wnd = new PleaseWait(mapChangeContext.ParentWindow, "Auswahl auf Ebenen anwenden..."))
#pragma warning restore IDISP014 // Use a single instance of IDisposable
                {
                    RuleToLayerMatching ruleMatch = new RuleToLayerMatching(_mapPool, mapChangeContext.ServiceProvider);
                    ruleMatch.ReportProgress = reportProgress;

                    // Materialized inside the please-wait window, so matching runs once here. The
                    // All check, both list dialogs and the apply loop then reuse the same item
                    // objects.
                    mapChanges =
                        ruleMatch.GetMapChangeItems(
                            mapChangeContext.Layers,
                            mapChangeRules).ToArray();
                }

                dlgMapChangeItems = new MapChangeLayerListDialog();
                dlgMapChangeItems.MapChangeItems = mapChanges;
                // Cancel without Back ends the command. With no parent window the list is not
                // shown and the flow goes on to apply the changes.
                if((mapChangeContext.ParentWindow != null) && (dlgMapChangeItems.ShowDialog(mapChangeContext.ParentWindow) == DialogResult.Cancel) && !dlgMapChangeItems.BackRequested)
                {
                    dlgMapChangeItems.Dispose();
                    break;
                }
                
                mapChangeRules = null;
                // Loop, Rules noch einmal anzeigen...
                if (dlgMapChangeItems.BackRequested)
                {
                    dlgMapChangeItems.Dispose();
                    continue;
                }
                
                // The position is saved so the progress dialog can open where the user left the
                // list dialog.
                System.Drawing.Point windowLocation = dlgMapChangeItems.Location;
                dlgMapChangeItems.Dispose();
                // Applies changes only if at least one item is not ignored, that is, enabled, not
                // an identity and with a replacement. Otherwise the user gets the no-changes
                // message.
                if (!mapChanges.All<MapChangeItem>(new Func<MapChangeItem, bool>(CommandKartengrundlagenWechseln.IgnoreMapChangeItem)))
                {
                    if (null != mapChangeContext.ParentWindow)
                    {
                        dlgMapChangeItems = new MapChangeLayerListDialog();
                        dlgMapChangeItems.MapChangeItems = mapChanges;
                        dlgMapChangeItems.StartPosition = FormStartPosition.Manual;
                        dlgMapChangeItems.Location = windowLocation;
                        dlgMapChangeItems.DisplayMode = MapChangeLayerListDialog.DisplayModes.Progress;
                    }
                    else
                        dlgMapChangeItems = null;

                    UndoManager undoManager1 = mapChangeContext.UndoManager;
                    // Opens one undo container so that every replacement in this run forms a
                    // single undo step. The finally block closes it even when applying fails.
                    if (undoManager1 != null)
                        undoManager1.BeginContainer(MapChange_Resources.KartengrundlagenWechseln, (UndoContainer)null);
                   

#pragma warning disable IDISP014 // Use a single instance of IDisposable
                    using (new WaitCursor())
#pragma warning restore IDISP014 // Use a single instance of IDisposable
                    {
                        // BeforeChangeMaps fires before any layer is touched. AfterChangeMaps
                        // fires in the finally block, so it is raised even when applying throws.
                        if (this.BeforeChangeMaps != null)
                            this.BeforeChangeMaps((object)this, EventArgs.Empty);
                        

                        // Reports each item's result to the progress dialog. DoEvents lets the
                        // modal list repaint between items.
                        Action<MapChangeItem, bool, string> onMapChange
                             =
                            (item, success, error) =>
                            {
                                dlgMapChangeItems.ChangeItemSuccess(item, success, error);
                                Application.DoEvents();
                            };
                        try
                        {
                            if (dlgMapChangeItems == null)
                                await DoMapChangesCoreAsync(
                                    mapChanges,
                                    onMapChange,
                                    mapChangeContext);
                            else
                            {
                                Task changesTask = null;
                                // The changes start from the ListShown event, so they run while
                                // the modal progress dialog is visible. ShowDialog returns once
                                // the dialog is closed, and the task is then awaited if it was
                                // started.
                                dlgMapChangeItems.ListShown +=
                                    (s, e) =>
                                       changesTask = DoMapChangesCoreAsync(mapChanges, onMapChange, mapChangeContext);

                                dlgMapChangeItems.ShowDialog(mapChangeContext.ParentWindow);
                                if (changesTask != null)
                                    await changesTask;
                            }
                        }
                        finally
                        {
                            if (this.AfterChangeMaps != null)
                                this.AfterChangeMaps((object)this, EventArgs.Empty);

                            UndoManager undoManager2 = mapChangeContext.UndoManager;
                            if (undoManager2 != null)
                                undoManager2.EndContainer();

                            if (dlgMapChangeItems != null)
                                dlgMapChangeItems.Dispose();
                        }
                    }

                    break;
                }
                else
                {
                    MessageBox.Show(
                        mapChangeContext.ParentWindow,
                        MapChange_Resources.MessageNoMapChangeItems,
                        MapChange_Resources.KartengrundlagenWechseln,
                        MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk);
               
                    break;
                }
            }
        }

        private void DumpRules(IEnumerable<MapChangeRule> rules)
        {
            foreach (MapChangeRule mapChangeRule in rules)
            {
            }
        }

        /// <summary>
        /// Returns true, meaning skip, when the item is disabled, is an identity, or has no
        /// replacement. For example, Enabled true, IsIdentity false and Replacement null gives
        /// true. Only an enabled, non-identity item with a replacement returns false.
        /// </summary>
        private static bool IgnoreMapChangeItem(MapChangeItem item)
        {
            if (item.Enabled && !item.IsIdentity)
                return item.Replacement == null;
            return true;
        }
        
        /// <summary>
        /// Processes the items in order. An exception from one item is reported as a failure
        /// through onMapChange with the exception message, and the loop goes on with the next item.
        /// The compound-layer check afterwards gets all items, including the skipped ones.
        /// </summary>
        private async Task DoMapChangesCoreAsync(
            IEnumerable<MapChangeItem> mapChangeItems,
            Action<MapChangeItem, bool, string> onMapChange,
            MapChangeContext mapChangeContext)
        {
            foreach (MapChangeItem mapChangeItem in mapChangeItems)  
            {
                if (IgnoreMapChangeItem(mapChangeItem))
                    continue;
                
                try
                {
                    await DoMapChangeAsyncCore(mapChangeItem, onMapChange, mapChangeContext);
                }
                catch (Exception ex)
                {
                    if (onMapChange != null)
                        onMapChange(mapChangeItem, false, ex.Message);
                }
            }

            await AfterChangedLayersAsync(mapChangeItems, mapChangeContext);
        }

        /// <summary>
        /// Handles one item in one of three ways. With no replacement it reports the stored error.
        /// A replacement that deletes the destination removes the source layer. Otherwise every
        /// target layer is allocated: the main target replaces the source in place, and each other
        /// target gets a copy of the source. The results are then reported, and the changed views
        /// may be grouped.
        /// </summary>
        private async Task DoMapChangeAsyncCore(
            MapChangeItem mapChangeItem,
            Action<MapChangeItem, bool, string> onMapChange,
            MapChangeContext mapChangeContext)
        {
            IGeographicStructureBased srcLayerToChange = mapChangeItem.Source;
            List<WindowlessComponent> componentsChanged = new List<WindowlessComponent>();
            List<string> errorwarnings = new List<string>();

            if (mapChangeItem.Replacement == null)
            {
                string reportMessage = string.Format(
                    "{0} ({1})",
                    MapChange_Resources.GrundlageNichtGewechseltDaEinFehlerAufgetretenIst,
                    mapChangeItem.ErrorMessage);
                if (onMapChange != null)
                    onMapChange(mapChangeItem, false, reportMessage);
            }
            else if (mapChangeItem.Replacement.DeleteDestination())
            {
                Helper.DeleteLayer(srcLayerToChange, mapChangeContext.ServiceProvider);
                string reportMessage = MapChange_Resources.DeletedLayer;
                if (onMapChange != null)
                    onMapChange(mapChangeItem, true, reportMessage);
            }
            else
            {

                // The list puts the other target layers first and the main replacement last. For
                // example, others A and B plus main N give [A, B, N]. The copies for A and B are
                // made from the source before N replaces the source's own data.
                ILogicalLayer newLayer = mapChangeItem.Replacement.GetLogicalLayer(mapChangeContext.ServiceProvider);

                // Auch für PointStructureLayer geeignet!
                List<ILogicalLayer> physLayersToAllocate = new List<ILogicalLayer>();
                IEnumerable<ILogicalLayer> otherlogLayer = mapChangeItem.Replacement.GetOtherLogicalLayer(mapChangeContext.ServiceProvider);
                if (otherlogLayer != null)
                    physLayersToAllocate.AddRange(otherlogLayer);                

                physLayersToAllocate.Add(newLayer);

                bool isMatch = false;

                foreach (ILogicalLayer physLayerToAllocate in physLayersToAllocate)
                {
                    // Compared by reference, so only the entry that is the object returned by
                    // GetLogicalLayer counts as the direct replacement.
                    bool isReplacement = physLayerToAllocate == newLayer;

                    // A null target adds a warning and is skipped. The warning then marks every
                    // later report for this item as failed.
                    if (physLayerToAllocate == null)
                    {
                        errorwarnings.Add(string.Format("{0} ({1})", MapChange_Resources.GrundlageNichtGewechseltDaEinFehlerAufgetretenIst, "Keine passende Ebene im Ziel gefunden."));
                        continue;
                    }

                    IGeographicStructureBased srcLayer = srcLayerToChange;
                    bool hasCustomCaption = false;

                    if (isReplacement)
                    {
                        // Die direkte Grundlage wird ausgetauscht

                        if (!RuleToLayerMatching.IsPossibleReplacement(srcLayerToChange.GetGeographicStructure(), physLayerToAllocate))
                        {
                            TraceHelper.Assert(false, "Dürfte hier eigentlich gar nicht hinkommen...");
                            errorwarnings.Add("Der im Matching ermittelte Layer passt nicht.");
                            continue;
                        }

                        // The direct replacement must keep the source's coordinate system. A
                        // mismatch is recorded as a warning and the target is skipped.
                        if (!ProjectionComparer.Instance.Equals(srcLayerToChange.GetGeographicStructure().ProjectionSettings, physLayerToAllocate.ProjectionSettings))
                        {
                            TraceHelper.Assert(false, "Dürfte hier eigentlich gar nicht hinkommen...");
                            errorwarnings.Add("Der im Matching ermittelte Layer hat das falsche Koordinatensystem.");
                            continue;
                        }

                        if (srcLayerToChange is GeographicLayer srcLayer2changeAsView)
                        {
                            // Checked before the replacement, while LogicalLayer is still the old
                            // one. A caption that differs from the old layer's name counts as set
                            // by the user and is kept later.
                            hasCustomCaption = !string.Equals(
                                srcLayer2changeAsView.Caption,
                                srcLayer2changeAsView.LogicalLayer.ToString());
                        }
                    }
                    else
                    {
                        // Die anderen physischen Ebenen die zugeordenet sind werden kopiert, sowie die Themenschicht
                        srcLayer = Helper.CreateLayerCopy(srcLayerToChange, mapChangeContext.ServiceProvider);

                        if (srcLayer as GeographicLayer is GeographicLayer srcAsView)
                        {
                            srcAsView.Caption = physLayerToAllocate.ToString();
                        }

                    }

                    // Set only after a replacement goes through. If every target is null or fails
                    // the checks, isMatch stays false and the item is reported once as failed
                    // below.
                    await ReplaceLogicalLayerCore(srcLayer, physLayerToAllocate, mapChangeContext);

                    isMatch = true;

                    string changedMessage = string.Format(MapChange_Resources.Fmt_GrundlageGewechselt_0_1_, mapChangeItem.Source, physLayerToAllocate);

                    // A masked layer gets a note in the message asking the user to check its
                    // island display.
                    if (srcLayer is IMaskable srcMaskable)
                    {
                        if (null != srcMaskable.Mask)
                        {
                            changedMessage += " " + MapChange_Resources.BitteInseldarstellungUeberpruefen;
                        }
                    }

                    // After the replacement, a caption that was not custom is reset to the new
                    // logical layer's name, except on analysis layers. The comment always takes
                    // the replacement's display text.
                    if (isReplacement)
                    {
                        GeographicLayer geographicLayer = srcLayer as GeographicLayer;
                        if (null != geographicLayer)
                        {
                            if (!(geographicLayer is IAnalysisLayer) && !hasCustomCaption)
                                geographicLayer.Caption = geographicLayer.LogicalLayer.ToString();

                            geographicLayer.Comment = mapChangeItem.Replacement.DisplayString;
                        }
                    }

                    if (srcLayer as GeographicLayer is GeographicLayer srcAsViewChanged)
                    {
                        componentsChanged.Add(srcAsViewChanged);
                    }

                    // Reported once per allocated target, so one item can produce several
                    // callbacks. Success means no warning has been collected so far for this item.
                    if (onMapChange != null)
                        onMapChange(mapChangeItem, errorwarnings.Count == 0, errorwarnings.FirstOrDefault<string>());
                    srcLayer = null;
                }

                if (!isMatch)
                {
                    string reportMessage = string.Format("{0} ({1})", MapChange_Resources.GrundlageNichtGewechseltDaEinFehlerAufgetretenIst, "Keine passende Ebene im Ziel gefunden.");
                    if (onMapChange != null)
                        onMapChange(mapChangeItem, false, reportMessage);                    
                }
                else
                {
                    // If the source's structure already sits in a compound layer, that parent is
                    // reused. Otherwise, when more than one view was changed, the views are
                    // grouped into a new compound layer. For example, three targets outside any
                    // compound give one new group.
                    CompoundLayerBase compoundLayerBaseParent = srcLayerToChange.GetGeographicStructure() as WindowlessComponent is WindowlessComponent windowlessStructParent ?
                            windowlessStructParent.Parent as CompoundLayerBase : null;
                                      
                    if (compoundLayerBaseParent == null && componentsChanged.Count > 1)
                    {
                        compoundLayerBaseParent = CommandGroupLayer.GroupLayers(componentsChanged, mapChangeContext.ServiceProvider);
                    }

                    // The group takes the replacement's group name only when that name is not null
                    // or empty.
                    if (compoundLayerBaseParent != null && !string.IsNullOrEmpty(mapChangeItem.Replacement.Groupname))
                    {
                        compoundLayerBaseParent.Caption = mapChangeItem.Replacement.Groupname;
                    }
                }
            }
        }

        /// <summary>
        /// Applies the old structure's layout to the new layer without UI. It then records the undo
        /// entry and performs the replacement, so the undo entry is added before the layer actually
        /// changes.
        /// </summary>
        protected virtual async Task ReplaceLogicalLayerCore(
            IGeographicStructureBased srcLayerToChange, ILogicalLayer logLayeReplacement, MapChangeContext mapChangeContext)
        {

            await ApplyLayoutHelper.ApplyLayoutAsync(
                       srcLayerToChange.GetGeographicStructure(),
                       logLayeReplacement,
                       new OperationalExecutionContext(
                            mapChangeContext.ExecutionContext,
                            OperationalExecutionContext.Bahaviours.NoUI));

            mapChangeContext.UndoManager?.AddUndoDirect(new ReplaceLogicalLayerUndo(srcLayerToChange, logLayeReplacement));
            
            Helper.ReplaceLogicalLayerCore(srcLayerToChange, logLayeReplacement);            
        }

        /// <summary>
        /// Collects each distinct CompoundLayer that is the parent of an item's source and runs the
        /// compatibility check on each one. Sources that are not windowless components, or whose
        /// parent is not a CompoundLayer, are left out.
        /// </summary>
        private async Task AfterChangedLayersAsync(IEnumerable<MapChangeItem> mapChangeItems, MapChangeContext mapChangeContext)
        {
            CompoundLayer[] changedComponents =
                mapChangeItems
                    .Select(_itm => _itm.Source)
                    .OfType<WindowlessComponent>()
                    .Select(_wc => _wc.Parent)
                    .OfType<CompoundLayer>()
                    .Distinct()
                    .ToArray();

            await changedComponents.ForeachAsync(
                _cl =>
                    MelraniaToMapApiCompatibility.Instance.CheckCompoundLayerAsync(_cl, mapChangeContext.ExecutionContext),
                false);
        }
    }
}
