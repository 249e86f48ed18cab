/*
 * Removes one intermediate level from an aggregation hierarchy and keeps the levels above it by
 * attaching them to the removed level's base layer. If no non-Standorte layer depends on the
 * level, the whole job goes to CommandStrukturLoeschen. Otherwise, after a lock check and a delete
 * prompt, one undo action does the work: it deletes dependent Standorte layers and composes each
 * dependent level's assignments through the removed level. It then rebases and rebuilds each
 * dependent level's reference and finally deletes the level. Progress is reported through
 * ProgressChanged, and any exception triggers a rollback of the last undo action.
 */
using System;
using BriveVik.Easymap.Aggregation.Assignment;
using BriveVik.Easymap.Aggregation.Factories;
using BriveVik.Easymap.Aggregation.Factories.Bindings;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using System.Windows.Forms;
using BriveVik.Common.Collections;
using BriveVik.Common.Interfaces;
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.Aggregation.References;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Aggregation.References;
using BriveVik.Data.Common.Exceptions;
using Command_Resources = BriveVik.Easymap.Aggregation.Commands.Command_Resources;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Easymap.Aggregation.Bindings;
using BriveVik.Easymap.App.Document;
using System.Threading.Tasks;
using BriveVik.Common.Comparison;
using BriveVik.Common.Logging;
using BriveVik.Common.Interfaces.ProgressHelper;

namespace BriveVik.Easymap.Aggregation.Commands
{
 
    [CommandOrdinal(20)]
    [Category("08b_Strukturverändernd")]
    public class CommandEinzelneStrukturEntfernen : AggregationStructureCommand, IProgressReporter
    {
        public CommandEinzelneStrukturEntfernen(Aggregation.Components.EMAggregationStructureComponent astSrc, Easymap.App.Doc.EMDocument doc)
            : base(astSrc, doc, ToCmdName(Command_Resources.Kat_Struktur, Command_Resources.CommandEinzelneStrukturEntfernenDesc))
        {
            this.ProgressChanged = new Common.EventsHandling.WeakEvent<ProgressEventHandler>();
        }
          protected override string GetXamlImageContent()
        {
            return Command_Resources.EinzelneDistriktebeneLoeschen;
        }

        /// <summary>
        /// True for a level with a hierarchical key whose base layer is not itself an aggregation
        /// structure; CalcVisible hides the command for such levels.
        /// </summary>
        bool IsFeinsteHierarchieEbene => Struktur != null && Struktur.InformationalHierarchicalKeyLen > 0 && !(((AggregationStructure)this.Struktur).BaseLayer is AggregationStructure);
        /// <summary>
        /// Counts dependent layers other than Standorte; zero means no level sits above this one,
        /// so removal is the same as an ordinary deletion.
        /// </summary>
        bool IsGroebsteEbene => this.Struktur.GetDirectDependentLayers(AlleStrukturen).KeineStandorte().Count() == 0;
        protected override bool CalcEnabled
        {
            get
            {
                // The main menu's wrapper updates the command without a level.
                if (Struktur == null)
                    return false;
                if (IsGroebsteEbene)
                {
                    // Enablement is taken from a temporary delete command, which is updated,
                    // queried and disposed here.
                    using (CommandStrukturLoeschen cmdDelete = new CommandStrukturLoeschen(this.Struktur, Document))
                    {
                        cmdDelete.Update(null);
                        return cmdDelete.Enabled;
                    }
                }
                else
                {
                    if (SomeUpperFreeZuordnungLocked) return false;
                    return base.CalcEnabled;
                }
            }
        }
        protected override bool CalcVisible
        {
            get
            {
                return base.CalcVisible && !IsFeinsteHierarchieEbene;
            }
        }
        bool SomeUpperFreeZuordnungLocked
        {
            get
            {
                foreach (AggregationStructure ast in this.Struktur.GetDirectDependentLayers(AlleStrukturen).KeineStandorte())
                {
                    Easymap.Aggregation.Components.EMAggregationStructureComponent hrcAst = ast as Easymap.Aggregation.Components.EMAggregationStructureComponent;
                    bool assEntryBasedOnHierarchisch = hrcAst != null && hrcAst.IsKeyHierarchisch && ((AggregationStructure)this.Struktur)?.BaseLayer is AggregationStructure;
                    if (!assEntryBasedOnHierarchisch)
                    {
                        IWritableReference wtableRef = ast.Reference as IWritableReference;
                        if (wtableRef == null || !wtableRef.CanModifyReference)
                            return true;
                    }
                }
                return false;
            }
        }
        bool AskDelete()
        {
            // The dependency walk follows non-structure components, the level itself and Standorte
            // layers, but stops at other aggregation structures. Dependent district levels are
            // rebased rather than deleted, so they are not listed in the prompt.
            var dta = new RunningObjectTable.DependencyTreeArgs(Document.RunningObjectTable);
            var boundVR = new BoundPropertyReferences(Document.RunningObjectTable);
            dta.FollowCmp = (c) =>
            {
                if (!(c is AggregationStructure)) return true;
                if (c == Struktur) return true;
                return ((AggregationStructure)c).StructureType==AggregationStructure.AggregationStructureTypes.Standorte;
            };
            var de = Document.RunningObjectTable.GetDependencyTree(Struktur, dta);
            return DocumentHelper.AskDeleteComponents(Document.Form, de, Struktur.Caption);
        } 
     
