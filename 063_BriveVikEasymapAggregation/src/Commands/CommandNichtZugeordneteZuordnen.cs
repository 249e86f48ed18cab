/*
 * Assigns the unassigned building blocks of the base layer to districts of this structure through
 * MStructureHierarchy.DoNichtZugeordneteZuordnen. The command is visible only while FreieZuordnung
 * holds. It is enabled only when non-empty districts exist and the reference may be modified.
 * Execution builds a two-level hierarchy, connects the hierarchy's progress to the command, runs
 * the algorithm inside one complex action, and reverts the work through the last undo when the
 * user cancels.
 */
using System;
using System.ComponentModel;
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.Aggregation.Assignment;
using BriveVik.Easymap.Aggregation.Commands.Optimierung;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Aggregation.Algorithms;
using BriveVik.Maps.Providers;

namespace BriveVik.Easymap.Aggregation.Commands
{
    /// <summary>
    /// Ordnet die nicht zugeordneten Bausteine der Ebene geometrisch benachbarten Distrikten zu
    /// (Algorithmus der Optimierung, <see cref="MStructureHierarchy.DoNichtZugeordneteZuordnen"/>).
    /// </summary>
    [CommandOrdinal(61), Category("04b_Bearbeiten_Zuordnungen"), HideInMainMenu, ZeigeZuordnungCaptionInMainMenuAuswahl]
    internal class CommandNichtZugeordneteZuordnen : AggregationStructureCommand
    {
        #region ctor

        public CommandNichtZugeordneteZuordnen(EMAggregationStructureComponent astSrc, EMDocument doc)
            : base(astSrc, doc, ToCmdName(Command_Resources.Kat_Bearbeiten, Command_Resources.CommandNichtZugeordneteZuordnenDesc)) {}

        #endregion

        #region Overrides

        protected override string GetXamlImageContent()
        {
            return Command_Resources.NichtZugeordneteZuordnen;
        }

        protected override bool CalcEnabled
        {
            get { return base.CalcEnabled && NonemptyDistrictsAvailable && CanModifyReference; }
        }

        protected override bool CalcVisible
        {
            get { return base.CalcVisible && FreieZuordnung; }
        }

        protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
        {
            if (CancelExecution(commandExecuteArgs))
                return;

            var hier = new MStructureHierarchy();
            hier.ConnectUI();
            // Base layer first, then this structure: the algorithm assigns the finest level to the
            // second finest.
            hier.Structures = new IGeographicStructure[] { Struktur.BaseLayer, Struktur };
            // Progress is connected before the try block, and the finally block disconnects it
            // again, whether the algorithm completes, is cancelled or throws.
            ConnectProgess(hier);
            try
            {
                // The wrapper groups all changes the algorithm makes under SolidCaption, so that a
                // cancellation can be reverted as one step.
                using (new ComplexActionAutoWrapper(Document, SolidCaption))
                {
                    hier.DoNichtZugeordneteZuordnen();
                }
            }
            catch (OperationCanceledException)
            {
                // Cancellation surfaces as OperationCanceledException. Rolling back the last undo
                // removes what the algorithm had already changed. Other exceptions propagate after
                // the finally block.
                RollbackByLastUndo();
            }
            finally
            {
                DisconnectProgess(hier);
            }
        }

        #endregion
    }
}
