/*
 * Undo step that turns off the one-to-one assignment check of a DataSourceReference in its disable
 * hook and restores the earlier setting in its enable hook. Earlier values go on a per-reference
 * stack in a static dictionary shared by all instances, so nested steps on the same reference
 * restore in reverse order. If the restore fails, the error is reported and the check is left off.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using BriveVik.Undo;
using BriveVik.Undo.Special;
using BriveVik.Maps.Aggregation.References;
using BriveVik.Common.Logging;

namespace BriveVik.Easymap.Aggregation.UI.Undo
{
    class NoCheck1_1Zuordnung : AutoSyncUndo
    {
        DataSourceReference m_reference;

        /// <summary>
        /// Static counter. Each new instance takes its next value as m_cnt, which appears only in
        /// trace output to tell instances apart.
        /// </summary>
        static int s_cnt = 0;

        /// <summary>
        /// Field initializers run per instance before the constructor body, so the first instance
        /// gets 0, the next 1, and so on.
        /// </summary>
        int m_cnt = s_cnt++;

        protected override string GetUndoName()
        {
            return "Während des Undos das Überprüfen der 1:1-Zuordnungsbedingung nicht durchführen";
        }

        public NoCheck1_1Zuordnung(DataSourceReference reference, AutoSyncUndo.Mode mode, string actionID)
            : base(mode, actionID)
        {
            AggregationTrace.TraceInformation("NoCheck1_1Zuordnung anlegen: {0} Mode={1}", reference.Caption, mode);
            m_reference = reference;
        }

        /// <summary>
        /// Shared by every instance, with one stack per reference. Example: the flag is true; step
        /// A pushes true and sets false, then step B pushes false. B's enable pops false, then A's
        /// pops true, and the flag is true again.
        /// </summary>
        static Dictionary<DataSourceReference, Stack<bool>> s_replacedValues = new Dictionary<DataSourceReference, Stack<bool>>();

        private Stack<bool> ReplacedValues
        {
            get
            {
                // Without a reference there is no stack. The hooks read this only inside their own
                // null checks.
                if (m_reference == null)
                    return null;

                Stack<bool> replacedValue;
                // A reference's stack is created on first use and kept in the dictionary after
                // that.
                if (!s_replacedValues.TryGetValue(m_reference, out replacedValue))
                {
                    replacedValue = new Stack<bool>();
                    s_replacedValues[m_reference] = replacedValue;
                }

                return replacedValue;

            }
        }

        protected override void DiasableAutoSync()
        {
            AggregationTrace.TraceInformation("NoCheck1_1Zuordnung[{1}]: {0}: UseOneToOneAssignment=false setzen", m_reference.Caption, m_cnt);

            if (m_reference != null)
            {
                // The current value is saved before it is overwritten, so the enable hook can put
                // it back.
                ReplacedValues.Push(m_reference.UseOneToOneAssignment);
                m_reference.UseOneToOneAssignment = false;
            }
        }

        protected override void EnableAutoSync()
        {
            AggregationTrace.TraceInformation("NoCheckEditFromValueUndo[{1}]: {0}: UseOneToOneAssignment: alten Wert wiederherstellen", m_reference.Caption, m_cnt);

            if (m_reference != null)
            {
                try
                {
                    // Pop throws InvalidOperationException on an empty stack, for example when an
                    // enable runs with no earlier disable for this reference.
                    m_reference.UseOneToOneAssignment = ReplacedValues.Pop();
                }
                catch (Exception e)
                {
                    TraceHelper.TraceAndReportError(e, true, true);
                    // After the error is reported, the check is set to disabled.
                    m_reference.UseOneToOneAssignment = false;
                }
            }
        }

        public override void Dispose()
        {
            m_reference = null;
        }
    }
}
