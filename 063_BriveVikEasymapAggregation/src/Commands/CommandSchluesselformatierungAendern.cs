/*
 * Changes the key schema of an aggregation structure's district data provider as an undoable step,
 * then re-runs the structure's integrity checks. The command is hidden by default and enabled only
 * when the structure's property store is a DataSourceBasedDistrictDataProvider. NewKeySchema is
 * read at execution, so it must be set before the command runs.
 */
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.Aggregation.Assignment;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Aggregation;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Undo;

using System;
using System.Windows.Forms;

namespace BriveVik.Easymap.Aggregation.Commands
{
    internal class CommandSchluesselformatierungAendern : AggregationStructureCommand
    {
        #region --- Konstruktor ---

        public CommandSchluesselformatierungAendern(EMAggregationStructureComponent astSrc, EMDocument doc) : base(astSrc, doc, ToCmdName(Command_Resources.Kat_Struktur, "****Schlüsselformatierung Ändern"))
        {
        }
        #endregion

        #region --- Eigenschaften ---

        protected override bool CalcEnabled
        {
            get
            {
                // Mirrors the guards in OnExecute, so an enabled command always finds a usable
                // provider.
                return base.CalcEnabled && Struktur != null && Struktur.DistrictPropertyStore is DataSourceBasedDistrictDataProvider;
            }
        }

        /// <summary>
        /// Diese Instanz wird standardmäßig versteckt.
        /// </summary>
        protected override bool CalcVisible
        {
            get
            {
                return false;
            }
        }

        public IKeySchema NewKeySchema { get; set; }

        #endregion

        #region --- Methoden ---

        protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
        {
            if (CancelExecution(commandExecuteArgs))
                return;
            if (Struktur?.DistrictPropertyStore == null)
                return;
            var eigenschaft = Struktur.DistrictPropertyStore as DataSourceBasedDistrictDataProvider;
            if (eigenschaft == null)
                return;

            // object.Equals also handles null on either side, so when the schemas are equal,
            // including both null, no undo entry is added and no checks run.
            if (object.Equals(eigenschaft.KeySchema, NewKeySchema))
            {
                return;
            }

            // The old schema is captured here, before the assignment below, so that undo can
            // restore it.
            var undo = new PropertyChangeUndo(eigenschaft, nameof(eigenschaft.KeySchema), eigenschaft.KeySchema, NewKeySchema);
            Document.UndoManager.AddUndo(Command_Resources.AenderungDerGebietsnummernformatierung, undo);
            eigenschaft.KeySchema = NewKeySchema;

            var dialog = new ComplexActionWrapper(Document);
            dialog.DisableHierarchicalKeySynchronization = false;
            dialog.SuspendIntegrityChecks = false;
            dialog.RunIntegrityChecksAfterwards = false;
            dialog.BeforeMultiAssign();

            try
            {
                // Each integrity check is run only if the structure has one.
                Struktur.PropertyStoreIntegrity?.Run();
                Struktur.ReferenceIntegrity?.Run();
            }
            finally
            {
                // The finally block pairs AfterMultiAssign with BeforeMultiAssign even when an
                // integrity check throws.
                dialog.AfterMultiAssign();
            }
        }
        #endregion
    }
}
