using System;
using System.Diagnostics;

namespace BriveVik.Common.Interfaces
{
    /// <summary>
    /// Reports the progress of one action in steps (Steps, IncrementCurrentStep) or percentages
    /// (FireProgressChanged) to a handler. Dispose reports the action as finished.
    /// </summary>
    public class ProgressReporter : IDisposable
    {
        // minimum time between two reports of TimeElapsed
        private const int ReportIntervalMilliseconds = 250;

        private readonly ProgressEventHandler m_handler;
        private readonly ProgressEventArgs m_pea;
        private readonly Stopwatch m_watch = Stopwatch.StartNew();
        private long m_lastReport = -ReportIntervalMilliseconds;
        private int m_currentStep;
        private bool m_disposed;

        public ProgressReporter(ProgressEventHandler handler)
        {
            m_handler = handler;
            m_pea = new ProgressEventArgs(this, null);
        }

        public bool CancelSupported { get; set; }

        /// <summary>Number of steps of the action.</summary>
        public int Steps { get; set; }

        /// <summary>
        /// True (and restarted) if enough time passed since the last report; lets loops report only
        /// now and then.
        /// </summary>
        public bool TimeElapsed
        {
            get
            {
                long now = m_watch.ElapsedMilliseconds;
                if (now - m_lastReport < ReportIntervalMilliseconds)
                {
                    return false;
                }
                m_lastReport = now;
                return true;
            }
        }

        /// <summary>Goes to the next step; text null keeps the current text.</summary>
        public void IncrementCurrentStep(string text)
        {
            m_currentStep++;
            float percent = Steps > 0 ? Math.Min(100.0f, 100.0f * m_currentStep / Steps) : 0.0f;
            FireProgressChanged(percent, text, false);
        }

        /// <summary>
        /// Reports the progress; text null keeps the current text. Throws ProgressCanceledException
        /// if a listener cancelled the action.
        /// </summary>
        public void FireProgressChanged(float? percent, string text, bool finished)
        {
            m_pea.Percent = percent;
            if (text != null)
            {
                m_pea.Text = text;
            }
            m_pea.Finished = finished;
            m_pea.CancelSupported = CancelSupported;
            if (m_handler != null)
            {
                m_handler(this, m_pea);
            }
            if (!finished && CancelSupported)
            {
                m_pea.CheckThrowCancelledException();
            }
        }

        public void Dispose()
        {
            if (m_disposed)
            {
                return;
            }
            m_disposed = true;
            m_pea.Percent = 100.0f;
            m_pea.Finished = true;
            if (m_handler != null)
            {
                m_handler(this, m_pea);
            }
        }
    }
}
