/*
 * Undo step that suspends lock checks on an aggregation structure in its disable hook and resumes
 * them in its enable hook, tracing each call with the structure's caption.
 */
using System.Diagnostics;
using BriveVik.Undo.Special;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Undo;
using BriveVik.Common.ComponentModel;

namespace BriveVik.Easymap.Aggregation.UI.Undo
{
    class NoSperrungCheckUndo : AutoSyncUndo
    {
        AggregationStructure m_ast;

        protected override string GetUndoName()
        {
            return "Unterbinden der Sperrungsüberprüfung";
        }

        public NoSperrungCheckUndo(AggregationStructure ast, AutoSyncUndo.Mode mode, string actionID)
            : base(mode, actionID)
        {
            AggregationTrace.TraceInformation("NoSperrungCheckUndo anlegen: {0} Mode={1}", ast.Caption, mode);
            m_ast = ast;
        }

        protected override void DiasableAutoSync()
        {
            AggregationTrace.TraceInformation("NoSperrungCheckUndo: {0}: SuspendCheckLocks", m_ast.Caption);
            // Paired with ResumeCheckLocks in EnableAutoSync. Both hooks need m_ast, which Dispose
            // sets to null.
            m_ast.SuspendCheckLocks();
        }

        protected override void EnableAutoSync()
        {
            AggregationTrace.TraceInformation("NoSperrungCheckUndo: {0}: ResumeCheckLocks", m_ast.Caption);
            m_ast.ResumeCheckLocks();
        }

        public override void Dispose()
        {
            m_ast = null;
        }        
    }   
}
