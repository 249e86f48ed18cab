/*
 * Undo step that suspends integrity checks during an undo. When the structure is an
 * EMAggregationStructureComponent, the constructor takes its property-store integrity and
 * reference integrity objects. The disable hook calls SuspendIntegrityChecks on each one present,
 * and the enable hook calls ResumeIntegrityChecks in the same order. For any other structure type,
 * both stay null and the hooks only write trace output.
 */
using System.Diagnostics;
using BriveVik.Undo.Special;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Undo;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.Aggregation;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Maps.Aggregation.AggregateData.Integrity;
using BriveVik.Maps.Aggregation.References;

namespace BriveVik.Easymap.Aggregation.UI.Undo
{
    class NoIntegrityCheckUndo : AutoSyncUndo
    {
        AggregationStructure m_ast;

        /// <summary>
        /// Captured once at construction. If the component later replaces these objects, this step
        /// still suspends and resumes the captured ones.
        /// </summary>
        DataSourceBasedDistrictDataProviderIntegrity m_suspendedIntegrity1;
        DataSourceReferenceIntegrity m_suspendedIntegrity2;

        protected override string GetUndoName()
        {
            return "Unterbinden der Integritätsherstellung während des Undos";
        }

        public NoIntegrityCheckUndo(AggregationStructure ast, AutoSyncUndo.Mode mode, string actionID)
            : base(mode, actionID)
        {
            AggregationTrace.TraceInformation("NoIntegrityCheckUndo anlegen: {0} Mode={1}", ast.Caption, mode);
            m_ast = ast;

            // Only this subtype supplies the integrity objects. For other structures the cast
            // gives null and both fields stay unset.
            EMAggregationStructureComponent aAdv = ast as EMAggregationStructureComponent;
            if (aAdv != null)
            {
                m_suspendedIntegrity1 = aAdv.PropertyStoreIntegrity;
                m_suspendedIntegrity2 = aAdv.ReferenceIntegrity;
            }
        }

        protected override void DiasableAutoSync()
        {
            AggregationTrace.TraceInformation("NoIntegrityCheckUndo: {0}: SuspendCheckLocks", m_ast.Caption);
            // Each object is checked separately, so one can be suspended while the other is
            // absent.
            if (m_suspendedIntegrity1 != null)
                m_suspendedIntegrity1.SuspendIntegrityChecks();

            if (m_suspendedIntegrity2 != null)
                m_suspendedIntegrity2.SuspendIntegrityChecks();
        }

        protected override void EnableAutoSync()
        {
            AggregationTrace.TraceInformation("NoIntegrityCheckUndo: {0}: ResumeCheckLocks", m_ast.Caption);
            if (m_suspendedIntegrity1 != null)
                m_suspendedIntegrity1.ResumeIntegrityChecks();

            if (m_suspendedIntegrity2 != null)
                m_suspendedIntegrity2.ResumeIntegrityChecks();
        }

        public override void Dispose()
        {
            // Only the structure is released; the integrity fields keep their objects. Both hooks
            // still trace m_ast.Caption, so they must not run after this.
            m_ast = null;
        }
    }   
}
