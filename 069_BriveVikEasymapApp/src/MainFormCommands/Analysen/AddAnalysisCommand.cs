/*
 * Inserts one analysis of a fixed base type into the active document. Each update asks
 * DerivatExtensions whether that base type can be inserted, and disables or hides the command to
 * match. Executing runs an AnalysisInitializationProcess against the main form. The run sits
 * between BeginContainer and EndContainer calls on the document's undo manager.
 */
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Graphics;
using System;
using System.ComponentModel;
using BriveVik.Drawing;
using BriveVik.Common;
using BriveVik.Maps;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Services;
using BriveVik.Easymap.App.Analysen;


namespace BriveVik.Easymap.App.MainFormCommands.Analysen
{
    [CommandOrdinal(601), Category(@"Analysen\Basic")]
    class AddAnalysisCommand : MainFormCommand, IIconProvider
    {
        public AddAnalysisCommand(IContainer c, AnalyseGrundtypGruppe analyseGrundtypGruppe,
            AnalyseGrundtyp analyseGrundtyp) : base(c, string.Empty)
        {
            // The base type is read just below to build Text and Name, so it is checked first.
            if (analyseGrundtyp == null)
                throw new ArgumentNullException(nameof(analyseGrundtyp));

            if (analyseGrundtypGruppe == null)
                throw new ArgumentNullException(nameof(analyseGrundtypGruppe));

            this.AnalyseGrundtyp = analyseGrundtyp;
            this.AnalyseGrundtypGruppe = analyseGrundtypGruppe;
            // For example, a caption of "Cluster" yields the menu text "Cluster...".
            this.Text = this.AnalyseGrundtyp.Caption + "...";
            // The base type's Name is embedded, so each base type gets a distinct command name.
            this.Name = $"AddAnalysisCommand_{this.AnalyseGrundtyp.Name}...";
        }

        public AnalyseGrundtyp AnalyseGrundtyp { get; private set; }
        public AnalyseGrundtypGruppe AnalyseGrundtypGruppe { get; private set; }

        public int Ordinal { get; set; }


        protected override void OnUpdate(CommandUpdateArgs updateArgs)
        {
            base.OnUpdate(updateArgs);

            if (this.Document != null)
            {
                var avail = DerivatExtensions.CanInsertGrundtyp(this.AnalyseGrundtyp.Name, Document);

                // Any result other than Available disables the command; Hidden also hides it and
                // skips the rest.
                if (avail != DerivatAvailabilities.Available)
                    this.Enabled = false;
                if (avail == DerivatAvailabilities.Hidden)
                {
                    this.Visible = false;
                    return;
                }
            }
            else
                this.Enabled = false; // kein deriavat document ist aktiv
        }


        protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
        {
            if (this.CancelExecution(commandExecuteArgs))
                return;

            if (this.Document == null)
                return;

            // A document may have no undo manager, so the check is repeated in the finally block.
            if (this.Document.UndoManager is object)
                this.Document.UndoManager.BeginContainer(Analysen_Resources.UndoEinfuegenEinerAnalyse, null);

            try
            {
                AnalysisInitializationProcess process = new AnalysisInitializationProcess(this.Document);
                // The process starts from default analysis information, with only the base type
                // name set.
                process.Analyseninformation = Analyseninformation.Default;
                process.AnalyseGrundtyp = this.AnalyseGrundtyp.Name;

                process.StartProcess(this.MainForm);
            }
            finally
            {
                // Closing the container in finally keeps Begin/End balanced even if StartProcess
                // throws.
                if (this.Document.UndoManager is object)
                    this.Document.UndoManager.EndContainer();
            }
        }

        protected override IImage InternalGetIconImage(IconProviderArgs args)
        {
            // Returns no icon when the base type is null.
            return this.AnalyseGrundtyp?.GetIcon(args);
        }

    }
}
