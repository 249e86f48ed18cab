/*
 * Runs an automatic territory optimisation over the current aggregation structure and every
 * structure built on it, driven by options chosen in a wizard. InternalExecuteAsync checks
 * preconditions, shows the wizard and splits the structures into partial hierarchies, one per
 * topmost structure. For each hierarchy it optionally creates or connects location layers and runs
 * the optimisation. Unless that run is cancelled, it then regenerates keys, resets text
 * placements, optimises colours and names the districts. All steps share one progress object,
 * m_pea, whose Cancel flag is checked between steps. Everything runs inside one undo container, so
 * a failed or cancelled run can be rolled back as a whole.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.EventsHandling;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Logging;
using BriveVik.Easymap.Aggregation.Assignment;
using BriveVik.Easymap.Aggregation.Bindings;
using BriveVik.Easymap.Aggregation.Commands.Internal;
using BriveVik.Easymap.Aggregation.Commands.Optimierung;
using BriveVik.Easymap.Aggregation.Commands.Optimierung.Internal;
using BriveVik.Easymap.Aggregation.Commands.Optimierung.Internal.Metrics;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.Aggregation.Properties;
using BriveVik.Easymap.Aggregation.Sperrung;
using BriveVik.Easymap.Aggregation.UI.HierachicalKeyError;
using BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard;
using BriveVik.Easymap.Aggregation.UI.Optimierungswizard;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Aggregation.Algorithms;
using static BriveVik.Maps.Aggregation.Algorithms.Optimierungsoptionen;
using BriveVik.Maps.Aggregation.Layer;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Undo;
using BriveVik.Maps.Aggregation.Elements;
using ProgressHelper = BriveVik.Common.Interfaces.ProgressHelper;

namespace BriveVik.Easymap.Aggregation.Commands
{
    /// <summary>
    ///   This command allows you to do some -more or less-, automatic distribution of territories. You can set the minimum and maximum
    ///   size and some algorithmic options.
    /// </summary>
    [CommandOrdinal(1)]
    [Category("16_Optimierungen")]
    public class CommandGebietsoptimierung : AggregationStructureCommand, IProgressReporter
    {
        /// <summary>
        /// Single progress object reused for every notification this command sends; listeners set
        /// its Cancel flag, and the command checks that flag between steps.
        /// </summary>
        private ProgressEventArgs m_pea;
        /// <summary>
        /// Starts as true; only the SkipAskStructures property reads or writes it.
        /// </summary>
        private bool m_bSkipAskStructures = true;
        public CommandGebietsoptimierung(EMAggregationStructureComponent astSrc, EMDocument doc)
            : base(astSrc, doc, Command_Resources.CommandGebietsoptimierungDesc)
        {
            // Created before m_pea because the progress helpers and ShProgressChanged fire through
            // this event.
            ProgressChanged = new WeakEvent<ProgressEventHandler>();
            m_pea = new ProgressEventArgs(this, SolidCaption) { CancelSupported = true };
        }

        protected override string GetXamlImageContent()
        {
            return Command_Resources.Gebietsoptimierung;
        }

        /// <summary>
        /// True when the base layer has at least one usable district. For an AggregationStructure
        /// base, that means an element whose key is not DBNull and whose aggregate is not empty.
        /// For any other base, any element at all counts.
        /// </summary>
        bool BasisHatNichtleereGebiete
        {
            get
            {
                AggregationStructure astBase = Struktur.BaseLayer as AggregationStructure;
                if (astBase != null)
                {
                    return Struktur.BaseLayer.Elements.Cast<ILayerElement>().FirstOrDefault(astLel => !astBase.IsAggregateEmpty(astLel.Key) && !(astLel.Key is DBNull)) != null;
                }
                return Struktur.BaseLayer.Elements.Count > 0;
            }
        }

        /// <summary>
        /// The command is offered only when the base class allows it and there is something in the
        /// base to distribute.
        /// </summary>
        protected override bool CalcEnabled => base.CalcEnabled && BasisHatNichtleereGebiete;

        /// <summary>
        ///   Property used for test
        /// </summary>
        bool SkipAskStructures
        {
            get => m_bSkipAskStructures;
            set => m_bSkipAskStructures = value;
        }

        /// <summary>
        /// Used as a creation-info hook while new location structures are created. It adds the name
        /// of every map area that already shows a base layer belonging to the new root structure to
        /// InsertIntoMaps, so the new structure appears in those maps. Names already in the list
        /// are not added twice.
        /// </summary>
        void InitNewStandortstruktur(StructureCommonCreationInfo scci)
        {
            var ast = scci.RootStructure as AggregationStructure;
            if (ast == null)
            {
                return;
            }
            // Scans every geographic layer in the document and keeps only those whose logical
            // layer is an AggregationBaseLayer of this exact structure.
            var standortebenen = LTComponentHelper.FindByType<GeographicLayer>(Document.NodeManager);
            foreach (var standLayer in standortebenen)
            {
                var standBaseLayer = standLayer.LogicalLayer as AggregationBaseLayer;
                if (standBaseLayer == null || standBaseLayer.Structure != ast)
                {
                    continue;
                }
                if (scci.InsertIntoMaps.Contains(standLayer.GeographicArea.Name))
                {
                    continue;
                }
                scci.InsertIntoMaps.Add(standLayer.GeographicArea.Name);
            }
        }

        /// <summary>
        /// Creates a location structure for ast by running the district-locations command and
        /// returns the structure that appeared in the manager. It returns null when no new
        /// structure was added.
        /// </summary>
        async Task<AggregationStructure> CreateStandortstrukturAsync(IWin32Window parentWindow, EMAggregationStructureComponent ast)
        {
            // Snapshot of the existing structures, taken before the command runs; the set
            // difference afterwards is the only way this method finds the new one.
            var vorherigeStrukturen = Document.AggregationStructureManager.Strukturen.ToArray();
            var cmdNeueStandorte = new CommandDistriktstandorteHinzufuegen(ast, Document);
            cmdNeueStandorte.ModifyCreationInfoHandler = InitNewStandortstruktur;
            await cmdNeueStandorte.ExecuteAsync(null);
            // The hook is cleared once the command has run, so the command object keeps no
            // reference to this one.
            cmdNeueStandorte.ModifyCreationInfoHandler = null;
            var neu = Document.AggregationStructureManager.Strukturen.Except(vorherigeStrukturen).FirstOrDefault();
            return neu;
        }

        /// <summary>
        /// Empties a structure by removing every district through its property store.
        /// </summary>
        void RemoveElements(AggregationStructure ast)
        {
            using (new ComplexActionAutoWrapper(Document))
            {
                // Keys are copied to an array first because removing districts changes the
                // Elements collection being enumerated.
                foreach (var dis in ast.Elements.Cast<ILayerElement>().Select(e => e.Key).ToArray())
                {
                    ast.DistrictPropertyStore.RemoveDistrict(dis);
                }
            }
            // The removals are committed only after the complex-action wrapper has been disposed.
            ast.DistrictPropertyStore.CommitRemove();
        }

        /// <summary>
        /// For every non-skipped aggregation structure in the hierarchy, finds or creates its
        /// location layer, records it in sh.LocationLayers and empties it, so the optimisation can
        /// fill it with new locations.
        /// </summary>
        async Task GenerateOrConnectStandorteAsync(IWin32Window parentWindow, MStructureHierarchy sh, EMOptimierungsoptionen oo)
        {
            m_pea.Text = Command_Resources.StatusCreateLocationLayer;
            ProgressChanged.Fire(this, m_pea);
            var relevanteStrukturen = sh.Structures.Where(gs => gs is EMAggregationStructureComponent);
            foreach (var ast in relevanteStrukturen.Cast<EMAggregationStructureComponent>())
            {
                var oe = oo.EbenenOptionen[ast];
                // Structures with no options or marked Skip get no location layer.
                if (oe == null || oe.Skip)
                {
                    continue;
                }
                //
                // search the correct structre layer.
                //
                var standortebenen = ast.GetDirectDependentLayers(Document.AggregationStructureManager.Strukturen).NurStandorte();
                // Only the first directly dependent location structure is used. A new one is
                // created when none exists or when the options ask for new location layers every
                // time.
                var ast2 = standortebenen.FirstOrDefault();
                if (ast2 == null || oo.CreateNewStandortebenen)
                {
                    var ast3 = await CreateStandortstrukturAsync(parentWindow, ast);
                    ast2 = ast3;
                }
                if (ast2 != null)
                {
                    sh.LocationLayers[ast] = ast2;
                    // The location layer is cleared even if it already existed, because the
                    // optimisation fills it again.
                    RemoveElements(ast2);
                }
            }
            // Cancellation is checked only after all structures have been handled, not inside the
            // loop.
            if (m_pea.Cancel)
            {
                throw new OperationCanceledException();
            }
        }

        /// <summary>
        /// Names the districts of the selected structures with an automatically chosen naming
        /// algorithm, when autonaming is switched on.
        /// </summary>
        async Task DoAutonamingAsync(IWin32Window parentWindow, IEnumerable<AggregationStructure> strukturen, EMOptimierungsoptionen oo)
        {
            if (!oo.DoAutonaming)
            {
                return;
            }
            foreach (var ast in strukturen.Cast<EMAggregationStructureComponent>())
            {
                var oe = oo.EbenenOptionen[ast];
                // The loop stops completely at the first structure with fixed boundaries or marked
                // Skip, so structures after it in the sequence are not named either.
                if (oe != null && (oe.FixierterZuschnitt || oe.Skip))
                {
                    break;
                }
                m_pea.Text = string.Format(Command_Resources.PrgrGebOptBennenenDerGebieteInEbene0, ast.Caption);
                ProgressChanged.Fire(this, m_pea);
                if (m_pea.Cancel)
                {
                    throw new OperationCanceledException();
                }
                var cmdBenennen = new CommandDistrikteBenennen(ast, Document);
                cmdBenennen.AutoSetNamingAlgorithm();
                // A structure for which no naming algorithm could be chosen is left unnamed rather
                // than failing.
                if (cmdBenennen.NamingAlgorithm != null)
                {
                    await cmdBenennen.ExecuteAsync(null);
                }
            }
        }

        /// <summary>
        /// Runs colour optimisation for each selected structure, in reverse of the given order,
        /// skipping fixed-boundary and skipped structures.
        /// </summary>
        async Task DoFarboptimierungAsync(IWin32Window parentWindow, EMOptimierungsoptionen ops, IEnumerable<AggregationStructure> strukturen)
        {
            foreach (var ast in strukturen.Cast<EMAggregationStructureComponent>().Reverse())
            {
                m_pea.Text = string.Format(Command_Resources.PrgrGebOptFarboptimierungFuerEbene0, ast.Caption);
                ProgressChanged.Fire(this, m_pea);
                if (m_pea.Cancel)
                {
                    throw new OperationCanceledException();
                }
                // An error on one structure is displayed, and the loop then continues with the
                // next one; cancellation is thrown before this try and ends the whole loop.
                try
                {
                    var oe = ops.EbenenOptionen[ast];
                    if (oe != null)
                    {
                        if (oe.FixierterZuschnitt || oe.Skip)
                        {
                            continue;
                        }
                    }
                    var cmd = new CommandFarboptimierung(ast, Document);
                    await cmd.ExecuteAsync(null);
                }
                catch (Exception ex)
                {
                    TraceHelper.DisplayError(parentWindow.ToIWindow(), ex, true);
                }
            }
        }

        /// <summary>
        /// Lazily yields every text layer that is bound to ast in any map of the document; yields
        /// nothing for null.
        /// </summary>
        IEnumerable<AggregationTextLayer> GetTextLayersFor(AggregationStructure ast)
        {
            if (ast == null)
            {
                yield break;
            }
            foreach (var standLayer in LTComponentHelper.FindByType<GeographicLayer>(Document.NodeManager))
            {
                var standTextLayer = standLayer.LogicalLayer as AggregationTextLayer;
                if (standTextLayer == null || standTextLayer.Structure != ast)
                {
                    continue;
                }
                yield return standTextLayer;
            }
        }

        /// <summary>
        /// Resets moved text positions for every structure in the hierarchy except index 0, the
        /// base, from the top down. Percent is cSt/cStt×100. With 4 structures cStt is 3 and the
        /// steps report 0, 33.3 and 66.7 before Finished is sent.
        /// </summary>
        void ResetTextPlacements(MStructureHierarchy sh)
        {
            int cSt = 0;
            int cStt = sh.Structures.Length - 1;
            for (int i = sh.Structures.Length - 1; i > 0; i--)
            {
                m_pea.Text = string.Format(Command_Resources.PrgrGebOptZuruecksetzenDerTextverschiebungenFuerEbene0, sh.Structures[i].GetDisplayCaption());
                // The divisor is a nullable float, so the result is a fractional percentage rather
                // than an integer-truncated one.
                m_pea.Percent = (cSt++ * 100) / (float?)cStt;
                ProgressChanged.Fire(this, m_pea);
                if (m_pea.Cancel)
                {
                    throw new OperationCanceledException();
                }
                var textebenenFuerStruktur = GetTextLayersFor(sh.Structures[i] as EMAggregationStructureComponent);
                foreach (AggregationTextLayer atl in textebenenFuerStruktur)
                {
                    atl.ResetLocations(true);
                }
            }
            // Marks progress as finished once the last structure is done.
            m_pea.Finished = true;
            ProgressChanged.Fire(this, m_pea);
        }

        /// <summary>
        /// Renumbers the districts that are fully unlocked and have no border protection, in two
        /// passes, with each pass reporting half of the progress. Locked, protected and
        /// DBNull-keyed elements keep their keys.
        /// </summary>
        void AssignNewFreeKeys(AggregationStructure ast)
        {
            // For an empty structure neither loop body runs, so this count is never used as a zero
            // divisor.
            int cElements = (int)ast.Elements.Count;
            int ck = 1;
            // First assign temp schluessel. This prevents possible duplicate keys when we don't have free keys.
            foreach (AggregationStructureElement astEl in ast.Elements)
            {
                // ck only advances when a key is replaced, so percentages repeat over locked
                // elements. With 4 elements all replaced, this pass reports 0, 12, 25 and 37 by
                // integer division.
                m_pea.Percent = (ck - 1) * 50 / cElements;
                ProgressChanged.Fire(this, m_pea);
                var lockStates = astEl.PropSperrung.ToEMLockStates();
                if (lockStates.AllAllowed && !lockStates.EMPreventBorderChange)
                {
                    if (!(astEl.Key is DBNull))
                    {
                        // Temporary keys TEMPKEY_1, TEMPKEY_2, … free up every old key first, so
                        // NextFreeKey in the second pass cannot collide with a key an element
                        // still holds.
                        astEl.Key = "TEMPKEY_" + ck;
                        ck++;
                    }
                }
            }

            ck = 0;
            // assign new, free, continuing keys ordered top to bottom
            foreach (var astEl in ast.Elements.Cast<AggregationStructureElement>().OrderByDescending(lel => lel.RepresentativePoint.Y))
            {
                // ck advances for every element here, so with 4 elements this pass reports 50, 62,
                // 75 and 87.
                m_pea.Percent = 50 + (ck++) * 50 / cElements;
                ProgressChanged.Fire(this, m_pea);
                EMDistrictLockStates lockStates = astEl.PropSperrung.ToEMLockStates();
                if (lockStates.AllAllowed && !lockStates.EMPreventBorderChange)
                {
                    if (!(astEl.Key is DBNull))
                    {
                        astEl.Key = ast.NextFreeKey;
                    }
                }
            }
        }

        /// <summary>
        /// Regenerates keys for every structure above the base, from the top down. Hierarchical
        /// keys are defragmented; other keys are reassigned only where doRegenerationFor allows it,
        /// and a null predicate allows all.
        /// </summary>
        void RegenerateKeys(MStructureHierarchy sh, Predicate<IGeographicStructure> doRegenerationFor)
        {
            // Structures starting with [0] == Base
            try
            {
                for (int i = sh.Structures.Length - 1; i > 0; i--)
                {
                    m_pea.Text = string.Format(Command_Resources.PrgrGebOptErzeugenNeuerNummernFuerEbene0, sh.Structures[i].GetDisplayCaption());
                    ProgressChanged.Fire(this, m_pea);
                    if (m_pea.Cancel)
                    {
                        throw new OperationCanceledException();
                    }
                    var ast = sh.Structures[i] as EMAggregationStructureComponent;
                    if (ast != null)
                    {
                        if (ast.IsKeyHierarchisch)
                        {
                            HierarchicalKeyBinding.DefragmentKeys(ast);
                        }
                        else
                        {
                            bool bSkip = doRegenerationFor != null && !doRegenerationFor(ast);
                            if (!bSkip)
                            {
                                AssignNewFreeKeys(ast);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                TraceHelper.TraceError(ex, true);
            }
        }

        /// <summary>
        /// Returns the topmost structures: non-location structures that are not the base layer of
        /// another structure in the set. For C built on B built on A, only C is returned.
        /// </summary>
        IEnumerable<AggregationStructure> GetTopStructures(IEnumerable<AggregationStructure> aggregationStructures)
        {
            IEnumerable<AggregationStructure> strukturen = aggregationStructures.KeineStandorte();
            IEnumerable<AggregationStructure> baseLayersThatAreStructures = strukturen.Select(ast => ast.BaseLayer).Where(bl => bl is AggregationStructure).Cast<AggregationStructure>();
            return strukturen.Except(baseLayersThatAreStructures);
        }

        /// <summary>
        ///   Get all Teilhierarchien, each one starting from one leafe-structure
        /// </summary>
        IEnumerable<MStructureHierarchy> GetTeilhierarchien()
        {
            // Covers this structure and everything built on it recursively. Each top structure
            // then yields one hierarchy made of itself and all base layers below it.
            var relevanteStrukturen = Struktur.GetThisAndDependentLayersRecursive(AlleStrukturen);
            var topStructures = GetTopStructures(relevanteStrukturen);
            foreach (var ast in topStructures)
            {
                var mshStent = new MStructureHierarchy();
                // The hierarchy is connected to the UI before its Structures array is set.
                mshStent.ConnectUI();

                var alleRelevantenStrukturenIncludingBaseLayerStructures = ast.GetThisAndBaseLayersRecursive();
                mshStent.Structures = alleRelevantenStrukturenIncludingBaseLayerStructures.ToArray();
                yield return mshStent;
            }
        }

        /// <summary>
        ///   True if there is a structure with 2 or more direct dependent layers and there is a district with flaechenschutz in one of
        ///   the dependant dependant branches
        /// </summary>
        /// <param name="lelOut">returns the first found </param>
        bool HasFlaechenschutzInVerzweigterStruktur(out ILayerElement lelOut)
        {
            lelOut = null;
            // Only structures that branch into two or more non-location dependents are examined,
            // including Struktur itself. All of their recursive dependents are then scanned for
            // the first district with border protection.
            foreach (var ast in Struktur.GetDependentLayersRecursive(AlleStrukturen).KeineStandorte().Union(new[] { Struktur }))
            {
                var strukturenUnterAst = ast.GetDirectDependentLayers(AlleStrukturen).KeineStandorte();
                if (strukturenUnterAst.Count() < 2)
                {
                    continue;
                }
                foreach (var ast2 in ast.GetDependentLayersRecursive(AlleStrukturen).KeineStandorte())
                {
                    foreach (ILayerElement astLel in ast2.Elements)
                    {
                        var astElement = astLel as AggregationStructureElement;
                        if (astElement != null)
                        {
                            var flaechenschutz = astElement.PropSperrung.ToEMLockStates();
                            if (flaechenschutz.EMPreventBorderChange)
                            {
                                lelOut = astLel;
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true when no protected district lies in a branched structure. Otherwise it
        /// returns false, and shows an error naming that district only when a parent window is
        /// available.
        /// </summary>
        bool CheckFlaechenschutzInVerzweigterStruktur(IWin32Window parentWindow)
        {
            ILayerElement lel;
            if (!HasFlaechenschutzInVerzweigterStruktur(out lel))
            {
                return true;
            }
            if (parentWindow == null)
            {
                return false;
            }
            var strError = string.Format(Command_Resources.OptErrVerzweigteStrukturMitFlaechenschutz, lel);
            MessageBox.Show(parentWindow, strError, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            return false;
        }

        /// <summary>
        /// Yields every non-deleted hierarchical-key binding that points to or from a structure in
        /// the hierarchy. A binding between two structures of the same hierarchy can be yielded
        /// twice, which does not affect the check below.
        /// </summary>
        IEnumerable<HierarchicalKeyBinding> GetHierarchicalKeyBinding(MStructureHierarchy sh)
        {
            // Structures starting with [0] == Base
            foreach (var ast in sh.Structures.Where(gs => gs is EMAggregationStructureComponent).Cast<EMAggregationStructureComponent>())
            {
                foreach (HierarchicalKeyBinding hkb in Document.DataBindingManager.FindTo(ast.Name, typeof(HierarchicalKeyBinding)))
                {
                    if (hkb.Deleted)
                    {
                        continue;
                    }
                    yield return hkb;
                }
                foreach (HierarchicalKeyBinding hkb in Document.DataBindingManager.FindFrom(ast.Name, typeof(HierarchicalKeyBinding)))
                {
                    if (hkb.Deleted)
                    {
                        continue;
                    }
                    yield return hkb;
                }
            }
        }

        /// <summary>
        /// The hierarchy is in order when every binding found is synchronous; with no bindings it
        /// is in order too.
        /// </summary>
        bool CheckHierarchieOk(MStructureHierarchy sh)
        {
            var hierarchicalKeyBinding = GetHierarchicalKeyBinding(sh);
            var notSync = hierarchicalKeyBinding.Where(hkb => !hkb.IsSynchron);
            var firstNotSync = notSync.FirstOrDefault();
            return firstNotSync == null;
        }

        /// <summary>
        /// True only when every element of every structure of the Aggregation type has the default
        /// aggregate weight. Map-area structures are ignored. In that case the caller turns off
        /// location weighting, since it could not change the result.
        /// </summary>
        bool StandorteHabenEinheitsgewicht()
        {
            float defaultAggregateWeight = AggregationStructure.GetDefaultAggregateWeight();
            foreach (var astTmp in AlleStrukturen)
            {
                var astLoop = astTmp as AggregationStructure;
                // Don't take MapAreas into account
                if (astLoop == null || astLoop.StructureType != AggregationStructure.AggregationStructureTypes.Aggregation)
                {
                    continue;
                }
                foreach (var elementTmp in astLoop.Elements)
                {
                    var seEl = elementTmp as AggregationStructureElement;
                    if (seEl.PropWeight != defaultAggregateWeight)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Delegates straight to InternalExecuteAsync, which holds the whole workflow.
        /// </summary>
        protected override async Task OnExecuteAsync(CommandExecuteArgs commandExecuteArgs)
        {
            await InternalExecuteAsync(commandExecuteArgs);
        }

        protected async Task InternalExecuteAsync(CommandExecuteArgs commandExecuteArgs)
        {
            if (CancelExecution(commandExecuteArgs))
            {
                return;
            }
            var parentWindow = commandExecuteArgs.GetParentWindow();
            // The wizard and message boxes need an owner window, so running without one is
            // rejected.
            if (parentWindow == null)
            {
                throw new InvalidOperationException();
            }

            if (!CheckFlaechenschutzInVerzweigterStruktur(commandExecuteArgs.GetParentWindow()))
            {
                return;
            }

            // Options start from the values last saved in the document; the wizard edits this same
            // object.
            EMOptimierungsoptionen oo = new EMOptimierungsoptionen();
            oo.RestoreSettings(Document);
            Optimierungswizard wiz = new Optimierungswizard { Document = Document };
            InitWizardDialog(wiz, GetXamlImageContent(), false);
            // The wizard offers Struktur plus every non-location structure built on it, and
            // Struktur plus its aggregation base layers.
            wiz.WiderStructures = Struktur.GetThisAndDependentLayersRecursive(Document.AggregationStructureManager.Strukturen).KeineStandorte();
            wiz.FinerStructures = Struktur.GetThisAndBaseLayersRecursive().NurAggregatstrukturen().Cast<AggregationStructure>();
            wiz.Optionen = oo;
            // Cancelling the wizard, selecting no structures or leaving the options without data
            // all end here, and each path disposes both the wizard and the options.
            if (wiz.ShowDialog(parentWindow) != DialogResult.OK)
            {
                wiz.Dispose();
                oo.Dispose();
                return;
            }
            if (wiz.SelectedStructures.Count() == 0)
            {
                wiz.Dispose();
                oo.Dispose();
                return;
            }
            if (wiz.Optionen.Data == null)
            {
                wiz.Dispose();
                oo.Dispose();
                return;
            }

            // Optimising by locations needs a non-empty location structure for every selected
            // structure; otherwise the command quietly stops.
            if (oo.Method == Optimierungsoptionen.Optimierungstyp.NachStandorten)
            {
                foreach (AggregationStructure ast in wiz.SelectedStructures)
                {
                    if (wiz.LocationStructures[ast] == null || wiz.LocationStructures[ast].Elements.Count == 0)
                    {
                        wiz.Dispose();
                        oo.Dispose();
                        return;
                    }
                }
            }

            // If the chosen distance provider is not licensed, it is replaced by whatever
            // CheckReplaceProvider returns for this command call.
            var isLicensed = await EMMetricsRegistry.IsLicensedAsync(wiz.Optionen.DistanceCalculationProvider);
            if (!isLicensed)
            {
                wiz.Optionen.DistanceCalculationProvider = EMMetricsRegistry.CheckReplaceProvider(commandExecuteArgs, wiz.Optionen.DistanceCalculationProvider, isLicensed);
            }

            // Settings are saved before ClearNonrelevantSettings, so the stored values keep the
            // options that are irrelevant to the current mode.
            oo.SaveSettings(Document);
            oo.StoreLastModeDependentSettings();
            oo.ClearNonrelevantSettings();

            if (StandorteHabenEinheitsgewicht())
            {
                oo.StandortGewichtungBeachten = false;
            }

            // Materialised before any change, so later steps do not alter which hierarchies are
            // processed.
            var teilhierarchien = GetTeilhierarchien().ToArray();
            bool abortByErrorOccured = false;
            m_pea.Cancel = false;

            // Everything up to EndContainer becomes a single undo step; RollbackByLastUndo after
            // the finally block undoes this whole run.
            Document.UndoManager.BeginContainer(Command_Resources.UndoGebietsoptimierung);
            HierarchicalKeyErrorChecker.SuspendChecks();
            ConnectProgess(this);
            try // ConnectProgress
            {
                // A predefined hierarchy is created first. District removals go through ximm,
                // which then adjusts the options to match.
                if (oo.PredefinedStructureHierarchy != null)
                {
                    m_pea.Text = Command_Resources.StatusPredefinedStructureHierarchy;
                    ProgressChanged.Fire(this, m_pea);
                    var ximm = new DeleteOnlyInDistriktoptionen();
                    PredefinedStructureHierarchyHelper.Realize(oo.PredefinedStructureHierarchy, Document, ximm.RemoveDistrict);
                    ximm.PatchOptimierungsoptionen(oo);
                }
                LogTelemetry(oo);
                foreach (var sh in teilhierarchien)
                {
                    foreach (var gs in sh.Structures)
                    {
                        // Structures without their own options get Skip entries, so later lookups
                        // in EbenenOptionen find an entry for every structure of the hierarchy.
                        if (gs is AggregationStructure && !oo.EbenenOptionen.ContainsKey(gs))
                        {
                            oo.EbenenOptionen[gs] = new Optimierungsoptionen.EbenenOptimierungsoptionen { Skip = true };
                        }
                    }
                    if (oo.DoStandortgenerierung)
                    {
                        await GenerateOrConnectStandorteAsync(commandExecuteArgs.GetParentWindow(), sh, oo);
                    }

                    // Location structures chosen in the wizard override those found or created
                    // just above.
                    foreach (var ast in wiz.LocationStructures.Keys)
                    {
                        if (wiz.LocationStructures[ast] != null)
                        {
                            sh.LocationLayers[ast] = wiz.LocationStructures[ast];
                        }
                    }
                    OptimierungAssignmentAdapter oaa = new OptimierungAssignmentAdapter(Document);
                    oaa.ProgressCallback = new ProgressHelper.ProgressDelegator(this);
                    // Multi-assignment is enabled only for the first aggregation structure of the
                    // hierarchy, and only when its reference allows it.
                    if (oo.UseMehrfachzuordnung)
                    {
                        var destination = sh.Structures.Where(s => s is AggregationStructure).Cast<AggregationStructure>().FirstOrDefault();
                        if (destination != null && destination.Reference.UseMultiAssignment)
                        {
                            oaa.SetUseMultiAssignForDestination(destination, true);
                        }
                    }
                    sh.Assignment = oaa;
                    // Progress from the optimisation is relayed through ShProgressChanged; the
                    // handler is removed in the finally block below.
                    sh.ProgressChanged += ShProgressChanged;
                    Deferrer.BeginSuspendActions();
                    try // SuspendActions
                    {
                        // Hierarchical key synchronisation is switched off during the
                        // optimisation. BeforeMultiAssign and AfterMultiAssign bracket it, the
                        // latter even when it throws.
                        ComplexActionWrapper cawOpt = new ComplexActionWrapper(Document);
                        cawOpt.DisableHierarchicalKeySynchronization = true;
                        cawOpt.BeforeMultiAssign();
                        try // ComplexActionWrapper
                        {
                            sh.DoOptimierung(oo);
                            // Distance-provider credits are consumed only after DoOptimierung
                            // returns without an exception.
                            await EMMetricsRegistry.ConsumeCredits(wiz.Optionen.DistanceCalculationProvider, "Gebietsoptimierung");
                        }
                        finally // ComplexActionWrapper
                        {
                            cawOpt.AfterMultiAssign();
                        }

                        // Key regeneration, text resets, colour optimisation and naming run only
                        // for a run that was not cancelled, inside one complex action.
                        if (!oo.Cancelled)
                        {
                            using (new ComplexActionAutoWrapper(Document))
                            {
                                if (oo.Method == Optimierungsoptionen.Optimierungstyp.AllesNeu)
                                {
                                    // Only structures with non-skipped options get new keys when
                                    // everything is recomputed.
                                    Predicate<IGeographicStructure> canRegenerateFor = _ast => oo.EbenenOptionen.ContainsKey(_ast) && !(oo.EbenenOptionen[_ast].Skip);
                                    RegenerateKeys(sh, canRegenerateFor);
                                }
                                ResetTextPlacements(sh);

                                // farboptimierung
                                if (oo.DoFarboptimierung)
                                {
                                    await DoFarboptimierungAsync(null, oo, wiz.SelectedStructures);
                                }
                                await DoAutonamingAsync(commandExecuteArgs.GetParentWindow(), wiz.SelectedStructures, oo);
                            }
                        }
                        // A cancelled optimisation is treated like an error, so the whole run is
                        // rolled back at the end.
                        abortByErrorOccured = abortByErrorOccured || oo.Cancelled;
                        // Unsynchronised hierarchical keys after the run are reported as missing
                        // free keys and cause a rollback.
                        if (!CheckHierarchieOk(sh))
                        {
                            RaiseSlightError(commandExecuteArgs.GetParentWindow(), null, Command_Resources.Optimierung_Err_KeineFreienSchluessel);
                            abortByErrorOccured = true;
                        }
                    }
                    catch (OptimizationException ex)
                    {
                        this.RaiseSlightError(commandExecuteArgs.GetParentWindow(), ex, ex.Message);
                        abortByErrorOccured = true;
                    }
                    catch (HierarchicalKeyException ex)
                    {
                        this.RaiseSlightError(commandExecuteArgs.GetParentWindow(), ex, Command_Resources.Optimierung_Err_KeineFreienSchluessel);
                        abortByErrorOccured = true;
                    }
                    finally // SuspendActions
                    {
                        Deferrer.EndSuspendActions();
                        sh.ProgressChanged -= ShProgressChanged;
                    }
                    // Structures done here are marked Skip, so a later partial hierarchy sharing
                    // the same base layers does not optimise them again.
                    foreach (var gs in sh.Structures)
                    {
                        if (gs is AggregationStructure)
                        {
                            if (oo.EbenenOptionen.ContainsKey(gs))
                            {
                                oo.EbenenOptionen[gs].Skip = true;
                            }
                        }
                    }
                }
            }
            finally // ConnectProgress
            {
                // Always undoes the setup, even on failure: progress is disconnected, the undo
                // container closed, key checks resumed and the wizard and options disposed.
                DisconnectProgess(this);
                Document.UndoManager.EndContainer();
                wiz.Dispose();
                HierarchicalKeyErrorChecker.ResumeChecks();
                oo.Dispose();
            }
            // The undo container is closed by now, so the rollback removes every change this run
            // made.
            if (abortByErrorOccured)
            {
                RollbackByLastUndo();
            }
        }

        private void LogTelemetry(EMOptimierungsoptionen oo)
        {
            // Records the extended optimisation method as a property of this command's telemetry.
            SetOperationProperty("Method", oo.ExtendedMethod.ToString());
        }

        public WeakEvent<ProgressEventHandler> ProgressChanged { get; set; }

        /// <summary>
        /// Copies each progress report from the hierarchy into m_pea and forwards it. A cancel
        /// request from this command's listeners is passed back to the optimisation through
        /// e.Cancel.
        /// </summary>
        void ShProgressChanged(object sender, ProgressEventArgs e)
        {
            m_pea.CancelSupported = e.CancelSupported;
            m_pea.Text = e.Text;
            m_pea.Percent = e.Percent;
            m_pea.OriginalSender = sender;
            m_pea.Finished = e.Finished;
            ProgressChanged.Fire(this, m_pea);
            e.Cancel = m_pea.Cancel;
        }
    }
}
