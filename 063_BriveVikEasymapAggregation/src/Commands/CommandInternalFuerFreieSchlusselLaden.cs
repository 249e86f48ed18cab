/*
 * Switches an aggregation structure from its current data-source reference to free keys. It builds
 * creation info from the structure, sets it to copy the external reference table into a new table
 * with hierarchical key length -1, and replaces the assignment table asynchronously. Both
 * enablement and execution require a writable reference whose CanModifyReference is true. The
 * replacement runs inside one undo container with progress events around it, and a failure
 * triggers RollbackByLastUndo. After the new reference is set, the informational key length is
 * reset to -1 with an undo entry.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Interfaces;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.Aggregation.Factories;
using BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.References;
using BriveVik.Maps.Providers;

namespace BriveVik.Easymap.Aggregation.Commands
{
    public class CommandInternalFuerFreieSchlusselLaden : CommandZuordnungLaden
    {
        
        public CommandInternalFuerFreieSchlusselLaden(EMAggregationStructureComponent astSrc, EMDocument doc) : base(astSrc,doc)
        {
            
        }

        /// <summary>
        /// Adds the writable-reference requirement on top of the base conditions, so a read-only or
        /// non-writable reference disables the command.
        /// </summary>
        protected override bool CalcEnabled
        {
            get
            {
                if (!base.CalcEnabled)
                    return false;

                // Nur freie Aggregationsschlüssel
                IWritableReference wr = Struktur.Reference as IWritableReference;
                if (wr == null || !wr.CanModifyReference)
                    return false;

                return true;
            }
        }

        


        protected override void OnAfterSetNewReferenceRaw()
        {
            base.OnAfterSetNewReferenceRaw();
            // The undo entry is recorded before the assignment so that it captures the old value
            // for restoring.
            this.AddPropertyChangeUndo(this.Struktur, "InformationalHierarchicalKeyLen", Struktur.InformationalHierarchicalKeyLen, -1);

            Struktur.InformationalHierarchicalKeyLen = -1;
        }

        protected override async Task OnExecuteAsync(CommandExecuteArgs executeArgs)
        {
            // Darf die Zuordnungstabelle geändert werden?
            IWritableReference wr = Struktur.Reference as IWritableReference;
            if (wr == null || !wr.CanModifyReference)
                return;

            DataSourceReference dsi = Struktur.Reference as DataSourceReference;
            if (dsi == null)
                return;

            StructureCommonCreationInfo cci = new StructureCommonCreationInfo();
            InitWithStructure(cci);
            // Only the first creation info is configured; any further entries filled by
            // InitWithStructure keep their values.
            StructureCreationInfo ci = cci.StructureCreationInfos[0];
            ci.ExternalReferenceAccessMode = CreateSelectedRefTableCopyOps.CreateCopy;
            ci.HierarchicalKeyLen = -1;
            ci.ReferenceDataSource = dsi.DataSource;
            ci.ReferenceFromColumn = dsi.FromColumnName;
            ci.ReferenceToColumn = dsi.ToColumnName;
            ci.UseInternalReference = false;
            ci.UpdateMode = UpdateModes.NewTable;
            ConnectProgess(this);
            ProgressEventArgs pea = new ProgressEventArgs(this, string.Empty);
            pea.Text = Command_Resources.UmstellungAufFreieNummern;
            ProgressChanged.Fire(this, pea);
            Document.UndoManager.BeginContainer(this.SolidCaption);

            // The flag starts true, so an exception thrown by the awaited replacement leaves it
            // set and the finally block rolls back.
            bool bErrorOccured = true;
            try
            {
                await this.ReplaceZuordnungstabelleAsync(executeArgs.GetParentWindow(), ci, cci, pea);
                bErrorOccured = false;


            }
            finally
            {
                // The container is closed in every case, and progress is marked finished and
                // disconnected even when an exception propagates.
                Document.UndoManager.EndContainer();

                if (bErrorOccured)
                {
                    RollbackByLastUndo();
                }
                pea.Finished = true;
                ProgressChanged.Fire(this, pea);
                DisconnectProgess(this);

            }


        }

        
    }

}
