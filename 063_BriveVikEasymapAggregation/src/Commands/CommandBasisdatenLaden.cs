/*
 * Replaces or updates the district master data of the current aggregation structure through a
 * wizard. OnExecute runs NewHierarchyWizard in AskDistrictData mode, takes its single
 * StructureCreationInfo and configures an EMAggregationStructureFactory. It then opens an undo
 * action and starts progress reporting. Next it either patches the existing data-source-based
 * store in place or swaps in a wholly new store and rebuilds the integrated references of
 * dependent layers. The command is its own progress reporter: one shared ProgressEventArgs is
 * relabelled and fired at each step. Once the try block is entered, the finally block signals
 * Finished, disconnects progress, ends the undo action and disposes the wizard.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.Collections.GenericBinaryTree;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Comparison;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.EventsHandling;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Logging;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Indexing;
using BriveVik.Easymap.Aggregation.Assignment;
using BriveVik.Easymap.Aggregation.Bindings;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.Aggregation.Components.PropertyPages;
using BriveVik.Easymap.Aggregation.Data;
using BriveVik.Easymap.Aggregation.Data.CalculatedData;
using BriveVik.Easymap.Aggregation.Factories;
using BriveVik.Easymap.Aggregation.Factories.Bindings;
using BriveVik.Easymap.Aggregation.Factories.Internal;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard;
using BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.Pages;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Providers;
using BriveVik.Undo;

namespace BriveVik.Easymap.Aggregation.Commands
{
    /// <summary>
    ///     Distrikt-Verwaltungsdaten ersetzen.
    /// </summary>
    [CommandOrdinal(10), Category("04a_Bearbeiten_Distrikte")]
    public class CommandBasisdatenLaden : AggregationStructureCommand, IProgressReporter
    {
        #region ctor

        /// <summary>
        ///     Konstruktor.
        /// </summary>
        public CommandBasisdatenLaden(EMAggregationStructureComponent astSrc, EMDocument doc)
            : base(astSrc, doc, ToCmdName(Command_Resources.Kat_Bearbeiten, Command_Resources.CommandBasisdatenLadenDesc))
        {
            // Created here so that every ProgressChanged.Fire call in OnExecute and in the patch
            // steps can run without a null check.
            ProgressChanged = new WeakEvent<ProgressEventHandler>();
        }

        #endregion

        #region Overrides

        /// <summary>
        ///     Ermittelt den XAML-Quelltext zum Darstellen des Command-Images
        /// </summary>
        /// <returns>Image-Quelltext.</returns>
        protected override string GetXamlImageContent()
        {
            // Image for the district variant; CommandBasisdatenLadenStandorte overrides it for
            // locations.
            return Command_Resources.DistriktBasisdatenLaden;
        }

        /// <summary>
        /// No extra conditions beyond the base class; the command is enabled whenever the base
        /// allows it.
        /// </summary>
        protected override bool CalcEnabled
        {
            get { return base.CalcEnabled; }
        }

        /// <summary>
        /// Virtual so the locations subclass can show its own image in the wizard caption, separate
        /// from the command image.
        /// </summary>
        protected virtual string WizardCaptionImageXaml
        {
            get { return Command_Resources.DistriktBasisdatenLaden; }
        }

        /// <summary>
        ///     Überschrieben, um Test-Lauf eines Macros zu erkennen.
        /// </summary>
        protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
        {
            // Stops early when the base class decides this run must not proceed.
            if (CancelExecution(commandExecuteArgs))
                return;

            //  parent ist bei Makro im Testmodus null
            if (commandExecuteArgs.GetParentWindow() == null)
            {
                // The wizard needs a parent window, so a run without one is refused instead of
                // silently doing nothing.
                throw new InvalidOperationException();
            }

            // Structure type and document are set before InitWithStructure fills CreationInfo, and
            // the mode limits the wizard to asking for district data.
            var wizard = new NewHierarchyWizard();
            wizard.StructureType = Struktur.StructureType;
            wizard.Document = Document;
            InitWithStructure(wizard.CreationInfo);
            wizard.Mode = NewHierarchyWizard.NewHierarchyModes.AskDistrictData;
            InitWizardDialog(wizard, WizardCaptionImageXaml, true);

            // The page may be absent in this wizard mode, hence the null check; the PropertiesOnly
            // update mode is offered only according to DistrictsAvailable.
            var pageDistrictUpdateMode = wizard.GetTypedPage<PageAskUpdateModeDistrictData>();
            if (pageDistrictUpdateMode != null)
            {
                pageDistrictUpdateMode.EnableMode(UpdateModes.PropertiesOnly, DistrictsAvailable);
            }

            // nach Ausführung notwendige Arbeitsschritte:
            if (wizard.ShowDialog(commandExecuteArgs.GetParentWindow()) != DialogResult.OK)
            {
                // On cancel nothing in the document has changed yet, so only the wizard's
                // temporary data sources and the wizard itself are cleaned up.
                wizard.DeleteTemporaryDataSources();
                wizard.Dispose();
                return;
            }

            // Exactly one creation info is expected for a single structure; any other count aborts
            // with a fixed error code after disposing the wizard.
            if (wizard.CreationInfo.StructureCreationInfos.Count != 1)
            {
                wizard.Dispose();
                throw new Exception("114123052011");
            }

            // The single creation info drives everything that follows: data source, column
            // choices, update mode and geocoder.
            var sci = wizard.CreationInfo.StructureCreationInfos[0];
            // Neue Eigenschaften erstellen.
            var factory = new EMAggregationStructureFactory();
            factory.Document = Document;
            // New tables created by the factory are not individually recorded for undo; the
            // surrounding undo action covers the command.
            factory.SuspendUndoForNewTables = true;

            // If the chosen data source itself depends on the structure being updated, it is
            // cloned into an AggCopiedEMDataSource so the new store does not read from data it is
            // replacing.
            if (DataTableCircleDetection.DependsOnCompleteBoundStructure(sci.DistrictDataDataSource, Struktur))
            {
                // Temporäre Kopie nutzen!
                sci.DistrictDataDataSource = DataTableHelpers.CloneData(sci.DistrictDataDataSource, typeof (AggCopiedEMDataSource), false);
            }

            // Transfers the wizard's choices from sci into the factory before either path calls
            // InitPropertyStore.
            CreateFromStructureCreationInfoFactory.InitEMAggregationStructureFactoryFromStructureCreationInfo(factory, sci);

            // Undo starten -> Hintergrundworker soll die noch nicht im Doc gebundenen Daten nicht mitsynchronisieren
            BeginUndoAction(SolidCaption);

            // The same ProgressEventArgs instance is reused for every step; only its Text changes
            // before each Fire.
            ConnectProgess(this);
            var pea = new ProgressEventArgs(this, string.Empty);
            pea.Text = SolidCaption;
            ProgressChanged.Fire(this, pea);

            try
            {
                // Patching keeps the existing store and merges into it; otherwise the store is
                // replaced wholesale.
                if (CanPatchExistingProperty(sci))
                {
                    // Patch
                    PatchExistingPropertyStore(sci, factory, pea);
                }
                else
                {
                    // All new
                    ReplaceExistingPropertyStore(commandExecuteArgs.GetParentWindow(), sci, factory, pea);
                }
            }
            finally
            {
                // Finished is fired even when patching or replacing throws, so listeners always
                // see the end of the operation.
                pea.Finished = true;
                ProgressChanged.Fire(this, pea);

                // Progress is disconnected before the undo action is closed, mirroring the order
                // in which both were opened.
                DisconnectProgess(this);
                EndUndoAction(false);

                // Temporary wizard data sources are deleted only now, because the factory may have
                // read from them until this point.
                wizard.DeleteTemporaryDataSources();
                wizard.Dispose();
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Returns false when the wizard asked for a wrapper store or the current store is not
        /// data-source based; otherwise the store's own CanModify answer decides.
        /// </summary>
        private bool CanPatchExistingProperty(StructureCreationInfo sci)
        {
            if (sci.ExternalPropertyStoreAccessMode == CreateSelectedPropertyStoreCopyOps.CreateWrapper)
                return false;
            var dds = Struktur.DistrictPropertyStore as DataSourceBasedDistrictDataProvider;
            if (dds == null)
                return false;
            return dds.CanModify(DistrictMetadataCategories.None);
        }

        /// <summary>
        /// Shared wrapper setup: hierarchical key synchronization stays enabled and integrity
        /// checks are off; the replace path turns checks back on.
        /// </summary>
        private ComplexActionWrapper CreateActionWrapper()
        {
            var wrapper = new ComplexActionWrapper(Document, Command_Resources.Ersetzen);
            wrapper.DisableHierarchicalKeySynchronization = false;
            wrapper.RunIntegrityChecksAfterwards = false;
            return wrapper;
        }

        /// <summary>
        /// Full replacement: bindings are removed before the swap and reinserted in finally, so
        /// they return even if creating the new store fails. The old store is kept for the undo
        /// record, for updating references and for deleting its data source at the end.
        /// </summary>
        private void ReplaceExistingPropertyStore(IWin32Window parentWindow, StructureCreationInfo sci, EMAggregationStructureFactory factory, ProgressEventArgs pea)
        {
            var oldstore = Struktur.DistrictPropertyStore;

            var bm = new AggregationStructureFactoryBindingManager();
            bm.Document = Document;
            bm.RemoveBindings(Struktur);

            // ComplexActionWrapper: Lösche Standardzuordnungen -> Eigenschaftstyp wird von Maps geändert
            var wrapper = CreateActionWrapper();
            // Replacement runs integrity checks afterwards because assignments may no longer match
            // the new store.
            wrapper.UseBeginEndInit = false;
            wrapper.RunIntegrityChecksAfterwards = true;
            wrapper.BeforeMultiAssign();

            try
            {
                // Austausch über undo object.
                Struktur.DistrictPropertyStore = null;

                // The factory builds a fresh store on Struktur; the undo entry records old and new
                // store so undo restores the previous one.
                factory.InitPropertyStore(Struktur);
                AddPropertyChangeUndo(Struktur, "DistrictPropertyStore", oldstore, Struktur.DistrictPropertyStore);

                // Schlüsselschema setzen
                EMAggregationStructureFactory.CorrectKeySchema(Struktur);
            }
            finally
            {
                wrapper.AfterMultiAssign();
                // Reinserted after AfterMultiAssign, so the bindings attach to the new store.
                bm.InsertBindings(Struktur);
            }

            // Must run after the new store is in place, since dependent layers are rebuilt against
            // it.
            ReplaceExistingIntegratedReferences(parentWindow, oldstore, Struktur.DistrictPropertyStore);

            //#52062:
            // Undo-Objekt erstellen: Initialisierungsdaten für Metadaten-Eigenschaftsspeicher
            var dd = new InformationalDistrictPropertyStoreInitializationData(Document, factory.ExternalPropertyStoreDefinition, Struktur.StructureType);
            // The undo entry captures the current init data as the old value, so it is added
            // before the property is overwritten.
            Document.UndoManager.AddUndoDirect(new PropertyChangeUndo(Struktur, "InformationalDistrictPropertyStoreInitializationData",
                Struktur.InformationalDistrictPropertyStoreInitializationData, dd));

            Struktur.InformationalDistrictPropertyStoreInitializationData = dd;

            // The old data source is removed from the document only when the old store was
            // data-source based and had a source.
            var distrOld = oldstore as DataSourceBasedDistrictDataProvider;
            if (distrOld?.DataSource != null)
                DocumentHelper.DeleteComponent(Document, distrOld.DataSource);
        }

        /// <summary>
        /// Every direct dependent layer that is linked to this structure by hierarchical key
        /// bindings gets its integrated reference rebuilt through CommandZuordnungLaden; other
        /// layers are left as they are. A new store that is not data-source based is rejected.
        /// </summary>
        private void ReplaceExistingIntegratedReferences(IWin32Window parentWindow, IDistrictDataProvider oldStore, IDistrictDataProvider newStore)
        {
            var cc = newStore as DataSourceBasedDistrictDataProvider;
            var old = oldStore as DataSourceBasedDistrictDataProvider;
            // The new store must be data-source based; other provider types are not supported here.
            if (cc == null)
                throw new NotSupportedException();

            // Vorgehen: Anstelle des Kaskadeneffekts in dieser Funktion eine automatische Aktualisierung bei der
            // Hierarchischen Beziehung
            // hier Anpassung der Zuordnungen (zumindest die von der zu ersetzenden festgelegten Zuordnungen)

            foreach (var als in StructuralTree.GetDirectDependentLayers(Struktur, AlleStrukturen))
            {
                // Only layers joined by hierarchical key bindings reference keys of this structure
                // and need rebuilding.
                if (!HierarchicalKeyBinding.ConnectedWithHierarchicalKeyBindings(Document, Struktur, als))
                    continue;

                var aa = new CommandZuordnungLaden(als as EMAggregationStructureComponent, Document);

                aa.RecreateIntegratedReference(parentWindow);
            }
        }

        /// <summary>
        /// Builds the new store on a throwaway structure component and merges its keys and columns
        /// into the existing store, so assignments are kept instead of recreated.
        /// </summary>
        private void PatchExistingPropertyStore(StructureCreationInfo sci, EMAggregationStructureFactory factory, ProgressEventArgs pea)
        {
            // Temporäre Struktur erstellen, aber keine Zuordnung übernehmen und keine Ableitungfen aus der BaseSource realisieren.
            // Dies ist nicht die hier gewünschte Vorgehensweise
            var aasTmp = new EMAggregationStructureComponent();

            // ComplexActionWrapper: Lösche Standardzuordnungen -> Eigenschaftstyp wird von Maps geändert
            var wrapper = CreateActionWrapper();
            // AfterMultiAssign in finally closes this bracket even when a merge step throws.
            wrapper.BeforeMultiAssign();

            try
            {
                aasTmp.StructureType = Struktur.StructureType;
                aasTmp.DistrictPropertyStore = null;

                // Keine Zuordnungen übernehmen! (Prozedur sonst zu langsam)
                factory.InitPropertyStore(aasTmp);

                // The cast of the old store succeeds here because CanPatchExistingProperty
                // required a data-source-based store.
                var metaData = aasTmp.DistrictPropertyStore as DataSourceBasedDistrictDataProvider;
                var oldMetaData = Struktur.DistrictPropertyStore as DataSourceBasedDistrictDataProvider;

                // Snapshot of the keys before any change, ordered by LTGeneralKeyComparer;
                // MergeLeaveOld uses it to tell old keys from new ones.
                var currentKeys = new BST<object>(LTGeneralKeyComparer.Instance);
                currentKeys.AddRange(oldMetaData.StoredKeys.Cast<object>());

                // Aktualisierung durchführen
                if (sci.UpdateMode == UpdateModes.NewTable)
                {
                    // Alle alte Schlüssel löschen (unvorteilhaft für Union-Operatoren)
                    pea.Text = Command_Resources.BasisdatenLaden_Progress_AlteLoeschen;
                    // NewTable mode first drops keys absent from the new data, then aligns the
                    // spelling of the remaining keys.
                    ProgressChanged.Fire(this, pea);

                    RemoveOldKeys(oldMetaData, metaData.DataSource, metaData.KeyColumnName);

                    // Rechtschreibung aktualisieren
                    pea.Text = Command_Resources.BasisdatenLaden_Progress_AlteLoeschen;
                    ProgressChanged.Fire(this, pea);

                    SchreibweiseAngleichen(oldMetaData, metaData.DataSource, metaData.KeyColumnName);
                }

                // Nun fehlende Schlüssel einfügen
                pea.Text = Command_Resources.BasisdatenLaden_Progress_NeueEinfuegen;
                ProgressChanged.Fire(this, pea);

                // PropertiesOnly updates only existing keys; every other mode first adds keys
                // found only in the new data.
                if (sci.UpdateMode != UpdateModes.PropertiesOnly)
                    AddMissingKeys(oldMetaData, metaData.DataSource, metaData.KeyColumnName);

                // Stays null outside MergeLeaveOld and is passed on to the column copies as is.
                Predicate<object> compareToOldProperies = null;
                if (sci.UpdateMode == UpdateModes.MergeLeaveOld)
                {
                    // Example: old keys A and B, new data A, B, C; C is added above, and only C
                    // passes this filter, so A and B keep their old names, fills and weights.
                    compareToOldProperies = delegate (object k) { return !currentKeys.Contains(k); };
                }

                // Nun die Felder mit Inforamtionen über die Regionen einfügen.
                pea.Text = Command_Resources.BasisdatenLaden_Progress_NamenImportieren;
                ProgressChanged.Fire(this, pea);

                // Each aspect column is copied only when the wizard chose a source column for it.
                if (!string.IsNullOrEmpty(sci.DistrictDataNameColumn))
                    CopyAspectColumn(oldMetaData.DataSource, oldMetaData.NameColumnName, oldMetaData.KeyColumnName, metaData.DataSource, metaData.NameColumnName,
                        metaData.KeyColumnName, compareToOldProperies);

                pea.Text = Command_Resources.BasisdatenLaden_Progress_FarbenImportieren;
                ProgressChanged.Fire(this, pea);

                if (!string.IsNullOrEmpty(sci.DistrictDataFillColumn))
                    CopyAspectColumn(oldMetaData.DataSource, oldMetaData.FillColumnName, oldMetaData.KeyColumnName, metaData.DataSource, metaData.FillColumnName,
                        metaData.KeyColumnName, compareToOldProperies);

                pea.Text = Command_Resources.BasisdatenLaden_Progress_GewichteImportieren;
                ProgressChanged.Fire(this, pea);

                if (!string.IsNullOrEmpty(sci.DistrictDataWeightColumn))
                    CopyAspectColumn(oldMetaData.DataSource, oldMetaData.WeightColumnName, oldMetaData.KeyColumnName, metaData.DataSource,
                        metaData.WeightColumnName, metaData.KeyColumnName, compareToOldProperies);

                // Geokoordinaten übernehmen
                var locOld = Struktur.DistrictPropertyStore as DataSourceBasedDistrictLocationDataProvider;
                // Coordinates are copied only when both stores provide locations and a geocoder
                // was chosen.
                var loc = aasTmp.DistrictPropertyStore as DataSourceBasedDistrictLocationDataProvider;
                if (locOld != null && loc != null)
                {
                    pea.Text = Command_Resources.BasisdatenLaden_Progress_StandortposImportieren;
                    ProgressChanged.Fire(this, pea);

                    if (sci.LocationPositionGeocoder != null)
                        CopyAspectColumn(locOld.DataSource, locOld.LatColumnName, locOld.KeyColumnName, loc.DataSource, loc.LatColumnName, loc.KeyColumnName,
                            compareToOldProperies);

                    if (sci.LocationPositionGeocoder != null)
                        CopyAspectColumn(locOld.DataSource, locOld.LonColumnName, locOld.KeyColumnName, loc.DataSource, loc.LonColumnName, loc.KeyColumnName,
                            compareToOldProperies);
                }

                // #53120: Altes Initialisierungsdatenobjekt ersetzen
                if (sci.UpdateMode == UpdateModes.NewTable)
                {
                    // Undo-Objekt erstellen: Initialisierungsdaten für Metadaten-Eigenschaftsspeicher
                    var dd = new InformationalDistrictPropertyStoreInitializationData(Document, factory.ExternalPropertyStoreDefinition, Struktur.StructureType);
                    // Only NewTable replaces the informational init data; the other modes keep the
                    // old object.
                    Document.UndoManager.AddUndoDirect(new PropertyChangeUndo(Struktur, "InformationalDistrictPropertyStoreInitializationData",
                        Struktur.InformationalDistrictPropertyStoreInitializationData, dd));

                    Struktur.InformationalDistrictPropertyStoreInitializationData = dd;
                }
            }
            finally
            {
                // The temporary component exists only as a source for the merge and is disposed
                // even on failure.
                aasTmp.Dispose();
                wrapper.AfterMultiAssign();
            }
        }

        /// <summary>
        /// A reference column in the new store replaces the old column as a renamed clone, with
        /// undo entries for removal and insertion; any other column has its values copied into the
        /// old column, matching rows by the two key columns.
        /// </summary>
        private void CopyAspectColumn(DataSource dsOld, string colNameOld, string colKeyOld, DataSource dsNew, string colNameNew, string colKeyNew,
            Predicate<object> filter)
        {
            // colNameNew: Wenn nicht vorhanden, DBNull-Column.
            var clNew = dsNew[colNameNew];
            // The new column references metadata rather than holding values, so copying values
            // would be wrong; the column is swapped instead.
            if (clNew is AggregateMetadataReferenceColumn)
            {
                // Referenz auf falsche Metadatenkategorie -> Ersetzen
                AddUndo(Command_Resources.LoeschenEinerSpalte, new Internal.ChangeColumnUndo(dsOld.Columns[colNameOld], Internal.ChangeColumnUndo.Actions.ColumnRemoved));
                var amrc = clNew as AggregateMetadataReferenceColumn;
                // Removal is recorded for undo before it happens, and insertion after, so undo can
                // restore the original column.
                dsOld.Columns.Remove(dsOld.Columns[colNameOld]);
                amrc = (AggregateMetadataReferenceColumn) amrc.Clone();
                // Wichtig: Name einbringen, da die Dataspalte auch ohne Referenz die DBNull-Spalte ersetzen soll.
                amrc.Name = colNameOld;
                // Added under the old name so that lookups by colNameOld find the replacement
                // column.
                dsOld.Columns.Add(amrc);
                AddUndo(Command_Resources.EinfuegenEinerSpalte, new Internal.ChangeColumnUndo(amrc, Internal.ChangeColumnUndo.Actions.ColumnAdded));
            }
            else
            {
                // Zu füllende Daten auslesen und Werte eintragen.
                var ccd = new CopyColumnValues();
                ccd.Src = dsNew;
                ccd.SrcColumn = colNameNew;
                ccd.SrcMatchingColumn = colKeyNew;
                ccd.Dst = dsOld;
                ccd.DstColumn = colNameOld;
                ccd.DstMatchingColumn = colKeyOld;
                ccd.Filter = filter;
                // Rows are matched by SrcMatchingColumn and DstMatchingColumn; Filter is applied
                // to keys as set above.
                ccd.Start();
            }
        }

        /// <summary>
        /// Keys that compare equal under LTGeneralKeyComparer are returned once, so a key written
        /// two ways is not added twice.
        /// </summary>
        private static IEnumerable<object> GetKeys(DataSource dsNew, string colKeyNew)
        {
            return dsNew.Columns[colKeyNew].Distinct((System.Collections.Generic.IEqualityComparer<object>)LTGeneralKeyComparer.Instance);
        }

        private void AddMissingKeys(IDistrictDataProvider ddpOld, DataSource dsNew, string colKeyNew)
        {
            // Missing keys are collected first and added afterwards, so the provider is not
            // changed while the lookups are still running.
            var newKeys = new List<object>();

            foreach (var key in GetKeys(dsNew, colKeyNew))
            {
                var dp = ddpOld.GetDistrictData(key);
                if (dp == null)
                {
                    // Zuordnen
                    newKeys.Add(key);
                }
            }

            foreach (var newKey in newKeys)
            {
                // Neuen Schlüssel hinzufügen
                var ds = new AutoDistrictProperties();
                // Only the key is set; the properties come from the column copies that follow.
                ds.Key = newKey;
                ddpOld.AddDistrictData(ds);
            }
        }

        /// <summary>
        /// Removes every stored key with no matching row in the new data, found through an
        /// LTKeyComparerIndex lookup. DBNull keys are always kept, and the deletion runs as one
        /// CommandDistriktLoeschen call over all collected keys.
        /// </summary>
        private void RemoveOldKeys(IDistrictDataProvider ddpOld, DataSource dsNew, string colKeyNew)
        {
            var oldKeys = new List<object>();
            // Copied to an array so the list of stored keys stays fixed during the scan.
            var keys = ddpOld.StoredKeys.Cast<object>().ToArray();
            foreach (var key in keys)
            {
                if (key is DBNull)
                {
                    // nicht löschen
                }
                else
                {
                    var group = dsNew.FindAny(colKeyNew, typeof (LTKeyComparerIndex), key);
                    // A missing group and an empty group both mean the key no longer exists in the
                    // new data.
                    if (group == null || group.Values.IsEmpty())
                        oldKeys.Add(key);
                }
            }

            // Nun alle alten Schlüssel entfernen, die nicht im neuen Datenbestand enthalten sind.
            // Hinweis: DBNull-Schlüssel (andere bleiben bei Ersetzen nicht erhalten)
            var cmd = new LayerElementCommands.CommandDistriktLoeschen(null, Document);
            cmd.Execute(null, Struktur, oldKeys);
        }

        /// <summary>
        /// Where a stored key matches a new row only under LTGeneralKeyComparer but differs by
        /// plain Equals, the stored key is renamed to the new row's spelling.
        /// </summary>
        private void SchreibweiseAngleichen(IDistrictDataProvider ddpOld, DataSource dsNew, string colKeyNew)
        {
            // Schreibweise vorhandener Schlüssel angleichen:
            var keys = ddpOld.StoredKeys.Cast<object>().ToArray();
            foreach (var key in keys)
            {
                if (key is DBNull)
                    continue;

                // A negative index means no matching row, so the key keeps its spelling.
                var index = dsNew.Find(colKeyNew, typeof (LTKeyComparerIndex), key);
                if (index >= 0)
                {
                    // ggf. neuen Schlüssel setzen!
                    var currentKey = dsNew.Columns[colKeyNew].PropertyDescriptor.GetValue(dsNew.Rows[index]);
                    // The found row must match under the general key comparer; Equals then decides
                    // whether the spelling actually differs.
                    TraceHelper.Assert(LTGeneralKeyComparer.Instance.Equals(currentKey, key), false);
                    if (!Equals(currentKey, key))
                    {
                        ddpOld.ChangeDistrictKey(key, currentKey);
                    }
                }
            }
        }

        #endregion

        #region IProgressReporter Member

        /// <summary>
        ///     Ereignisauslöser für neue Fortschrittmeldungen.
        /// </summary>
        public WeakEvent<ProgressEventHandler> ProgressChanged { get; set; }

        #endregion
    }

    /// <summary>
    /// Locations variant: same workflow, listed in another menu category, and differs only in its
    /// images.
    /// </summary>
    [CommandOrdinal(10), Category("04m_Bearbeiten_Standorte")]
    public class CommandBasisdatenLadenStandorte : CommandBasisdatenLaden
    {
        #region ctor

        /// <summary>
        ///     Konstruktor.
        /// </summary>
        public CommandBasisdatenLadenStandorte(EMAggregationStructureComponent astSrc, EMDocument doc)
            : base(astSrc, doc) { }

        #endregion

        #region Overrides

        /// <summary>
        ///     Ermittelt den XAML-Quelltext zum Darstellen des Command-Images
        /// </summary>
        /// <returns>Image-Quelltext.</returns>
        protected override string GetXamlImageContent()
        {
            // Command image for the locations variant.
            return Command_Resources.StandorteBasisdatenLaden;
        }

        /// <summary>
        /// Also shows the locations image in the wizard caption.
        /// </summary>
        protected override string WizardCaptionImageXaml
        {
            get { return Command_Resources.StandorteBasisdatenLaden; }
        }

        #endregion
    }
}
