using System;
using System.Threading;

namespace BriveVik.Common.Interfaces
{
    /// <summary>
    /// Progress of a running action. One instance is usually reused for all reports of an action;
    /// its ActionID ties them together. A listener sets Cancel to ask the action to stop.
    /// </summary>
    public class ProgressEventArgs : EventArgs
    {
        public ProgressEventArgs(object originalSender, string text)
        {
            OriginalSender = originalSender;
            Text = text;
            ActionID = Guid.NewGuid();
        }

        public ProgressEventArgs(object originalSender, string text, float? percent, bool finished)
            : this(originalSender, text, percent, finished, Guid.NewGuid())
        {
        }

        public ProgressEventArgs(object originalSender, string text, float? percent, bool finished, Guid actionID)

        {
            OriginalSender = originalSender;
            Text = text;
            Percent = percent;
            Finished = finished;
            ActionID = actionID;
        }

        /// <summary>The object that started the action.</summary>
        public object OriginalSender { get; set; }

        public string Text { get; set; }

        /// <summary>0..100, or null if unknown.</summary>
        public float? Percent { get; set; }

        /// <summary>True with the last report of the action.</summary>
        public bool Finished { get; set; }

        /// <summary>Set by a listener to ask the action to stop.</summary>
        public bool Cancel { get; set; }

        /// <summary>True if the action can be cancelled.</summary>
        public bool CancelSupported { get; set; }

        public CancellationTokenSource CancellationTokenSource { get; set; }

        public Guid ActionID { get; set; }

        /// <summary>True shows a running (marquee) bar, false ends it; null leaves the bar as it is.</summary>
        public bool? ProgressMarquee { get; set; }

        /// <summary>
        /// Throws ProgressCanceledException if a listener asked to cancel.
        /// </summary>
        public void CheckThrowCancelledException()
        {
            if (Cancel)
            {
                throw new ProgressCanceledException();
            }
        }
    }
}
