/*
 * Undo entry whose DiasableAutoSync override begins a DisableEventsOnVisualOutputListsWrapper for
 * the document, and whose EnableAutoSync override ends the most recent one. Wrappers live in a
 * static stack per document, so nested begin/end calls on one document pair up last-in-first-out.
 */
#region Using directives

using System.Collections.Generic;
using BriveVik.Common.Undo.Special;
using BriveVik.Easymap.App.Doc;
using BriveVik.Undo.Special;

#endregion

namespace BriveVik.Easymap.Aggregation.Assignment;

internal class DisableEventsOnVisualOutputListsUndo(EMDocument doc, AutoSyncUndo.Mode mode, string actionID)
    : AutoSyncUndo(mode, actionID)
{
    private EMDocument m_doc = doc;

    protected override void DiasableAutoSync()
    {
        DisableEventsOnVisualOutputListsWrapper DEVOLW = new DisableEventsOnVisualOutputListsWrapper(m_doc);
        DEVOLW.Begin();
        GetStack().Push(DEVOLW);
    }

    protected override void EnableAutoSync()
    {
        DisableEventsOnVisualOutputListsWrapper X = GetStack().Pop();
        X.End();
        X = null;
    }

    private Stack<DisableEventsOnVisualOutputListsWrapper> GetStack()
    {
        // Creates the document's stack on first use.
        if (!s_wrappers.ContainsKey(m_doc))
        {
            s_wrappers[m_doc] = new Stack<DisableEventsOnVisualOutputListsWrapper>();
        }

        return s_wrappers[m_doc];
    }


    private static Dictionary<EMDocument, Stack<DisableEventsOnVisualOutputListsWrapper>> s_wrappers =
        new Dictionary<EMDocument, Stack<DisableEventsOnVisualOutputListsWrapper>>();

    protected override string GetUndoName()
    {
        return "103623052011";
    }

    public override void Dispose()
    {
        m_doc = null;
    }
}