        protected override async Task OnExecuteAsync(CommandExecuteArgs commandExecuteArgs)
        {
            if (CancelExecution(commandExecuteArgs)) return;
            IWin32Window parentWin = commandExecuteArgs.GetParentWindow();
            
            if (IsGroebsteEbene)
            {
                using (CommandStrukturLoeschen serieInner = new CommandStrukturLoeschen(this.Struktur, Document))
                {
                    await serieInner.ExecuteAsync(commandExecuteArgs.ExecutionContext);
                }
                return;
            }

            // Checked before any change is made, so refusing here leaves the document untouched.
            if (SomeUpperFreeZuordnungLocked)
            {
                RaiseSlightError(parentWin, null, Command_Resources.EinzelneStrukturEntf_Err1);
                return;
            }
            DataSourceReference thisDsbr = ((AggregationStructure)this.Struktur).Reference as DataSourceReference;

            if (!AskDelete()) return;


            ConnectProgess(this);
            ProgressEventArgs pea = new ProgressEventArgs(this, SolidCaption);
            ProgressChanged.Fire(this, pea);

            string text = this.SolidCaption;
            ComplexActionWrapper caw = new ComplexActionWrapper(this.Document);
            caw.GenerateUndoWrapper = false;
            caw.UseBeginEndInit = false;
            // Set in the catch block; the rollback runs only after EndUndoAction has closed the
            // action, so the whole partial change is undone as a unit.
            bool undoAction = false;
            try
            {
                BeginUndoAction(text);

                caw.BeforeMultiAssign();
                AggregationStructureFactoryBindingManager thisBindingMgr = new AggregationStructureFactoryBindingManager();
                thisBindingMgr.Document = this.Document;
                thisBindingMgr.RemoveBindings(this.Struktur);
                await this.Struktur.AlleSperrungenAufhebenAsync(Document);


                //alle Standorte, die auf diese Ebene zeigen löschen
                foreach (AggregationStructure ast4 in this.Struktur.GetDirectDependentLayers(AlleStrukturen).NurStandorte().KeineGeloeschten())
                {
                    // Each dependent Standorte layer is deleted through the nested command inside
                    // the same undo action.
                    using (CommandStrukturLoeschen deleteStand = new CommandStrukturLoeschen(ast4 as Easymap.Aggregation.Components.EMAggregationStructureComponent, this.Document))
                    {
                        await deleteStand.ExecuteAsync(commandExecuteArgs.ExecutionContext);
                    }
                }

                //alle folgenden Distriktebenen in der Hierarchie hochziehen
                foreach (AggregationStructure ast2 in this.Struktur.GetDirectDependentLayers(AlleStrukturen).KeineStandorte().KeineGeloeschten())
                {
                    AggregationStructureFactoryBindingManager bindingMgr = new AggregationStructureFactoryBindingManager();
                    bindingMgr.Document = this.Document;

                    Easymap.Aggregation.Components.EMAggregationStructureComponent hrcAst = ast2 as Easymap.Aggregation.Components.EMAggregationStructureComponent;
                    bool assEntryBasedOnHierarchisch = hrcAst != null && hrcAst.IsKeyHierarchisch && ((AggregationStructure)this.Struktur).BaseLayer is AggregationStructure;
                    DataSourceReference dsBR = ast2.Reference as DataSourceReference;

                    //die Auswahlmappings holen
                    Dictionary<object, IEnumerable<object>> neueZuordnungen = new Dictionary<object, IEnumerable<object>>(LTGeneralKeyComparer.Instance);
                    int count = thisDsbr.SourceKeys.Cast<object>().Count();
                    int cIdx = 0;

                    pea.Text = string.Format(Command_Resources.ErmittelnDerNeuenZuordnungen01, ((AggregationStructure)this.Struktur).BaseLayer.GetDisplayCaption(), hrcAst.GetDisplayCaption());

                    // Composes two mappings. Example: base key A belongs to X and Y in this level;
                    // if X belongs to P and Y belongs to P and Q in ast2, then A maps to {P, Q}.
                    foreach (object keyRest in thisDsbr.SourceKeys)
                    {
                        IEnumerable<object> fehlendeZuordnungStarke = Enumerable.Empty<object>();
                        System.Collections.IEnumerable nachbarn = thisDsbr.BelongsTo(keyRest);
                        foreach (object keyRest2 in nachbarn)
                        {
                            fehlendeZuordnungStarke = fehlendeZuordnungStarke.Union(ast2.Reference.BelongsTo(keyRest2).Cast<object>());
                        }
                        // ToArray evaluates the lazy Union chain now, before ast2's reference is
                        // cleared or replaced further down.
                        neueZuordnungen[keyRest] = fehlendeZuordnungStarke.Distinct().ToArray();
                        cIdx++;
                        // The integer division happens before the cast: with 3 keys, the first
                        // step gives 100/3 = 33, so the percentage moves in whole numbers. With no
                        // keys the loop body never runs, so there is no division by zero.
                        pea.Percent = (float)(cIdx * 100 / count);
                        ProgressChanged.Fire(this, pea);
                    }
                    string refCaption = EMAggregationStructureFactory.GetReferenceCaption(ast2);
                    bindingMgr.RemoveBindings(hrcAst);


                    // The undo record stores Struktur as the old base layer, so undo links ast2
                    // back to the removed level.
                    ast2.BaseLayer = ((AggregationStructure)Struktur).BaseLayer;
                    AddPropertyChangeUndo(ast2, "BaseLayer", Struktur, ((AggregationStructure)Struktur).BaseLayer);

                    // With a hierarchical key, the reference is rebuilt by the factory from the
                    // new base layer instead of being filled from the dictionary. If the integrity
                    // check throws, the outer catch rolls the whole action back.
                    if (assEntryBasedOnHierarchisch)
                    {
                        EMAggregationStructureFactory neueAssociationFactroy = new EMAggregationStructureFactory();
                        neueAssociationFactroy.Document = Document;
                        neueAssociationFactroy.UseHierarchie = true;
                        neueAssociationFactroy.UseMultiassignment = false;
                        IReference oldRef = ast2.Reference;
                        ast2.Reference = null;
                        neueAssociationFactroy.InitReference(ast2 as Easymap.Aggregation.Components.EMAggregationStructureComponent);
                        neueAssociationFactroy.SetKopplung(ast2 as Easymap.Aggregation.Components.EMAggregationStructureComponent);
                        AddPropertyChangeUndo(ast2, "Reference", oldRef, ast2.Reference);

                        HierarchicalKeyBinding.RunIntegrityCheck(HierarchicalKeyBinding.IntegrityOptions.SynvKeyToReference,
                            HierarchicalKeyBinding.ErrorResolutionModes.ThrowException, (Easymap.Aggregation.Components.EMAggregationStructureComponent)ast2, Document);
                    }
                    bindingMgr.InsertBindings(hrcAst);

                    // Clearing removes the old assignments to the removed level, and the
                    // dictionary computed before the rebase then supplies the base-layer
                    // assignments.
                    if (!assEntryBasedOnHierarchisch)
                    {
                        IWritableReference dsbrTarget = dsBR;
                        TraceHelper.Assert(dsbrTarget.CanModifyReference);
                        //Liste abarbeiten
                        ProgressDelegator idp = new ProgressDelegator(this, pea);
                        idp.FixedText = string.Format(Command_Resources.SetzenDerNeuenZuordnungen01, ((AggregationStructure)Struktur).BaseLayer.GetDisplayCaption(), hrcAst.GetDisplayCaption());
                        pea.Text = Command_Resources.LoeschenDerZuordnungstabelle;
                        AssignmentHelper.ClearReference(ast2, this.Document);

                        AssignByDictionary(ast2, neueZuordnungen, idp, Document);
                        EMAggregationStructureFactory.SetKopplung(ast2 as Easymap.Aggregation.Components.EMAggregationStructureComponent, Document);
                    }
                    RenameReferenceDatasources(ast2, refCaption);
                    TraceHelper.Assert((ast2.Reference as EMDataSourceReference).InvariantDataSource != null);
                }

                thisBindingMgr.InsertBindings(this.Struktur);

                //Ebene löschen
                DocumentHelper.DeleteComponent(Document, this.Struktur);

                if (((AggregationStructure)this.Struktur).DistrictPropertyStore != null)
                {
                    AddPropertyChangeUndo(this.Struktur, "DistrictPropertyStore", ((AggregationStructure)this.Struktur).DistrictPropertyStore,
                                          null);
                    ((AggregationStructure)this.Struktur).DistrictPropertyStore = null;
                }
                if (((AggregationStructure)this.Struktur).Reference != null)
                {
                    AddPropertyChangeUndo(this.Struktur, "Reference", ((AggregationStructure)this.Struktur).Reference,
                                          null);
                    ((AggregationStructure)this.Struktur).Reference = null;
                }


            }
            catch (Exception ex)
            {
                // A ValueRejectedException is shown as a message box with its text, and any other
                // exception goes to DisplayError. Without a parent window nothing is shown, but
                // the rollback still happens.
                var parent = commandExecuteArgs.GetParentWindow();
                if (parent != null && ex is ValueRejectedException)
                {
                    MessageBox.Show(parent, string.Format(Command_Resources.FmtAktionNichtDurchgefuehrtGrund_X, ex.Message), SolidCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else if (parent != null)
                {
                    TraceHelper.DisplayError(parent.ToIWindow(), ex);
                }
                undoAction = true;
            }
            finally
            {
                // Runs on success and failure alike: it closes the multi-assign wrapper and the
                // undo action, sends a final progress event marked Finished, and disconnects the
                // progress reporting.
                caw.AfterMultiAssign();
                EndUndoAction(false);

                pea.Finished = true;
                ProgressChanged.Fire(this, pea);

                DisconnectProgess(this);
            }

            if (undoAction)
            {
                RollbackByLastUndo();
            }

        }

        /// <summary>
        /// Keys missing from the dictionary are handed to AssignByFunction as null by
        /// GetValueOrDefault.
        /// </summary>
        static void AssignByDictionary(AggregationStructure ast, Dictionary<object, IEnumerable<object>> neueZurordnungen, Common.Interfaces.ProgressHelper.ProgressDelegator ipr, EMDocument doc)
        {
            AssignmentHelper.AssignByFunction(ast, key => true, key =>
            {
                return neueZurordnungen.GetValueOrDefault(key, null);
            }, ipr, false, doc);
        }

        /// <summary>
        /// Created in the constructor and fired throughout OnExecuteAsync.
        /// </summary>
        public Common.EventsHandling.WeakEvent<ProgressEventHandler> ProgressChanged { get; set; }
    }
}
