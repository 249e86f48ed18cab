/*
 * Replaces the maps behind a list of geographic layers and reports each outcome in a log dialog.
 * Items are gathered in MapChangeItems, either directly or through InsertAllLayers.
 * ExecutionContext must be set before DoMapChangeAsync runs. That method shows the selection
 * dialog and opens an undo container when an UndoManager is set. It then swaps each item's
 * physical map when the dialog maps its original file to a new connection string and the
 * projections can be matched. Old and new map keys are collected in ChangedKeys, areas with a
 * differing projection can be adapted afterwards, and BeforeChangeMaps and AfterChangeMaps bracket
 * the loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Graphics;
using BriveVik.Projection;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Maps.Providers.Properties;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Controls.Boxes;
using BriveVik.Common.IO;
using BriveVik.Common.Logging;
using BriveVik.Common.Logging.CommandLog;
using BriveVik.Common.Strings;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Undo;
using BriveVik.WindowlessComponents.Special.Providers.Operations;
using BriveVik.Easymap.Controls.MapViewHelper.MapChange;
using BriveVik.Maps.Providers.Browsing;
using System.Threading.Tasks;

namespace BriveVik.Easymap.Controls.MapViewHelper
{
    using AssemblyGlobalProperties = BriveVik.Maps.Providers.AssemblyGlobalProperties;
    // ReSharper disable InconsistentNaming

    /// <summary>
    /// Führt den Grundlagenaustausch durch
    /// </summary>
    public class MapChangeCommands : IProgressReporter, IDisposable
    {
        /// <summary>
        /// Items processed by DoMapChangeAsync in list order. The list is never cleared here, so
        /// repeated InsertAllLayers calls append to it.
        /// </summary>
        List<IGeographicStructureBased> m_mapChangeItems = new List<IGeographicStructureBased>();
        IExecutionContext m_executionContext;
        /// <summary>
        /// Optional. When it is null, the change runs without the blocking-undo prompt or an undo
        /// container.
        /// </summary>
        UndoManager m_um;
        /// <summary>
        /// Name of the compound layer seen in the previous CreateLogItem call. It is static, so it
        /// is shared by all instances and carries over between runs.
        /// </summary>
        static string s_lastComponentName;

        public MapChangeCommands()
        {
            // ProgressChanged has a public setter, so RaiseProgress still checks it for null.
            ProgressChanged = new BriveVik.Common.EventsHandling.WeakEvent<ProgressEventHandler>();
        }

        public virtual void Dispose()
        {
            // Drops all subscribers of both events.
            BeforeChangeMaps = null;
            AfterChangeMaps = null;
        }

        public static IIconProvider GetStaticIconProvider()
        {
            return new XamlImageIconProvider("MapChange", Easymap.Controls.Properties.Resources.KartengrundlageWechselnXaml);
        }

        #region Properties
        /// <summary>
        /// Required
        /// </summary>
        public IExecutionContext ExecutionContext
        {
            get { return m_executionContext; }
            set { m_executionContext = value; }
        }

        /// <summary>
        /// Overrides ExecutionContext.UndoManager
        /// </summary>
        public UndoManager UndoManager
        {
            get { return m_um; }
            set { m_um = value; }
        }
        #endregion Properties

        #region Ereignisse
        /// <summary>
        /// Tritt auf, bevor der Grundlagenaustausch durchgeführt wird.
        /// </summary>
        public event EventHandler BeforeChangeMaps;

        /// <summary>
        /// Tritt auf, nachdem der Grundlagenaustausch durchgeführt wurde.
        /// </summary>
        public event EventHandler AfterChangeMaps;
        #endregion Ereignisse

        /// <summary>
        /// Liste von Items, deren Karten analysiert und ersetzt werden (Inkl. Unkorrekt)
        /// </summary>
        public List<IGeographicStructureBased> MapChangeItems => m_mapChangeItems;

        /// <summary>
        /// Liste oberster Items hinzufügen
        /// </summary>
        /// <param name="root">Liste von Items, deren Karten analysiert und ersetzt werden (Inkl. Unkorrekt)</param>
        /// <remarks>
        /// Rekursives Einfügen von GeographicLayer-Components in die MapChangeItems
        /// </remarks>
        public void InsertAllLayers(ILTContainer root)
        {
            // Appends each GeographicLayer found under root; the same layer can be added twice.
            foreach (GeographicLayer layer in LTComponentHelper.FindByType<GeographicLayer>(root, false))
                MapChangeItems.Add(layer);
        }

        /// <summary>
        /// Text used in log entries and progress messages: a windowless component's Path, otherwise
        /// an LT component's Caption, otherwise ToString. The object must not be null.
        /// </summary>
        public static string GetObjectPath(object obj)
        {
            if (obj is WindowlessComponent)
                return ((WindowlessComponent)obj).Path;
            if (obj is ILTComponent)
                return ((ILTComponent)obj).Caption;
            return obj.ToString();
        }

        /// <summary>
        /// (Readonly): Umdokumentierte alte Kartenschlüssen und neue Kartenschlüssen
        /// </summary>
        /// <remarks>
        /// Key: Alter Kartenschlüssel.
        /// Value: Neuer Kartenschlüssel.
        /// Alle anderen sollten sich auch nach diesem Muster anpassen
        /// </remarks>
        public Dictionary<string, string> ChangedKeys { get; private set; }

        /// <summary>
        /// Dieses Flag bestimmt ob bei Masken das Kartensystem der Vorlage und des Ziels
        /// bei der Auswahl des neuen Kartenmaterials berücksichtigt werden muss.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Das normale Verhalen ist, das nur solche Karten zum Austausch zur
        /// Verfügung stehen, die das gleiche Kartensystem wie die ersetzte haben.
        /// </para>
        /// <para>
        /// Dieses trifft für Geländepunkte nicht zu. 
        /// Geländepunkte haben kein Kartensystem. 
        /// Hier muss das 
        /// Flag auf false gesetzt werden. Masken sind aber trotzdem kompatibel. Sie
        /// übernehmen naürlich das Kartensystem der Karte.
        /// </para>
        /// </remarks>
        public bool AllowChangeProjection { get; set; }

        /// <summary>
        /// Flag, das bestimmt, ob vorhandene Kartenausschnitte angepasst werden sollen.
        /// </summary>
        /// <remarks>
        /// Die Standardeinstellung ist false.
        /// Solange AllowChangeProjection false ist, hat dieser Parameter keinen Einfluss.
        /// </remarks>
        public bool AdaptGeographicAreaProjections { get; set; }

        /// <summary>
        /// Builds one log row for a component. For a child of a CompoundLayer, the parent's name is
        /// compared with the one from the previous call. When the same compound layer comes again,
        /// the row is marked Joined instead of Ok or Bad, so isError is not shown for it. Action
        /// still names the component itself.
        /// </summary>
        static LogItem CreateLogItem(object component, string comment, bool isError)
        {
            bool joined = false;
            var wl = component as WindowlessComponent;
            if (wl != null && wl.Parent is CompoundLayer)
            {
                wl = wl.Parent;
                if (wl.Name == s_lastComponentName)
                    joined = true;
                s_lastComponentName = wl.Name;
            }
            LogItem li = new LogItem();
            li.IconProvider = component as IIconProvider;
            li.Action = GetObjectPath(component);
            li.Description = comment;
            if (joined)
                li.LogItemType = LogItemTypes.Joined;
            else
                li.LogItemType = (isError ? LogItemTypes.Bad : LogItemTypes.Ok);
            return li;
        }

        /// <summary>
        /// Returns true, which makes the caller skip the item, for an aggregation layer whose
        /// structure is writable or missing. A read-only structure returns false, and that layer is
        /// processed like any other.
        /// </summary>
        static bool IsAggregationLayer(ILogicalLayer logLayer)
        {
            // Sehr merkwürdige Sache
            // Der Grundlagen-Wechsel darf eigentlich bei Aggregations-Ebenen nicht angewendet werden
            // Wenn sich das aber bei den Aggregations-Ebenen auswirken würde (z.b. durch Inkonsistenzen
            // zwischen den Aggregations-Ebenen) soll die Maßnahme trotzdem durchgeführt werden
            var aggr = logLayer as Maps.Aggregation.Layer.AggregationBaseLayer;
            if (aggr != null)
                return !(aggr.Structure?.ReadOnly ?? false);
            return false;
        }

        /// <summary>
        /// Runs in a fixed order: selection dialog, undo prompt, item loop, AfterChangeMaps,
        /// optional area adaptation, then the log dialog. It returns with nothing changed if the
        /// user cancels either dialog.
        /// </summary>
        public async Task DoMapChangeAsync()
        {
            if (m_executionContext == null)
                throw new Exception("Required Properties not set");
            IWin32Window parentWindow = m_executionContext?.GetParentWindow();
            // Reset on every run, before the dialog is shown, so a cancelled run leaves
            // ChangedKeys empty.
            ChangedKeys = new System.Collections.Generic.Dictionary<string, string>();

            // The dialog provides MapChanges, a lookup from an original map file name to the new
            // connection string.
            MapChangeDialog dlg = new MapChangeDialog(MapChangeItems);
            if (dlg.ShowDialog(parentWindow) != DialogResult.OK)
            {
                dlg.Dispose();
                return;
            }

            //Liste der Kartenausschnitte, deren Projektion angepasst werden muss
            HashSet<GeographicArea> redoneAreas = new HashSet<GeographicArea>();

            BriveVik.Common.Logging.CommandLog.Log protokoll = new BriveVik.Common.Logging.CommandLog.Log();
            protokoll.Titel = Easymap.Controls.Properties.Resources.MapChangeLog;
            protokoll.Description = Easymap.Controls.Properties.Resources.DescMapChangeLog;

            if (m_um != null)
            {
                // The user must answer Yes to go on. The finally block below then closes both the
                // container and the blocking state.
                DialogResult dr = UndoManagerExtensions.BeginBlockingUndo(m_um, parentWindow, MapChange_Resources.KartengrundlagenWechseln);
                if (dr != DialogResult.Yes)
                {
                    dlg.Dispose();
                    return;
                }
                m_um.BeginContainer(MapChange_Resources.KartengrundlagenWechseln, null);
            }
            var parentForm = parentWindow as Form;
            using (var waitCursor = new WaitCursor())
            {
                // One progress object is reused: it is raised again for each item and a last time
                // with Finished set.
                var pea = new ProgressEventArgs(this, MapChange_Resources.KartengrundlagenWechseln);
                RaiseProgress(pea);
                if (BeforeChangeMaps != null)
                    BeforeChangeMaps(this, EventArgs.Empty);
                try
                {
                    int i = 0;
                    foreach (var item in MapChangeItems)
                    {
                        pea.Text = String.Format("{0}: {1}", MapChange_Resources.KartengrundlagenWechseln, GetObjectPath(item));
                        // Percent is computed before the item is processed, so it stays below 100.
                        // Example: with 4 items the values are 0, 25, 50 and 75.
                        pea.Percent = (100.0f * i++ / MapChangeItems.Count);
                        RaiseProgress(pea);
                        var logLayer = item.GetGeographicStructure() as ILogicalLayer;
                        // Items without a logical layer, and aggregation layers that
                        // IsAggregationLayer excludes, are skipped with no log entry.
                        if (logLayer == null || IsAggregationLayer(logLayer))
                            continue;
                        // A layer whose map cannot be reassigned gets an error entry and is left
                        // as it is. The same happens below for a missing physical layer or map.
                        IPhysicalMapBound pmb = logLayer as IPhysicalMapBound;
                        if (pmb == null)
                        {
                            protokoll.Add(CreateLogItem(item, MapChange_Resources.GrundlageNichtGewechseltDaDiesNichtMoeglichIst, true));
                            continue;
                        }
                        IPhysicalLayer pl = logLayer.PhysicalLayer;
                        if (pl == null)
                        {
                            protokoll.Add(CreateLogItem(item, MapChange_Resources.GrundlageNichtGewechseltDaEinFehlerAufgetretenIst, true));
                            continue;
                        }
                        IPhysicalMap map = pl.PhysicalMap;
                        if (map == null)
                        {
                            protokoll.Add(CreateLogItem(item, MapChange_Resources.GrundlageNichtGewechseltDaEinFehlerAufgetretenIst, true));
                            continue;
                        }
                        var proj = logLayer as IGeoProjectionSupport;
                        // When reprojection is disabled globally, proj is cleared so the
                        // reprojection path below can never be taken.
                        if (!AssemblyGlobalProperties.AllowReprojectLayers)
                            proj = null;
                        // The file name returned by FileCopyManager.GetOriginalFilename is the key
                        // into the dialog's choices. Items with no entry are logged as kept.
                        string fileName = FileCopyManager.GetOriginalFilename(map.Filename, true);
                        string newConnectionString = null;
                        if (fileName != null && dlg.MapChanges.TryGetValue(fileName, out newConnectionString))
                        {
                            try
                            {
                                //Die Datenquelle auslesen und vergleichen
                                Hashtable aps = ArgumentParser.Parse(newConnectionString);
                                string newFilename = aps["DSN"].ToString();
                                // Choosing the same DSN file, compared without regard to case,
                                // counts as keeping the map, and the new map is not opened.
                                if (fileName.ToLowerInvariant() == newFilename.ToLowerInvariant())
                                {
                                    protokoll.Add(CreateLogItem(item, MapChange_Resources.GrundlageBeibehalten, false));
                                    continue;
                                }
                                IPhysicalMap newMap = null;
                                // With AllowChangeProjection the new map is opened with the
                                // layer's projection settings; otherwise it is opened with its
                                // own.
                                if (AllowChangeProjection)
                                    newMap = PhysicalMapFactory.Open(newConnectionString, logLayer.ProjectionSettings);
                                else
                                    newMap = PhysicalMapFactory.Open(newConnectionString);
                                bool reprojectLayer = false;
                                // Equal projections allow the change at once. Otherwise, and only
                                // with AllowChangeProjection, an affine transform between the two
                                // projections allows it. Failing that, a layer that supports
                                // reprojection is projected onto the new map's system.
                                bool allowChangeMap = ProjectionComparer.Instance.Equals(logLayer.ProjectionSettings, newMap.ProjectionSettings);
                                if (!allowChangeMap && AllowChangeProjection)
                                {
                                    var affineTransform = GeographicArea.GetProjectionAffineTransform(
                                        newMap.ProjectionSettings, logLayer.ProjectionSettings, logLayer.ParentPlacement);
                                    allowChangeMap |= affineTransform != null;
                                    if (!allowChangeMap && proj != null && GeoProjectionSupportHelper.CanProjectTo(logLayer.ProjectionSettings, newMap.ProjectionSettings, logLayer.ParentPlacement))
                                    {
                                        if (AssemblyGlobalProperties.AllowReprojectLayers)
                                        {
                                            allowChangeMap = true;
                                            reprojectLayer = true;
                                        }
                                    }
                                    // The layer's area is recorded for later adaptation whenever
                                    // the projections differ here, whether or not the change then
                                    // goes ahead.
                                    var layer = item as GeographicLayer;
                                    if (AdaptGeographicAreaProjections && layer != null)
                                        redoneAreas.Add(layer.GeographicArea);
                                }
                                // When the coordinate systems cannot be matched, an error entry is
                                // logged and the old map stays.
                                if (!allowChangeMap)
                                {
                                    protokoll.Add(CreateLogItem(item, String.Format("{0} ({1})",
                                        MapChange_Resources.GrundlageNichtGewechseltDaEinFehlerAufgetretenIst, "Koordinatensystem der Ebene kann nicht angepasst werden."),
                                        true));
                                    continue;
                                }
                                GeographicLayer gLayer = item as GeographicLayer;
                                //Name der Kartenebene gleich Name der Karte?
                                bool logNameEqualsMapName = false;
                                // The flag is set when the caption differs from the logical
                                // layer's text. Such a caption is kept, while a caption equal to
                                // that text is renamed after the swap.
                                if (gLayer != null && gLayer.Caption.CompareTo(gLayer.LogicalLayer.ToString()) != 0)
                                    logNameEqualsMapName = true;
                                // Keys are the hexadecimal hash codes of the old and new map
                                // objects; a hash of 255, for example, becomes "FF".
                                string oldMapKey = pmb.PhysicalMap.GetHashCode().ToString("X");
                                var oldMapProj = logLayer.ProjectionSettings;
                                // The map is read back after the assignment, so the rest of this
                                // step uses the instance the layer actually holds.
                                pmb.PhysicalMap = newMap;
                                newMap = pmb.PhysicalMap;
                                // Reprojection goes from the projection the layer had before the
                                // swap, captured above, to the new map's projection.
                                if (reprojectLayer)
                                {
                                    TraceHelper.Assert(false, "Kommt dieser Block nach der Änderung [**] oben noch zur Ausführung?");
                                    // do re project here
                                    proj.ProjectTo(new GeoProjectionArgs(
                                        oldMapProj, newMap.ProjectionSettings, logLayer.ParentPlacement
                                    ));
                                }
                                // Only the file-name part of each resolved path goes into the log
                                // message.
                                string oldFilename = FileCopyManager.GetOriginalFilename(map.Filename, true);
                                string newFilename2 = FileCopyManager.GetOriginalFilename(newMap.Filename, true);
                                string logMsg = String.Format(MapChange_Resources.Fmt_GrundlageGewechselt_0_1_, Path.GetFileName(oldFilename), Path.GetFileName(newFilename2));
                                // Masked items get an extra note asking the user to check the mask
                                // display.
                                var masked = item as IMaskable;
                                if (masked != null && masked.Mask != null)
                                    logMsg += " " + MapChange_Resources.BitteInseldarstellungUeberpruefen;
                                // After logging, analysis layers and layers with their own caption
                                // keep their names. Others take the text of the logical layer now
                                // bound to the new map.
                                protokoll.Add(CreateLogItem(item, logMsg, false));
                                //Name der Kartenebene übernehmen
                                if (gLayer != null && !(gLayer is BriveVik.Maps.Analysis.Layers.IAnalysisLayer) && !logNameEqualsMapName)
                                    gLayer.Caption = gLayer.LogicalLayer.ToString();
                                string newMapKey = pmb.PhysicalMap.GetHashCode().ToString("X");
                                // When several items share one old map, only the first mapping is
                                // kept.
                                if (!ChangedKeys.ContainsKey(oldMapKey))
                                    ChangedKeys.Add(oldMapKey, newMapKey);
                            }
                            catch (Exception exc)
                            {
                                // Any failure while opening or swapping a map is logged with its
                                // message, and the loop moves on to the next item.
                                protokoll.Add(CreateLogItem(item, String.Format("{0} ({1})", MapChange_Resources.GrundlageNichtGewechseltDaEinFehlerAufgetretenIst, exc.Message), true));
                            }
                        }
                        else
                        {
                            protokoll.Add(CreateLogItem(item, MapChange_Resources.GrundlageBeibehalten, false));
                        }
                    }
                    // Raised only when the loop ends without an exception escaping; the finally
                    // block runs in either case.
                    if (AfterChangeMaps != null)
                        AfterChangeMaps(this, EventArgs.Empty);
                    // Areas are adapted after AfterChangeMaps, while the undo container is still
                    // open.
                    if (AdaptGeographicAreaProjections)
                        await DoAdaptGeographicAreaProjectionsAsync(redoneAreas);
                }
                finally
                {
                    // Closes the undo container and blocking state opened above, even when an item
                    // or a handler throws.
                    if (m_um != null)
                    {
                        m_um.EndContainer();
                        m_um.EndBlockingUndo();
                    }
                    pea.Finished = true;
                    RaiseProgress(pea);
                }
            }
            // The log dialog is shown only after a run that completes; early returns and escaping
            // exceptions skip it.
            dlg.Dispose();
            DlgLog dlgProtokoll = new DlgLog(protokoll);
            dlgProtokoll.CaptionImageIconProvider = GetStaticIconProvider();
            dlgProtokoll.ShowDialog(parentWindow);
        }

        /// <summary>
        /// Adapts each recorded area in turn, awaiting one command before starting the next. Update
        /// decides from the execution context whether the command is enabled, and disabled commands
        /// are skipped.
        /// </summary>
        async Task DoAdaptGeographicAreaProjectionsAsync(IEnumerable<GeographicArea> maps)
        {
            foreach (var ga in maps)
            {
                var cmd = new CommandKartenkoordinatensystemAnpassen(ga);
                cmd.Update(m_executionContext);
                if (cmd.Enabled)
                    await cmd.ExecuteAsync(m_executionContext);
            }
        }


        /// <summary>
        /// Raises the shared progress object to ProgressChanged subscribers and does nothing when
        /// the event is null.
        /// </summary>
        void RaiseProgress(ProgressEventArgs pea)
        {
            ProgressChanged?.Fire(this, pea);
        }

        /// <summary>
        /// IProgressReporter
        /// </summary>
        public BriveVik.Common.EventsHandling.WeakEvent<ProgressEventHandler> ProgressChanged { get; set; }
    }
}
