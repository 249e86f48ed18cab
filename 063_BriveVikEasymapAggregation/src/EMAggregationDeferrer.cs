/*
 * Defers an action, using the document's own initial-action queue when it has one and the global
 * deferrer otherwise, and passes the priority to either as an integer.
 */
using System;

using BriveVik.Common;
using BriveVik.Common.Logging;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls;

namespace BriveVik.Easymap.Aggregation
{
    public static class EMAggregationDeferrer
    {
        public static void EnqueueDeferredAction(EMDocument doc, Action action, BriveVik.Common.Deferrer.Priority priority = default(BriveVik.Common.Deferrer.Priority))
        {
            TraceHelper.Assert(doc != null);
            // The null-conditional sends a null document, which only trips the assert, to the
            // global queue.
            if (doc?.InitialActions == null)
                BriveVik.Common.Deferrer.EnqueueDeferredAction(action, (Int32)priority);
            else
                doc.InitialActions.EnqueueAction(action, (Int32)priority);
        }
    }
}
