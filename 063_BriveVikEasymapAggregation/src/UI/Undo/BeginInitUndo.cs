/*
 * Undo step that brackets an aggregation structure in BeginInit/EndInit through the AutoSyncUndo
 * disable and enable hooks. A flag set at construction can make both hooks no-ops, so the step can
 * be recorded without touching the structure.
 */
using System;
using System.Diagnostics;
using BriveVik.Undo.Special;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Undo;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.Aggregation;
using BriveVik.Maps.Aggregation.References;
using BriveVik.Maps.Aggregation.AggregateData;

namespace BriveVik.Easymap.Aggregation.UI.Undo
{
    public class BeginInitUndo : AutoSyncUndo
    {
        AggregationStructure m_ast;
        /// <summary>
        /// Defaults to true. Only the four-argument constructor changes it, and it is fixed after
        /// that.
        /// </summary>
        bool m_bEnabled = true;

        public BeginInitUndo(AggregationStructure ast, AutoSyncUndo.Mode mode, string actionID)
            : base(mode, actionID)
        {
            AggregationTrace.TraceInformation("AutoSyncBeginInitUndo anlegen: {0} Mode={1}", ast.Caption, mode);
            m_ast = ast;
        }

        public BeginInitUndo(AggregationStructure ast, AutoSyncUndo.Mode mode, string actionID, bool enabled)
            : this(ast, mode, actionID)
        {
            // The chained three-argument constructor first stores the structure and writes the
            // trace; only then is the flag overridden.
            m_bEnabled = enabled;
        }

        public bool Enabled
        {
            get { return m_bEnabled; }
        }

        protected override string GetUndoName()
        {
            // Built from GetDisplayCaption, so the name needs m_ast, which Dispose clears.
            return "Setzen/Entfernen von BeginInit für die Struktur " + m_ast.GetDisplayCaption();
        }

        protected override void DiasableAutoSync()
        {
            // Both hooks test the same flag. When it is false, neither BeginInit nor EndInit is
            // called, so the pair stays balanced.
            if (!m_bEnabled)
                return;

            AggregationTrace.TraceInformation("AutoSyncBeginInitUndo: {0}: BeginInit", m_ast.Caption);
            m_ast.BeginInit();
        }

        protected override void EnableAutoSync()
        {
            if (!m_bEnabled)
                return;
            
            AggregationTrace.TraceInformation("AutoSyncBeginInitUndo: {0}: EndInit", m_ast.Caption);
            m_ast.EndInit();
        }

        public override void Dispose()
        {
            m_ast = null;
        }        
    }
}
