/*
 * Runs a location optimization for a location level: a wizard collects options, the distance
 * provider is checked against its license, and the structure hierarchy above the level runs the
 * optimization with this structure registered as location layer for its base layer. The work runs
 * in one complex action with progress reporting, and credits for the provider are consumed only
 * after the optimization succeeded. An OptimizationException is reported as a slight error and
 * undone after the action is closed.
 */
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Aggregation.Assignment;
using BriveVik.Easymap.Aggregation.Commands.Optimierung.Internal.Metrics;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.Aggregation.UI.Standortoptimierungswizard;
using BriveVik.Maps.Aggregation.Algorithms;
using BriveVik.Maps.Aggregation.Physical;
using System;
using System.Threading.Tasks;
using System.Windows.Forms;

#nullable enable

namespace BriveVik.Easymap.Aggregation.Commands
{
    [CommandOrdinal(2)]
    [System.ComponentModel.Category("16_Optimierungen")]
    public class CommandStandortoptimierung : AggregationStructureCommand
    {
        public CommandStandortoptimierung(EMAggregationStructureComponent astSrc, EMDocument doc)
            : base(astSrc, doc, Command_Resources.CommandStandortoptimierungDesc) { }

        protected override string? GetXamlImageContent()
        { return Command_Resources.StandorteOptimieren; }

        /// <summary>
        /// Enabled only if the base layer is a component and a temporary command built on that base
        /// layer reports NonemptyDistrictsAvailable, so the check concerns districts of the level
        /// below, not of this one.
        /// </summary>
        protected override bool CalcEnabled
        {
            get
            {
                if (!base.CalcEnabled) return false;
                if (!(((AggregationStructure?)Struktur).BaseLayer is EMAggregationStructureComponent astSrcBase)) return false;
                CommandStandortoptimierung cmdBase = new CommandStandortoptimierung(astSrcBase, Document);
                return cmdBase.NonemptyDistrictsAvailable;
            }
        }

        protected override async Task OnExecuteAsync(CommandExecuteArgs commandExecuteArgs)
        {
            await InternalExecuteAsync(commandExecuteArgs);
        }

        protected async Task InternalExecuteAsync(CommandExecuteArgs commandExecuteArgs)
        {
            if (CancelExecution(commandExecuteArgs)) return;

            // Checked again at execution: on a non-location level the command throws instead of
            // returning quietly.
            if (!IsStandortebene) throw new Exception(Command_Resources.ErrDieserBefehlStehtNurFuerStandorteebenenZurVerfuegung);
            var sh = GetMStructureHierarchyUpward(false);
            using Standortoptimierungsoptionen oo = new Standortoptimierungsoptionen();

            using Standortoptimierungswizard wiz = new Standortoptimierungswizard();
            wiz.Document = Document;
            wiz.OptimizedStructure = Struktur;
            wiz.Optionen = oo;
            InitWizardDialog(wiz, GetXamlImageContent(), false);
            // Without a parent window the wizard is skipped and the freshly created default
            // options are used; cancelling the dialog ends the command without changes.
            if ((commandExecuteArgs.GetParentWindow() != null) && (wiz.ShowDialog(commandExecuteArgs.GetParentWindow()) != System.Windows.Forms.DialogResult.OK)) return;

            // An unlicensed provider is replaced through CheckReplaceProvider before any work
            // starts.
            if (!await EMMetricsRegistry.IsLicensedAsync(wiz.Optionen.DistanceCalculationProvider))
                wiz.Optionen.DistanceCalculationProvider = EMMetricsRegistry.CheckReplaceProvider(commandExecuteArgs, wiz.Optionen.DistanceCalculationProvider, false);

            BriveVik.Common.Logging.TraceHelper.Assert(commandExecuteArgs.GetParentWindow() != null || !EMMetricsRegistry.IsLicenseDependent(wiz.Optionen.DistanceCalculationProvider), "Wenn kein Dialog angezeigt wird, sollt nie ein kostenpflichtiger Distanzprovider gewählt sein.", false);

            // Overwrites any location layer already recorded for the base layer in the hierarchy.
            sh.LocationLayers[((AggregationStructure)Struktur).BaseLayer] = (AggregationStructure)Struktur;

            bool bDoRollback = false;
            using (var cs = new ComplexActionAutoWrapper(this.Document, this.SolidCaption))
            {
                ConnectProgess(sh);

                try
                {
                    sh.DoStandortoptimierung(oo);
                    // Credits are consumed only when DoStandortoptimierung returns normally; an
                    // OptimizationException skips this line, and other exceptions leave the method
                    // after progress is disconnected.
                    await EMMetricsRegistry.ConsumeCredits(wiz.Optionen.DistanceCalculationProvider, "Standortoptimierung");
                }
                catch (OptimizationException e)
                {
                    RaiseSlightError(commandExecuteArgs.GetParentWindow(), e, e.Message);
                    // The rollback waits until the using block has closed the complex action, so
                    // the last undo step it reverts is the whole optimization.
                    bDoRollback = true;
                }
                finally
                {
                    DisconnectProgess(sh);
                }
            }

            // The options are disposed at the end of the method, only after the optimization and
            // credit use are done with them.
            if (bDoRollback) RollbackByLastUndo();
        }
    }
}
