/*
 * Undo step that suspends automatic reference synchronisation of one aggregation structure in its
 * disable hook and resumes it, without forcing an update, in its enable hook. The structure is
 * passed to the constructor and released in Dispose.
 */
using System.Diagnostics;
using BriveVik.Undo.Special;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Undo;
using BriveVik.Common.ComponentModel;

namespace BriveVik.Easymap.Aggregation.UI.Undo
{
    public class AutoSyncReferenceUndo : AutoSyncUndo
    {
        AggregationStructure m_ast;

        protected override string GetUndoName()
        {
            // Fixed display name for the step, with no dependence on the structure.
            return "Unterbinden der automatischen Synchronisation";
        }

        public AutoSyncReferenceUndo(AggregationStructure ast, AutoSyncUndo.Mode mode, string actionID)
            : base(mode, actionID)
        {
            AggregationTrace.TraceInformation("AutoSyncReferenceUndo anlegen: {0} Mode={1}", ast.Caption, mode);
            m_ast = ast;
        }

        protected override void DiasableAutoSync()
        {
            AggregationTrace.TraceInformation("AutoSyncReferenceUndo: {0}: SuspendAutoReferenceSynchronisation", m_ast.Caption);
            // Paired with ResumeAutoReferenceSynchronisation in EnableAutoSync. Both hooks
            // dereference m_ast, so neither may run after Dispose.
            m_ast.SuspendAutoReferenceSynchronisation();
        }

        protected override void EnableAutoSync()
        {
            AggregationTrace.TraceInformation("AutoSyncReferenceUndo: {0}: ResumeAutoReferenceSynchronisation", m_ast.Caption);
            m_ast.ResumeAutoReferenceSynchronisation(false);  // nicht erzwingen: bei Do() wurde auch nicht aktualisiert!
        }

        public override void Dispose()
        {
            // Only drops the reference. A suspension that was never resumed stays in effect on the
            // structure.
            m_ast = null;
        }
    }
}
