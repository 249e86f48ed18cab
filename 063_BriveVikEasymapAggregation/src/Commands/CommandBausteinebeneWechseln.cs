/*
 * Switches the base layer under the current aggregation structure to another geographic structure.
 * When NewBaseStructure is not set beforehand, the user picks the new base in a wizard. The
 * command then checks key compatibility and, if the geometry type changes and there is a window,
 * asks the user to confirm. It then runs one undo action that rebuilds the bindings, can save and
 * restore the geometric assignment, rebinds empty complete-reference views, and rebuilds or
 * recreates the base-data table. It also passes the new geometry type to every dependent structure
 * and rebuilds map layers when the geometry type changed. Progress goes out through
 * ProgressChanged, reusing a single ProgressEventArgs instance from start to finish.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.EventsHandling;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Logging;
using BriveVik.Common.Xml;
using BriveVik.Data.Common;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Aggregation.AggregationAnalysis.Internal;
using BriveVik.Easymap.Aggregation.Assignment;
using BriveVik.Easymap.Aggregation.Bindings;
using BriveVik.Easymap.Aggregation.Commands.Tabellen.Internal;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.Aggregation.Factories;
using BriveVik.Easymap.Aggregation.Factories.Bindings;
using static BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.Pages.Controls.LayerPyramide;
using BriveVik.Maps.Aggregation.Common;
using BriveVik.Maps.Aggregation.References;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;

using AggPhys = BriveVik.Maps.Aggregation.Physical;
using AggLayer = BriveVik.Maps.Aggregation.Layer;
using AggCmd = BriveVik.Easymap.Aggregation.Commands;
using AggUI=BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard;
using AvailableRootsRequestedArgs = BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.Pages.Controls.LayerPyramide.AvailableRootsRequestedArgs;
using ProgressHelper = BriveVik.Common.Interfaces.ProgressHelper;

namespace BriveVik.Easymap.Aggregation.Commands
{
    /// <summary>
    /// Wechselt von einer Ebene in eine andere Ebene
    /// </summary>
    [Category("08a_StrukturdatenLaden")]
    [BriveVik.Common.CommandSupport.CommandOrdinal(3)]
    public class CommandBausteinebeneWechseln : AggregationStructureCommand, IProgressReporter
    {
        /// <summary>
        /// The weak event is created here because OnExecuteAsync and the cancel path fire
        /// ProgressChanged without checking it for null.
        /// </summary>
        public CommandBausteinebeneWechseln(EMAggregationStructureComponent astSrc, EMDocument doc)
            : base(astSrc, doc, ToCmdName(Command_Resources.Kat_Struktur, Command_Resources.CommandBausteinebeneWechselnDesc))
        {
            this.ProgressChanged = new WeakEvent<ProgressEventHandler>();
        }

        protected override string GetXamlImageContent()
        {
            return Command_Resources.BausteinebeneWechseln;
        }

        /// <summary>
        /// When true, the existing geometric assignment is saved before the switch and restored
        /// onto the new base afterwards. After the wizard it mirrors the chosen update mode, and
        /// CheckGeometricAssignmentKorrektur clears it when the reference cannot be corrected.
        /// </summary>
        public bool GeometricAssignmentKorrektur { get; set; }
        /// <summary>
        /// When true, the base-data view properties of the old base layer are captured and carried
        /// into the new base-data table. After the wizard it is always the inverse of
        /// GeometricAssignmentKorrektur.
        /// </summary>
        public bool MaintainJoinedSachdaten { get; set; }

        /// <summary>
        /// Walks every source key and each target key it belongs to, and returns true at the first
        /// pair whose specific lock is set. If the argument is null or is not also an IReference,
        /// the result is true as well, so such a reference counts as locked.
        /// </summary>
        public static bool HasLockedReferences(IWritableReference wr)
        {
            IReference r = wr as IReference;

            if (r == null || wr == null)
                return true;

            foreach (object sk in r.SourceKeys)
            {
                foreach (object tk in r.BelongsTo(sk))
                {
                    if (wr.GetSpecificReferenceLock(sk, tk).Locked)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Allows correction only for a non-null reference that is writable, reports
        /// CanModifyReference and has no locked pair. In every other case it returns false.
        /// </summary>
        public static bool AllowGeometricAssignmentKorrektur(IReference r)
        {
            IWritableReference wr = r as IWritableReference;

            if (r == null || wr == null)
                return false;

            return wr.CanModifyReference && !HasLockedReferences(wr);
        }

        /// <summary>
        /// Unlike CheckGeometricAssignmentKorrektur, this overwrites the flag in both directions,
        /// setting it to true whenever correction is allowed.
        /// </summary>
        private void CalcGeometricAssignmentKorrektur()
        {
            this.GeometricAssignmentKorrektur = AllowGeometricAssignmentKorrektur((Struktur.Reference as IReference));
        }

        /// <summary>
        /// Only ever clears the flag, so a true value preset by a caller survives as long as the
        /// reference still allows correction.
        /// </summary>
        private void CheckGeometricAssignmentKorrektur()
        {
            if (!AllowGeometricAssignmentKorrektur((Struktur.Reference as IReference)))
                GeometricAssignmentKorrektur = false;
        }

        /// <summary>
        /// For structures with hierarchical keys, the command is disabled unless the structure is
        /// the finest aggregation level; otherwise the base class decides.
        /// </summary>
        protected override bool CalcEnabled
        {
            get
            {

                if (Struktur != null && Struktur.IsKeyHierarchisch)
                {
                    if (!IsFeinsteAggregatebene)
                        return false;
                }

                return base.CalcEnabled;
            }
        }

        /// <summary>
        /// Gives the data source's FromColumn the new base layer's entity name (plural form
        /// argument) as its caption. It does nothing for references that are not
        /// DataSourceReference, and any exception is swallowed so the caption change can never fail
        /// the command.
        /// </summary>
        private void TryRenameReferenceFromColumn()
        {
            DataSourceReference dsr = Struktur.Reference as DataSourceReference;
            if (dsr == null) return;

            try
            {
                Column column = dsr.DataSource.Columns[dsr.FromColumnName];
                if (column != null)
                    column.Caption = Struktur.BaseLayer.GetEntityName(EntityNameArgs.GeneraNetMultipl);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Legt <b>die Kartenebene fest</b>, in welche umgesteuert werden soll.
        /// </summary>
        public IGeographicStructure NewBaseStructure { get; set; }

        /// <summary>
        /// Rules: if the current structure is not an EMAggregationStructureComponent, the switch is
        /// compatible. A positive InformationalHierarchicalKeyLen on the current structure rejects
        /// any new base that is such a component. A negative one rejects a new base with a positive
        /// length. Examples: current 3 and new 0 gives ErrBstWechselnHierKey1; current -1 and new 4
        /// gives ErrBstWechselnHierKey2; current 0 and new 4 passes.
        /// </summary>
        private bool CheckKeyCompatible(IGeographicStructure newBaseStructure, out string message)
        {
            message = string.Empty;
            var thisStruct = Struktur as EMAggregationStructureComponent;
            var newStruct = newBaseStructure as EMAggregationStructureComponent;

            if (thisStruct == null)
                return true;

            if (thisStruct.InformationalHierarchicalKeyLen > 0 && newStruct != null)
            {
                message = Command_Resources.ErrBstWechselnHierKey1;
                return false;
            }
            if (thisStruct.InformationalHierarchicalKeyLen < 0 && newStruct != null && newStruct.InformationalHierarchicalKeyLen > 0)
            {
                message = Command_Resources.ErrBstWechselnHierKey2;
                return false;
            }
            return true;
        }

        protected override async Task OnExecuteAsync(BriveVik.Common.CommandSupport.CommandExecuteArgs commandExecuteArgs)
        {
            if (this.CancelExecution(commandExecuteArgs))
                return;

            // Captured before anything changes. It is later needed for the geometry comparison,
            // the old holder name, the assignment-table check and BaseLayerChangeHelper.
            var oldBaseLayer = Struktur.BaseLayer;

            var dlg = new AggUI.NewHierarchyWizard();
            try
            {
            dlg.StructureType = Struktur.StructureType;
            dlg.Document = Document;
            // Fills the wizard's creation info from the current structure, and the AskBaseLayer
            // mode limits the wizard to choosing a new root.
            this.InitWithStructure(dlg.CreationInfo);
            dlg.Mode = AggUI.NewHierarchyWizard.NewHierarchyModes.AskBaseLayer;
            var pGrundlagen = dlg.GetTypedPage<BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.Pages.PageAskPyramid>();
            bool bCancelUndoContainer = false;
            this.InitWizardDialog(dlg, Command_Resources.BausteinebeneWechseln, true);
            // Runs before the wizard so the preselected update mode offers geometric assignment
            // only when the reference can actually be corrected.
            CheckGeometricAssignmentKorrektur();
            if (NewBaseStructure == null)
            {
                // The wizard needs an owner window, so an interactive switch without a parent
                // window is rejected.
                if (commandExecuteArgs.GetParentWindow() == null)
                    throw new InvalidOperationException("123924052011");

                dlg.CreationInfo.StructureCreationInfos[0].UpdateMode = (GeometricAssignmentKorrektur) ? AggUI.UpdateModes.GeometricAssignment : AggUI.UpdateModes.Automatic;

                // The handler filters the structure itself and its dependents out of the roots the
                // page offers. The finally block detaches it even if ShowDialog throws.
                if (pGrundlagen != null)
                    pGrundlagen.AvailableRootsRequested += new EventHandler<AvailableRootsRequestedArgs>(pGrundlagen_AvailableRootsRequested);

                try
                {
                    if (dlg.ShowDialog(commandExecuteArgs.GetParentWindow()) != DialogResult.OK)
                        return;

                    // The user's update-mode choice decides both flags, so the assignment is
                    // either restored geometrically or the joined Sachdaten are kept, never both.
                    GeometricAssignmentKorrektur = (dlg.CreationInfo.StructureCreationInfos[0].UpdateMode == AggUI.UpdateModes.GeometricAssignment);
                    MaintainJoinedSachdaten = !GeometricAssignmentKorrektur;
                }
                finally
                {
                    if (pGrundlagen != null)
                        pGrundlagen.AvailableRootsRequested -= new EventHandler<AvailableRootsRequestedArgs>(pGrundlagen_AvailableRootsRequested);
                }
            }
            else
                dlg.CreationInfo.RootStructure = NewBaseStructure;

            string message;
            // Without a parent window an incompatible key throws the message as an exception; with
            // a window the message is shown and the command ends before any undo action starts.
            if (!CheckKeyCompatible(dlg.CreationInfo.RootStructure, out message))
            {
                if (commandExecuteArgs.GetParentWindow() != null)
                    MessageBox.Show(commandExecuteArgs.GetParentWindow(), message);
                else
                    throw new InvalidOperationException(message);
                return;
            }

            // The geometric types of old and new base are compared. When they differ,
            // GlobalReplaceLayer later rebuilds the map layers, and a user with a window can
            // cancel here, which clears NewBaseStructure. Without a window the switch goes ahead
            // unasked.
            BriveVik.Maps.Aggregation.Physical.AggregationStructurePhysicalLayer.GeometricType gtOld = BriveVik.Maps.Aggregation.Physical.AggregationStructurePhysicalLayer.RetrieveGeometricType(oldBaseLayer);
            BriveVik.Maps.Aggregation.Physical.AggregationStructurePhysicalLayer.GeometricType gtNew = BriveVik.Maps.Aggregation.Physical.AggregationStructurePhysicalLayer.RetrieveGeometricType(dlg.CreationInfo.RootStructure);

            if (gtOld != gtNew && commandExecuteArgs.GetParentWindow() != null)
            {
                string strWarnungUmstellung = Command_Resources.MsgWarnungUmstellungNeuerGeometrietyp;
                if (MessageBox.Show(commandExecuteArgs.GetParentWindow(), strWarnungUmstellung, this.SolidCaption, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) != DialogResult.OK)
                {
                    this.NewBaseStructure = null;
                    return;
                }
            }

            //Undo
            this.BeginUndoAction(this.SolidCaption);

            // From here on the command reports its own progress. The same m_pea instance is
            // updated and fired again by the delegator, the cancel path and the finally block.
            this.ConnectProgess(this);
            var m_pea = new ProgressEventArgs(this, string.Empty);
            m_pea.Text = this.SolidCaption;
            ProgressChanged.Fire(this, m_pea);

            //Undo-Objekt zur Umsteuerung erstellen:
            if (Document != null && Document.UndoManager != null)
            {
                // Records the BaseLayer change of Struktur as old value to new value, so undoing
                // the action restores the previous base layer.
                var pcu = new BriveVik.Undo.PropertyChangeUndo(Struktur, "BaseLayer", Struktur.BaseLayer, dlg.CreationInfo.RootStructure);
                Document.UndoManager.AddUndoDirect(pcu);
            }

            try
            {
                // The factory does the actual rebinding; SuspendUndoForNewTables is set on it
                // before use.
                var sf = new EMAggregationStructureFactory(); 
                sf.SuspendUndoForNewTables = true;
                sf.Document = this.Document;

                // Bestehende geometrische Zuordnung merken
                GeometricAssignmentHolder gah = new GeometricAssignmentHolder(this.Struktur);
                // The assignment is saved only when correction was chosen. Any failure while
                // saving drops the holder, so the switch continues without a later restore or
                // ClearReference.
                try
                {
                    if (GeometricAssignmentKorrektur)
                        gah.SaveAssignment();
                    else
                        gah = null;
                }
                catch
                {
                    gah = null;
                }

                // Verknüpfte Sachdaten merken
                BasisdatenViewFactoryProperties formerBasisdatenViewFactoryProperties = (MaintainJoinedSachdaten) ? this.GetCurrentBasisdatenViewProperties() : null; // bestehende Basisdatentabelle(n) merken

                // The old holder name is read now, before DeleteUnused can remove that holder,
                // because PatchBasisdatenViewProperties needs it.
                string oldBaselayerName = GetCurrentBaselayerName(oldBaseLayer);

                // Remove Zuordnungen
                var dynBindFactory = new AggregationStructureFactoryBindingManager();
                // Order matters: bindings are removed against the old base, the base layer and
                // coupling are changed, and then the bindings are inserted again against the new
                // base.
                dynBindFactory.Document = this.Document;
                dynBindFactory.RemoveBindings(this.Struktur);
                // Change BaseLayer of StructureInformation
                sf.BaseLayer = dlg.CreationInfo.RootStructure;
                sf.InitBaseLayer(this.Struktur);
                sf.SetKopplung(this.Struktur);
                dynBindFactory.InsertBindings(this.Struktur);

                // When a saved assignment will be restored, the current reference entries are
                // cleared first, so only the restored entries remain.
                if (gah != null)
                    AssignmentHelper.ClearReference(this.Struktur, Document);

                sf.RunIntegrityChecks(this.Struktur);

                // The delegator forwards restore progress into m_pea under a fixed text for the
                // transfer of the assignment.
                ProgressHelper.ProgressDelegator pr = new ProgressHelper.ProgressDelegator(this, m_pea);
                pr.FixedText = Command_Resources.ProgrMsgUebertragenDerZuordnung;
                if (pr.ProzentIntervall != null)
                    pr.ProzentIntervall = new ProgressHelper.ProzentIntervall(0, 100);

                // The restore runs inside a ComplexActionAutoWrapper on the document.
                using (new ComplexActionAutoWrapper(Document))
                {
                    if (gah != null)
                        gah.RestoreAssignment(pr);
                }

                // Runs after the base change so that empty complete-reference views still bound to
                // the old base can be moved to the new base's holder name.
                this.CheckVollstaendigeZuordnungstabellen(oldBaseLayer, dlg.CreationInfo.RootStructure);

                // The helper is told which holders are about to be removed before DeleteUnused
                // runs. District analyses are detached before the deletion and attached again only
                // after the geometry types are updated.
                var blch = new BaseLayerChangeHelper(this.Document, Struktur);
                blch.SetOldNewBaseLayers(oldBaseLayer, dlg.CreationInfo.RootStructure);
                blch.SoonDeletedBaseLayers = BaseLayerHolderComponent.GetUnused(this.Document);
                blch.DetachDistriktanalysen();
                BaseLayerHolderComponent.DeleteUnused(Document);

                // Saved Sachdaten that referred to the old holder name are renamed first, so the
                // new base-data table binds them to the new holder.
                this.PatchBasisdatenViewProperties(formerBasisdatenViewFactoryProperties, oldBaselayerName, dlg.CreationInfo.RootStructure);
                await InsertNewBasisdaten(formerBasisdatenViewFactoryProperties);            

                // The structure and every structure depending on it, recursively, inherit the
                // geometry type derived from the new root.
                foreach (AggPhys.AggregationStructure asc in BriveVik.Maps.Aggregation.Physical.StructuralTree.GetThisAndDependentLayersRecursive(this.Struktur, AlleStrukturen))
                    asc.GeometryType = BriveVik.Maps.Aggregation.Physical.AggregationStructure.GetInheritedGeometryType(dlg.CreationInfo.RootStructure);

                blch.AttachDistriktanalysen();
                GlobalReplaceLayer(gtOld, gtNew);
            }
            catch(OperationCanceledException)
            {
                // On cancellation, the outer container is ended, rolled back through the last
                // undo, and replaced by a placeholder container. bCancelUndoContainer then makes
                // EndUndoAction in the finally block cancel it.
                m_pea.Text = string.Format(Command_Resources.Fmt_XAbgebrochen, this.SolidCaption);
                m_pea.Percent = null;
                ProgressChanged.Fire(this, m_pea);
                Document.UndoManager.EndContainer();
                this.RollbackByLastUndo();
                Document.UndoManager.BeginContainer("Dummy", null);
                bCancelUndoContainer = true;

            }
            finally
            {
                // Runs on success, cancellation and other exceptions alike, so the undo action is
                // ended and listeners always receive a finished progress event before being
                // disconnected.
                this.EndUndoAction(bCancelUndoContainer);

                m_pea.Finished = true;
                ProgressChanged.Fire(this, m_pea);
                this.DisconnectProgess(this);
            }

            // Reached after success or a caught cancellation. Clearing NewBaseStructure means the
            // next execution asks through the wizard unless a caller presets it again.
            TryRenameReferenceFromColumn();
            NewBaseStructure = null;
            }
            finally
            {
                // The wizard is disposed on every path, including the early returns and exceptions
                // above.
                dlg.Dispose();
            }
        }

        /// <summary>
        /// Lazily yields each geographic layer whose logical layer is an aggregation base layer
        /// pointing to exactly gs, compared by reference.
        /// </summary>
        public static IEnumerable<GeographicLayer> GetLayersForStructure(EMDocument doc, IGeographicStructure gs)
        {
            foreach (GeographicLayer gl in doc.NodeManager.FindByType<GeographicLayer>(false))
            {
                AggLayer.AggregationBaseLayer bs = gl.LogicalLayer as AggLayer.AggregationBaseLayer;
                if (bs != null && bs.Structure == gs)
                    yield return gl;
            }
        }

        private void ReplaceLayerDependencies(GeographicLayer oldLayer, GeographicLayer newLayer)
        {
        }

        /// <summary>
        /// Does nothing when the geometric type is unchanged. Otherwise it handles the structure
        /// and each dependent structure in turn: it collects that structure's map layers, creates a
        /// fresh set of aggregation layers in every geographic area they occupied, and then deletes
        /// all the old layers. All of this runs in a separate undo action.
        /// </summary>
        private void GlobalReplaceLayer(AggPhys.AggregationStructurePhysicalLayer.GeometricType oldGt, AggPhys.AggregationStructurePhysicalLayer.GeometricType newGt)
        {
            if (oldGt == newGt)
                return;
            // Layerersatz:
            // - Wandern die GeometricAreas um, dann sind deren Layer nicht mehr gültig. Diese sollen einen passenden Layer bekommen.

            Type[] oldGtLayers = AggPhys.AggregationStructurePhysicalLayer.GetAllowedLogicalLayers(oldGt).ToArray();
            Type[] newGtLayers = AggPhys.AggregationStructurePhysicalLayer.GetAllowedLogicalLayers(newGt).ToArray();

            IEnumerable<Type> layersNeeded = newGtLayers.Except(oldGtLayers);

            this.BeginUndoAction(Command_Resources.AnpassungBestehenderKartenebenen);

            try
            {
                foreach (var ast in BriveVik.Maps.Aggregation.Physical.StructuralTree.GetThisAndDependentLayersRecursive(this.Struktur, this.Document.AggregationStructureManager.Strukturen))
                {
                    //Find all layers concerning current ast
                    GeographicLayer[] geogLayers = GetLayersForStructure(this.Document, ast).ToArray();

                    //Vorbereitungen:
                    List<ILTComponent> geoLayersToDel = new List<ILTComponent>();
                    // The set makes each area receive exactly one new layer set; for example, two
                    // old layers in the same area lead to a single CreateAndInsert call.
                    HashSet<GeographicArea> geoAreasWithUpdatedLayerSet = new HashSet<GeographicArea>();
                    Dictionary<GeographicArea, GeographicLayer> HasAreaLogicalAreaLayerDict = new Dictionary<GeographicArea, GeographicLayer>();
                    foreach (GeographicLayer geolayer in geogLayers)
                    {
                        // Every found layer is queued for deletion whatever its logical type,
                        // because the factory recreates the full set.
                        geoLayersToDel.Add(geolayer);

                        geoAreasWithUpdatedLayerSet.Add(geolayer.GeographicArea);

                        if (geolayer.LogicalLayer is ILogicalAreaLayer)
                            HasAreaLogicalAreaLayerDict[geolayer.GeographicArea] = geolayer;
                    }

                    foreach (GeographicArea geoarea in geoAreasWithUpdatedLayerSet)
                    {
                        //Create Missing layerTypes
                        AggregationLayerFactory elementFactory = new AggregationLayerFactory(ast);
                        elementFactory.Document = this.Document;
                        elementFactory.CreateAndInsert(geoarea);
                    }

                    foreach (GeographicLayer geolayer in geogLayers)
                    {
                        GeographicLayer bkLayer;
                        if (geolayer.LogicalLayer is ILogicalAreaLayer)
                        {
                            if (HasAreaLogicalAreaLayerDict.TryGetValue(geolayer.GeographicArea, out bkLayer))
                            {
                                HasAreaLogicalAreaLayerDict.Remove(geolayer.GeographicArea);
                            }
                        }
                    }

                    foreach (ILTComponent cmp in geoLayersToDel)
                    {
                        // Old layers are removed through DocumentHelper against this document,
                        // within the undo action opened above.
                        DocumentHelper.DeleteComponent(this.Document, cmp);
                    }
                }
                return;
            }
            finally
            {
                // The undo action is always ended with false, also when an exception leaves the
                // loop early.
                this.EndUndoAction(false);
            }
        }

        /// <summary>
        /// Removes the current structure and all structures depending on it from the offered roots,
        /// so the user cannot pick a new base that lies within this structure's own subtree. A null
        /// list is left as it is.
        /// </summary>
        private void pGrundlagen_AvailableRootsRequested(object sender, AvailableRootsRequestedArgs e)
        {
            if (e.AvailableRoots == null)
                return;

            e.AvailableRoots = e.AvailableRoots.Except(BriveVik.Maps.Aggregation.Physical.StructuralTree.GetThisAndDependentLayersRecursive(this.Struktur, AlleStrukturen).Cast<IGeographicStructure>());
        }

        /// <summary>
        /// Uses only the first base-data view of the current base layer. It returns null when there
        /// is no view or the view has no properties; otherwise it returns the result of
        /// CloneBySerialization.
        /// </summary>
        private BasisdatenViewFactoryProperties GetCurrentBasisdatenViewProperties()
        {
            var bdView = BasisdatenViewBinding.GetViewsForGeographicStructure(Document, Struktur.BaseLayer).FirstOrDefault();

            if (bdView == null)
                return null;

            BasisdatenViewFactoryProperties properties = bdView.Properties;

            properties = (properties != null) ? properties.CloneBySerialization((IServiceProvider)null) : null;

            return properties;
        }

        /// <summary>
        /// Returns the name of the holder component for the old base, or null when it is not an
        /// ILogicalLayer or no holder is found.
        /// </summary>
        private string GetCurrentBaselayerName(IGeographicStructure oldBaseLayer)
        {
            // oldName:
            BaseLayerHolderComponent blh1 = BaseLayerHolderComponent.Find(Document.AggregationStructureManager.Items, oldBaseLayer as ILogicalLayer);
            string oldName = (blh1 != null) ? blh1.Name : null;
            return oldName;
        }


        /// <summary>
        /// Renames matching Sachdaten references only when both holder names are known, they differ
        /// and properties were saved. For example, with old name A and new name B, every item with
        /// SachdatenBezugName A becomes B and the others are unchanged. A null new base throws.
        /// </summary>
        private void PatchBasisdatenViewProperties(BasisdatenViewFactoryProperties formerBasisdatenViewFactoryProperties, string oldBaselayerName, IGeographicStructure newBaseLayer)
        {
            if (newBaseLayer == null)
                throw new ArgumentNullException("newBaseLayer");

            // PATCH: Bezugsname
            BaseLayerHolderComponent blh2 = BaseLayerHolderComponent.Find(Document.AggregationStructureManager.Items, newBaseLayer as ILogicalLayer);
            string newName = (blh2 != null) ? blh2.Name : null;
            if (oldBaselayerName != null && newName != null && oldBaselayerName != newName && formerBasisdatenViewFactoryProperties != null)
            {
                // Patch BasisdatenViewFactoryProperties
                foreach (BasisdatenViewFactoryProperties.SachdatenProperties item in formerBasisdatenViewFactoryProperties.Sachdaten)
                {
                    if (item.SachdatenBezugName == oldBaselayerName)
                        item.SachdatenBezugName = newName;
                }
            }
        }

        /// <summary>
        /// Only logical-layer bases get a base-data table. An existing view is recreated delayed;
        /// otherwise a new table is created that includes only this structure's assignments, no
        /// district extra data, and the saved Sachdaten, computed columns and result columns.
        /// </summary>
        private async Task InsertNewBasisdaten(BasisdatenViewFactoryProperties formerBasisdatenViewFactoryProperties)
        {
            if (!(Struktur.BaseLayer is ILogicalLayer))
                return;
            //Insert new Basisdaten-Table
            var bdView = BasisdatenViewBinding.GetViewsForGeographicStructure(Document, Struktur.BaseLayer).FirstOrDefault();
            if (bdView != null)
            {
                bdView.RecreateDelayed();
            }
            else
            {
                var cmdBD = new CommandCreateBasisdatentabelle(Struktur.BaseLayer, this.Document);
                cmdBD.Properties.InsertZuordnungen = true;
                cmdBD.Properties.DoFilterInsertZuordnungenZuNames = true;
                cmdBD.Properties.InsertZuordnungenZuNames.Add(this.Struktur.Name);
                cmdBD.Properties.InsertDistriktZusatzdaten = false;

                if (formerBasisdatenViewFactoryProperties != null)
                {
                    cmdBD.Properties.Sachdaten.AddRange(formerBasisdatenViewFactoryProperties.Sachdaten);
                    cmdBD.Properties.BerechneteSpalten.AddRange(formerBasisdatenViewFactoryProperties.BerechneteSpalten);
                    cmdBD.Properties.Ergebnisspalten.AddRange(formerBasisdatenViewFactoryProperties.Ergebnisspalten);
                }
                // The creating command runs with a null execution context and is awaited, so the
                // switch completes only after the table exists.
                await cmdBD.ExecuteAsync((BriveVik.Common.CommandSupport.IExecutionContext)null);
            }
        }

        /// <summary>
        /// Der Zuordnungstablle wird automatisch eine Struktur (die alte Baseklasse) zugewiesen.
        /// Wird die alte Baseklasse nicht mehr innerhalb der Strukturtabelle verwendet, dann müssen
        /// die Zuordnungstabellen auf eine noch vorhandene Struktur verweisen.
        /// <para>
        /// Diese Methode überprüft, ob alle Zuordnungstabellen noch zulässig sind.
        /// </para>
        /// </summary>
        /// <param name="gsOldBase"></param>
        /// <param name="gsNewBase"></param>
        private void CheckVollstaendigeZuordnungstabellen(IGeographicStructure gsOldBase, IGeographicStructure gsNewBase)
        {
            // Nothing is rebound when the new base is not an ILogicalLayer, because no holder name
            // could be looked up for it.
            ILogicalLayer newBase = gsNewBase as ILogicalLayer;

            if (newBase == null)
                return;

            foreach (CompleteReferenceView v in Document.ViewManager.FindByType<CompleteReferenceView>(false))
            {
                CompleteReferenceViewProperties p = v.Properties;
                if (p != null)
                {
                    IGeographicStructure vStruct = p.GetStruktur(Document);

                    // Ist die vollständige Zuordnungstabelle an die alte Baseklasse gebunden und
                    // keine Zuordnung vorhanden, dann wird sie auf die neue Baseklasse umgestellt.
                    if (BaseLayerComparer.Instance.Equals(vStruct, gsOldBase) && v.IsEmpty())
                    {
                        // Ersatz der Property
                        BaseLayerHolderComponent blh = BaseLayerHolderComponent.Find(Document.AggregationStructureManager.Items, newBase);
                        if (blh != null && p.StructureName != blh.Name)
                        {
                            // Update property
                            var pNew = p.CloneBySerialization((IServiceProvider)Document);
                            pNew.StructureName = blh.Name;
                            v.Properties = pNew;
                            this.AddPropertyChangeUndo(v, "Properties", p, pNew);
                            v.UpdateEMViewBindings(Document);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Backing store for ProgressChanged, which the constructor initializes and the execution
        /// fires through its progress steps.
        /// </summary>
        private WeakEvent<ProgressEventHandler> m_progressChanged;
        public WeakEvent<ProgressEventHandler> ProgressChanged
        {
            get
            {
                return m_progressChanged;
            }
            set
            {
                m_progressChanged = value;
            }
        }
    }
}
