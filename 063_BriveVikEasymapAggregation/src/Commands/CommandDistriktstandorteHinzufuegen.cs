/*
 * Creates new structures of type Higher for the current aggregation structure through a
 * NewHierarchyWizard. OnExecuteAsync fills the wizard's creation info with plural and singular
 * names built from the current structure's entity name, sets the root structure and
 * non-hierarchical keys, then lets an optional ModifyCreationInfoHandler adjust it. After an OK
 * result, or when no dialog is shown because there is no parent window, a factory builds the
 * structures inside one undo container and reports progress to the document. The wizard's
 * temporary data sources are deleted on both the cancel and the success path.
 */
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Interfaces;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.Aggregation.Factories;
using BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard;
using BriveVik.Maps.Aggregation.Physical;
using System;
using System.Threading.Tasks;
using System.Windows.Forms;

#nullable enable

namespace BriveVik.Easymap.Aggregation.Commands
{
    /// <summary>
    /// The work runs in OnExecuteAsync; the synchronous OnExecute is sealed and empty, so
    /// subclasses cannot add a second execution path.
    /// </summary>
    [CommandOrdinal(1)]
    [System.ComponentModel.Category("20_Standortebenen")]
    public class CommandDistriktstandorteHinzufuegen : AggregationStructureCommand
    {
        private bool m_bNoDataUI = false;

        public CommandDistriktstandorteHinzufuegen(EMAggregationStructureComponent astSrc, EMDocument doc)
            : base(astSrc, doc, Command_Resources.CommandDistriktstandorteHinzufuegenDesc) { }

        protected override string? GetXamlImageContent()
        { return Command_Resources.StandortebeneNew; }

        public bool NoDataUI { get { return m_bNoDataUI; } set { m_bNoDataUI = value; } }

        private void InitWithLocationStructure(StructureCommonCreationInfo scci)
        {
            // The creation info must still be empty, so this runs once per fresh wizard; a second
            // call on the same creation info throws.
            if (scci.StructureCreationInfos.Count != 0) throw new InvalidOperationException("Ist bereits initialisiert");

            // Index 0 is requested right after the count was checked to be zero; a null result is
            // treated as an error rather than skipped.
            StructureCreationInfo sci = scci.GetStructureInfo(0);
            if (sci == null) throw new InvalidOperationException("GetStructureInfo lieferte keinen Wert");

            // Both names come from resource format strings that receive the current structure's
            // entity name with its definite article; the structure name then reuses the plural.
            sci.PluralEntityName = String.Format(Command_Resources.Standortebene_Plural, ((AggregationStructure)Struktur).GetEntityName(BriveVik.Maps.Providers.EntityNameArgs.DefiniteArticleText));
            sci.SingularEntityName = String.Format(Command_Resources.Standortebene_Singular, ((AggregationStructure)Struktur).GetEntityName(BriveVik.Maps.Providers.EntityNameArgs.DefiniteArticleText));
            sci.StructureName = sci.PluralEntityName;
            scci.RootStructure = Struktur;
        }

        /// <summary>
        /// Virtual so a derived command can open the wizard in another mode; the mode is set only
        /// after the creation info is filled.
        /// </summary>
        internal virtual NewHierarchyWizard.NewHierarchyModes GetWizardMode()
        { return BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.NewHierarchyWizard.NewHierarchyModes.NewDistrictLocationsWizard; }

        internal delegate void ModifyCreationInfoDelegate(StructureCommonCreationInfo scci);

        internal ModifyCreationInfoDelegate? ModifyCreationInfoHandler { get; set; }

        protected sealed override void OnExecute(CommandExecuteArgs commandExecuteArgs)
        { }

        protected override Task OnExecuteAsync(CommandExecuteArgs commandExecuteArgs)
        {
            if (CancelExecution(commandExecuteArgs)) return Task.CompletedTask;

            using NewHierarchyWizard dlg = new NewHierarchyWizard();
            dlg.StructureType = AggregationStructure.AggregationStructureTypes.Higher;
            dlg.Document = Document;
            InitWizardDialog(dlg, GetXamlImageContent(), true);
            // Must run on a freshly constructed wizard, because InitWithLocationStructure throws
            // if CreationInfo already holds structure infos.
            InitWithLocationStructure(dlg.CreationInfo);
            dlg.Mode = this.GetWizardMode();
            BriveVik.Common.Logging.TraceHelper.Assert(dlg.CreationInfo != null);
            dlg.CreationInfo.RootStructure = Struktur;
            dlg.CreationInfo.KeyType = KeyTypes.NonHierarchical;
            // The handler runs after all the defaults above, so its changes override them and are
            // what both the dialog and the factory see.
            if (ModifyCreationInfoHandler != null) ModifyCreationInfoHandler(dlg.CreationInfo);
            // Without a parent window no dialog is shown and the result stays OK, so the
            // structures are created from the defaults alone.
            DialogResult dr = DialogResult.OK;
            if (commandExecuteArgs.GetParentWindow() != null)
                dr = dlg.ShowDialog(commandExecuteArgs.GetParentWindow());
            dlg.StructurePagesInserted -= dlg_StructurePagesInserted;
            if (dr != DialogResult.OK)
            {
                dlg.DeleteTemporaryDataSources();
                return Task.CompletedTask;
            }

            using (PleaseWait pw = new PleaseWait(commandExecuteArgs.GetParentWindow()))
            {
                CreateFromStructureCreationInfoFactory cfscf = new CreateFromStructureCreationInfoFactory();
                cfscf.Document = Document;
                // The container is closed in the finally block, so a failing Create still leaves
                // the undo manager balanced and the progress handler detached.
                this.Document.UndoManager.BeginContainer(this.SolidCaption);
                cfscf.ProgressChanged += new ProgressEventHandler(Document.SomeProgressChanged);
                try
                {
                    cfscf.Create(dlg.CreationInfo!);
                }
                finally
                {
                    cfscf.ProgressChanged -= new ProgressEventHandler(Document.SomeProgressChanged);
                    Document.UndoManager.EndContainer();
                    dlg.DeleteTemporaryDataSources();
                }
            }

            return Task.CompletedTask;
        }

        void dlg_StructurePagesInserted(object? sender, EventArgs e)
        {
        }
    }
}
