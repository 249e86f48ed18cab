/*
 * Adds a new level on top of the current aggregation structure by running a nested new-hierarchy
 * command whose wizard is preset through a callback. The callback (InitWizard) roots the new level
 * at Struktur and names it from Struktur, and it keeps the wizard so its choices can be read
 * afterwards. Once the nested command returns, the level it created is found by comparing the
 * structure list before and after. If the wizard set neither a hierarchical key length nor a
 * reference data source, every key of the new level is assigned to itself. All of this runs inside
 * one undo action.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Easymap.Aggregation.Assignment;
using BriveVik.Easymap.Aggregation.Bindings;
using BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Providers;
using Command_Resources = BriveVik.Easymap.Aggregation.Commands.Command_Resources;

namespace BriveVik.Easymap.Aggregation.Commands
{
    [CommandOrdinal(21)]
    [Category("08b_Strukturverändernd")]
    [ZeigeZuordnungCaptionInMainMenuAuswahl]

    class CommandEbeneOberhalbEinfuegen : AggregationStructureCommand
    {
        /// <summary>
        /// Set only by InitWizard while the nested command builds its wizard; IsReferenceGiven
        /// reads it after that command has finished, and it stays null if no wizard was ever set
        /// up.
        /// </summary>
        NewHierarchyWizard m_dlg;

        public CommandEbeneOberhalbEinfuegen(Aggregation.Components.EMAggregationStructureComponent astSrc, Easymap.App.Doc.EMDocument doc)
            : base(astSrc, doc, ToCmdName(Command_Resources.Kat_Struktur, Command_Resources.CommandEbeneOberhalbEinfuegenDesc))
        { }

        protected override string GetXamlImageContent()
        {
            return Command_Resources.EbeneOberhalbEinfuegen;
        }
        protected override bool CalcVisible
        {
            get
            {
                if (!base.CalcVisible || Struktur == null) return false;
                // Hidden when Struktur uses a hierarchical key and already has at least one
                // dependent layer that is neither a Standorte layer nor deleted.
                if (Struktur.InformationalHierarchicalKeyLen > 0 && Struktur.GetDirectDependentLayers(AlleStrukturen).KeineStandorte().KeineGeloeschten().FirstOrDefault() != null) return false;
                return true;
            }
        }

        protected override async Task OnExecuteAsync(CommandExecuteArgs commandExecuteArgs)
        {
            if (CancelExecution(commandExecuteArgs))
                return;
            AggregationStructure[] strukturenVorher = AlleStrukturen.ToArray();

            // As the inner command does before its own operation: a view window made while the operation is open
            // makes the main window close it, and the level would be more than one step.
            AggregationPluginState.ShowDistriktverwaltung(Document, false);
            BeginUndoAction(SolidCaption);
            // Stays true unless the code reaches the end of the try block, so an early return
            // after a HierarchicalKeyException, or any other exception, passes true to
            // EndUndoAction.
            bool bCancel = true;
            try
            {
                try
                {
                    CommandEbeneOberhalbEinfuegenInnerCmd cmdNeueStruktur = new CommandEbeneOberhalbEinfuegenInnerCmd(Document);
                    cmdNeueStruktur.InitWizardFunc = InitWizard;
                    // The nested command calls InitWizard from OnInitWizard, and that is where a
                    // HierarchicalKeyException can be thrown if Struktur's key is too short.
                    await cmdNeueStruktur.ExecuteAsync(commandExecuteArgs.GetParentWindow());
                }
                catch (HierarchicalKeyException hke)
                {
                    RaiseSlightError(commandExecuteArgs.GetParentWindow(), hke, hke.Message, null);
                    return;
                }
                // Except leaves only the structures that did not exist before; the result is null
                // if the wizard added nothing, and then no assignment is made.
                AggregationStructure augmentStruktur = AlleStrukturen.Except(strukturenVorher).FirstOrDefault();
                if (augmentStruktur != null && !IsReferenceGiven)
                {
                    Set1_1Ref(augmentStruktur);
                } 
                bCancel = false;
            }
            finally
            {
                EndUndoAction(bCancel);
            }
        }
        /// <summary>
        /// The predicate accepts every key and maps each key to a one-element array holding that
        /// same key, so key K of the new level is assigned to K; the using block disposes the
        /// wrapper once the assignment is done.
        /// </summary>
        private void Set1_1Ref(AggregationStructure ast)
        {
            using (ComplexActionAutoWrapper caw = new ComplexActionAutoWrapper(Document, Command_Resources.VorbelegungMit1_1Zuordnung))
                AssignmentHelper.AssignByFunction(ast, key => true, key => new object[] {key}, new DocumentBoundProgressReporter(Document), false);
        }
        /// <summary>
        /// Reads only the first structure info of the wizard; either a key length above zero or a
        /// reference data source counts as a reference already being given.
        /// </summary>
        bool IsReferenceGiven
        {
            get
            {
                if (m_dlg == null) return false;
                if (m_dlg.CreationInfo.GetStructureInfo(0).HierarchicalKeyLen > 0) return true;
                if (m_dlg.CreationInfo.GetStructureInfo(0).ReferenceDataSource != null) return true;
                return false;
            }
        }
        /// <summary>
        /// Example: if Struktur has a hierarchical key of length 5, the new level gets length 4;
        /// length 1 gives 0, which throws, so a level above a one-character key is refused.
        /// </summary>
        void InitWizard(NewHierarchyWizard dlg)
        {
            m_dlg = dlg;
            InitWizardDialog(dlg, GetXamlImageContent(), true);
            StructureCommonCreationInfo sci = new StructureCommonCreationInfo();
            sci.RootStructure = Struktur;
            // Keeps -1 when the key is not hierarchical; in that case no key length is written
            // into the structure info.
            int hke = -1; //KeinSchluessel
            sci.RootKeysAreHierarchical = Struktur.IsKeyHierarchisch;
            sci.KeyType = Struktur.IsKeyHierarchisch ? KeyTypes.Hierarchical : KeyTypes.NonHierarchical;
            if (Struktur.IsKeyHierarchisch)
            {
                hke = Struktur.InformationalHierarchicalKeyLen - 1;
                if (hke <= 0)
                    throw new HierarchicalKeyException(
                        string.Format(Command_Resources.KannEbeneOberhalbNichtEinfuegenSchluesselZuKurz, hke));
                sci.GetStructureInfo(0).HierarchicalKeyLen = hke;
            }
            sci.GetStructureInfo(0).PluralEntityName = string.Format(Command_Resources.DefNameUeberElement, Struktur.GetDisplayCaption());
            sci.GetStructureInfo(0).SingularEntityName = string.Format(Command_Resources.DefNameUeberElement, ((AggregationStructure)Struktur).GetEntityName(EntityNameArgs.SingularCaption));
            sci.GetStructureInfo(0).StructureName = sci.GetStructureInfo(0).PluralEntityName;
            dlg.CreationInfo = sci;
        }
        class CommandEbeneOberhalbEinfuegenInnerCmd : CommandNeueDistrikthierarchie
        {
            public CommandEbeneOberhalbEinfuegenInnerCmd(EMDocument doc)
                : base(doc)
            {

            }
            public Action<NewHierarchyWizard> InitWizardFunc { get; set; }

            /// <summary>
            /// The base setup runs first, and then the mode and the callback override it;
            /// InitWizardFunc must be assigned before ExecuteAsync, or opening the wizard throws.
            /// </summary>
            protected override void OnInitWizard(WizardDialog wd)
            {
                base.OnInitWizard(wd);
                NewHierarchyWizard dlg = (NewHierarchyWizard)wd;
                dlg.Mode = NewHierarchyWizard.NewHierarchyModes.CaptionsAndInsertMapsOnly;
                if (this.InitWizardFunc == null)
                    throw new InvalidOperationException("InitWizardFunc==null");
                this.InitWizardFunc(dlg);
            }
        }
    }
}
