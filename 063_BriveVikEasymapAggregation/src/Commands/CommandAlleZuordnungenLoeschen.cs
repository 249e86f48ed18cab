using System;
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.Aggregation;
using BriveVik.Easymap.Aggregation.Assignment;
using BriveVik.Easymap.Aggregation.Bindings;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Providers;

namespace BriveVik.Easymap.Aggregation.Commands
{
    /// <summary>
    ///     Alle Zuordnungen löschen.
    /// </summary>
    [CommandOrdinal(60), Category("04b_Bearbeiten_Zuordnungen"), HideInMainMenu, ZeigeZuordnungCaptionInMainMenuAuswahl]
    internal class CommandAlleZuordnungenLoeschen : AggregationStructureCommand
    {
        #region ctor

        /// <summary>
        ///     Konstruktor.
        /// </summary>
        public CommandAlleZuordnungenLoeschen(EMAggregationStructureComponent astSrc, EMDocument doc)
            : base(astSrc, doc, ToCmdName(Command_Resources.Kat_Bearbeiten, Command_Resources.CommandAlleZuordnungenLoeschenDesc)) {}

        #endregion

        #region Overrides

        /// <summary>
        ///     Ermittelt den XAML-Quelltext zum Darstellen des Command-Images
        /// </summary>
        /// <returns>Image-Quelltext.</returns>
        protected override string GetXamlImageContent()
        {
            return Command_Resources.AlleZuordnungenLoeschen;
        }

        /// <summary>
        ///     Ermittelt den Command-Status als conjunktion allgemeiner Anforderungen.
        /// </summary>
        protected override bool CalcEnabled
        {
            // Enabled only when at least one district holds assignments and the reference may be
            // changed, so the command never runs as an empty no-op.
            get { return base.CalcEnabled && NonemptyDistrictsAvailable && CanModifyReference; }
        }

        /// <summary>
        ///     Ermittelt die Command-Verügbarkeit.
        /// </summary>
        protected override bool CalcVisible
        {
            // Shown only for structures with free assignment; bound assignments are not offered
            // for bulk removal.
            get { return base.CalcVisible && FreieZuordnung; }
        }

        /// <summary>
        ///     Überschrieben, um Test-Lauf eines Macros zu erkennen.
        /// </summary>
        protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
        {
            // A macro test run stops here before the confirmation dialog or any change to the
            // document.
            if (CancelExecution(commandExecuteArgs))
                return;

            // Sicherheitsabfrage , wenn eine Oberflache vorhanden ist (keine Meldung bei Macro)
            if (commandExecuteArgs.GetParentWindow() != null)
            {
                // Gefährlich, da eine Zuordnung, die unveränderlich ist (Bindung) und die nicht nur ohne Bindung gewünscht ist,
                // nicht wieder aktiviert werden kann
                string frage = String.Format(Command_Resources.WollenSieWirklichAlleZuordnungen01Loeschen, Struktur.BaseLayer.GetDisplayCaption(),
                    Struktur.GetDisplayCaption());
                // Without a parent window (macro run) no question is asked and removal proceeds
                // directly; with one, No aborts before anything is touched.
                if (MessageBox.Show(commandExecuteArgs.GetParentWindow(), frage, SolidCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button1) == DialogResult.No)
                    return;
            }

            // Nun die Zuordnungen austragen.
            try
            {
                // All removals run inside one complex action so the user sees a single undo step.
                using (new ComplexActionAutoWrapper(Document, SolidCaption))
                {
                    RemoveAllAssignments(Struktur, Document);
                }
            }
            catch (OperationCanceledException)
            {
                // Cancelling via progress throws OperationCanceledException; the partly applied
                // removals are undone through the last undo entry so the document is left
                // unchanged.
                RollbackByLastUndo();
            }
        }

        #endregion

        /// <summary>
        /// The predicate accepts every base element and DBNull.Value is the target district, so
        /// every element ends up unassigned. Progress is reported to the document.
        /// </summary>
        public static void RemoveAllAssignments(AggregationStructure ast, EMDocument doc)
        {
            // Zuordnungen austragen.
            AssignmentHelper.Assign(ast, delegate { return true; }, new DocumentBoundProgressReporter(doc), DBNull.Value, false, doc);
        }

        /// <summary>
        /// Same removal as above, but progress goes to the caller's reporter, e.g. when nested in a
        /// larger operation.
        /// </summary>
        public static void RemoveAllAssignments(AggregationStructure ast, EMDocument doc, BriveVik.Common.Interfaces.IProgressReporterEx pr)
        {
            // Zuordnungen austragen.
            AssignmentHelper.Assign(ast, delegate { return true; }, pr, DBNull.Value, false, doc);
        }
    }

    /// <summary>
    /// Location variant: only category and image differ, the removal logic is inherited.
    /// </summary>
    [CommandOrdinal(60), Category("04n_Bearbeiten_StandorteZuordnungen"), HideInMainMenu, ZeigeZuordnungCaptionInMainMenuAuswahl]
    internal class CommandAlleZuordnungenLoeschenStandorte : CommandAlleZuordnungenLoeschen
    {
        #region ctor

        /// <summary>
        ///     Konstruktor.
        /// </summary>
        public CommandAlleZuordnungenLoeschenStandorte(EMAggregationStructureComponent astSrc, EMDocument doc)
            : base(astSrc, doc) {}

        #endregion

        #region Overrides

        /// <summary>
        ///     Ermittelt den XAML-Quelltext zum Darstellen des Command-Images
        /// </summary>
        /// <returns>Image-Quelltext.</returns>
        protected override string GetXamlImageContent()
        {
            // Location icon instead of the district icon.
            return Command_Resources.AlleStandortZuordnungenLoeschen;
        }

        #endregion
    }
}
