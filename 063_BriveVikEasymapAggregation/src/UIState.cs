/*
 * Counts nested UI-triggered scopes. TriggeredByUi stays true while calls to SetTriggeredByUi
 * outnumber calls to ResetTriggeredByUi, so the two must be paired. For example, two sets and one
 * reset still report true.
 */
using System;
using System.Windows.Forms;

using LTTimerBase = System.Windows.Forms.Timer;
using BriveVik.Common.Logging;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Aggregation.Layer;
using BriveVik.Maps.Aggregation.Physical;

namespace BriveVik.Easymap.Aggregation
{
    public class UIState
    {
        public Boolean TriggeredByUi { get { return (m_nIsTriggeredByUser > 0); } }
        private Int32 m_nIsTriggeredByUser = 0;

        public void SetTriggeredByUi()
        {
            m_nIsTriggeredByUser++;
        }
        public void ResetTriggeredByUi()
        {
            // There is no lower bound. An unmatched reset makes the count -1, and the next set
            // brings it back to 0, which reports false.
            m_nIsTriggeredByUser--;
        }

    }
}
