/*
 * Adds district locations through the base command and then runs location optimization on the
 * structure that step created, so both happen as one user action. The structures are snapshotted
 * before the base command runs, and the new structure is found as the difference afterwards. Both
 * steps sit inside one undo action, which is closed in a finally block.
 */
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.Aggregation.Components;
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;



namespace BriveVik.Easymap.Aggregation.Commands
{
    [Category("20_Standortebenen")]
    [CommandOrdinal(2)]
    public class CommandDistriktstandorteHinzufuegenUndGenerieren : CommandDistriktstandorteHinzufuegen
    {
        public static new string DefaultName { get => $"EMAggregationStructureComponent.{nameof(CommandDistriktstandorteHinzufuegenUndGenerieren)}"; }

        internal CommandDistriktstandorteHinzufuegenUndGenerieren(EMAggregationStructureComponent astSrc, App.Doc.EMDocument doc) : base(astSrc, doc)
        {
            Name = DefaultName;
            Text = Command_Resources.CommandDistriktstandorteHinzufuegenUndGenerierenDesc;
            m_cmdDescriptionOrg = Text;
        }

        protected override string GetXamlImageContent()
        {
            return Command_Resources.StandortebeneNew;
        }

        protected override bool CalcEnabled
        {
            get
            {
                // Adds one condition to the base check: the command is also unavailable when there
                // are no non-empty districts.
                return base.CalcEnabled && NonemptyDistrictsAvailable;
            }
        }

        internal override UI.NewHierarchyWizard.NewHierarchyWizard.NewHierarchyModes GetWizardMode()
        {
            return UI.NewHierarchyWizard.NewHierarchyWizard.NewHierarchyModes.GenerateDistrictLocationsWizard;
        }

        protected async override Task OnExecuteAsync(CommandExecuteArgs commandExecuteArgs)
        {
            if (CancelExecution(commandExecuteArgs)) return;
            NoDataUI = true;
            // Paired with EndUndoAction in the finally block, so the undo action is closed even if
            // the base step throws or creates nothing.
            BeginUndoAction(SolidCaption);
            try
            {
                // Snapshot taken before the base step runs, so Except afterwards yields only
                // structures it added; FirstOrDefault takes the first of these.
                var currentAsts = Document.AggregationStructureManager.Strukturen.ToArray();
                await base.OnExecuteAsync(commandExecuteArgs).ConfigureAwait(false);

                //get the new structure
                var astNew = Document.AggregationStructureManager.Strukturen.Except(currentAsts).FirstOrDefault() as EMAggregationStructureComponent;

                //execute location optimization command

                if (astNew == null) return;
                // Optimization targets only the newly added structure, never the ones that existed
                // before.
                var cmd = new CommandStandortoptimierung(astNew, Document);
                await cmd.ExecuteAsync();


            }
            finally
            {
                EndUndoAction();
            }


        }
    }
}
