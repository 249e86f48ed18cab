/*
 * Undo step that allows editing of a reference's 'From' values in its disable hook and restores
 * the earlier AllowEditFromValues setting in its enable hook. Earlier values go on a per-reference
 * stack in a static dictionary shared by all instances of this class, so nested steps on the same
 * reference restore in reverse order. If the restore fails, the error is reported and editing is
 * set to not allowed.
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
    class NoCheckEditFromValueUndo : AutoSyncUndo
    {
        DataSourceReference m_reference;

        /// <summary>
        /// Static counter. Each new instance takes its next value as m_cnt, which is used only in
        /// trace output.
        /// </summary>
        static int s_cnt = 0;

		/// <summary>
		/// Runs per instance before the constructor body: the first instance gets 0, the second 1,
		/// and so on.
		/// </summary>
		int m_cnt = s_cnt++;

        protected override string GetUndoName()
        {
            return "Während des Undos das Editieren der 'From'-Spalte einer Zuordnung zulassen";
        }

        public NoCheckEditFromValueUndo(DataSourceReference reference, AutoSyncUndo.Mode mode, string actionID)
            : base(mode, actionID)
        {
            AggregationTrace.TraceInformation("NoCheckEditFromValueUndo anlegen: {0} Mode={1}", reference.Caption, mode);
            m_reference = reference;
        }

        /// <summary>
        /// Kept apart from the dictionary in NoCheck1_1Zuordnung. Example: the flag is false; step
        /// A pushes false and sets true, then step B pushes true. B's enable pops true, then A's
        /// pops false, so the flag ends false again.
        /// </summary>
        static Dictionary<DataSourceReference, Stack<bool>> s_replacedValues = new Dictionary<DataSourceReference, Stack<bool>>();

        private Stack<bool> ReplacedValues
        {
            get
            {
                // Without a reference there is no stack. Both hooks check m_reference before using
                // this.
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
            AggregationTrace.TraceInformation("NoCheckEditFromValueUndo[{1}]: {0}: AllowEditFromValues=true setzen", m_reference.Caption, m_cnt);
            
            if (m_reference != null)
            {
                // The current value is saved before it is set to true, so the matching enable hook
                // can restore it.
                ReplacedValues.Push(m_reference.AllowEditFromValues);                
                m_reference.AllowEditFromValues = true;
            }
        }

        protected override void EnableAutoSync()
        {
            AggregationTrace.TraceInformation("NoCheckEditFromValueUndo[{1}]: {0}: AllowEditFromValues: alten Wert wiederherstellen", m_reference.Caption, m_cnt);

			if (m_reference != null)
            {
                try 
                {
                    // Pop throws InvalidOperationException on an empty stack, which happens when
                    // this reference has no earlier disable left to match.
                    m_reference.AllowEditFromValues = ReplacedValues.Pop();
                }
                catch (Exception e)
                {
                    TraceHelper.TraceAndReportError(e, true, true);
                    // The fallback sets editing to not allowed, not back to the value set in the
                    // disable hook.
                    m_reference.AllowEditFromValues = false;
                }
            }
        }

        public override void Dispose()
        {
            m_reference = null;
        }
    }
}
