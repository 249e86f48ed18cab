/*
 * Detects undo containers left open by comparing the undo manager's current container before and
 * after a bracketed section. ObserveUndo pushes the current container onto one static stack shared
 * by all callers. CheckUndo pops the latest entry and traces an error on mismatch, also displaying
 * it when debug features are on. Both return early while an undo runs or the manager is disabled,
 * so calls must pair under the same conditions.
 */
using BriveVik.Common;
using BriveVik.Common.Logging;
using BriveVik.Undo;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace BriveVik.Easymap.Aggregation.Assignment {
    /// <summary>
    /// Hilfsroutinen zum Erkennen/Vermeiden verwaister UndoContainer
    /// </summary>
    internal static class UndoDebugChecker {
        static Stack<UndoContainer> m_currentUndos = new Stack<UndoContainer>();
        public static void ObserveUndo( UndoManager um ) {
            if( um.UndoInProgress ) return;
            if( !um.Enabled ) return;

            m_currentUndos.Push( um.CurrentUndoContainer );
        }

        public static void CheckUndo( UndoManager um ) {
            if( um.UndoInProgress ) return;
            if( !um.Enabled ) return;

            UndoContainer c = m_currentUndos.Pop();

            // The entry is already popped here, so skipping the comparison for a top-level
            // container still consumes it.
            if( um == null || um.CurrentUndoContainer?.Parent == null ) return;

            if( c != um.CurrentUndoContainer ) {
                var tr = new StackTrace();
                string msg = string.Format( "{2} Fehler im Undostack (Erwartet:{0}, Gefunden:{1})\nStack: {3}",
                        c?.Name,
                        um.CurrentUndoContainer.Name,
                        "112013122011",
                        tr.ToString()
                        );

                Trace.TraceError( msg );
                if( GlobalConfig.DebugFeatures ) {
                    TraceHelper.DisplayError( null, new Exception( msg ), /*canContinue*/ false );
                }
            }
        }
    }
}
