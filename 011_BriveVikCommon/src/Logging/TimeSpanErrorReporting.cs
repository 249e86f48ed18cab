using System;

namespace BriveVik.Common.Logging
{
    /// <summary>
    /// Limits how often an error is reported: IsElapsed is true at the first call and then again
    /// only when the time span has passed since the last true.
    /// </summary>
    public class TimeSpanErrorReporting
    {
        private readonly int m_milliseconds;
        private bool m_started;
        private int m_lastTick;

        /// <param name="milliseconds">Minimum time between two reports.</param>
        public TimeSpanErrorReporting(int milliseconds)
        {
            m_milliseconds = milliseconds;
        }

        public bool IsElapsed()
        {
            lock (this)
            {
                int now = Environment.TickCount;
                // unchecked difference, so the wrap-around of TickCount after 49 days is harmless
                if (m_started && unchecked(now - m_lastTick) < m_milliseconds)
                {
                    return false;
                }
                m_started = true;
                m_lastTick = now;
                return true;
            }
        }
    }
}
