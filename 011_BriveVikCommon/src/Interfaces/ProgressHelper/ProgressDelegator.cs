/*
 * Forwards a sub step's progress to its owner through one reused ProgressEventArgs, rescaling the
 * percentage and rewriting the text on the way. Reports come either from an attached child's
 * ProgressChanged or from direct calls of RaiseProgressChanged. The owner gets them through its
 * own RaiseProgressChanged when it is an IProgressReporterEx, and otherwise through its
 * ProgressChanged handlers. A cancel set by the owner's listeners flows back into the reporting
 * child's args.
 */
using BriveVik.Common.EventsHandling;

namespace BriveVik.Common.Interfaces.ProgressHelper
{
    /// <summary>
    /// Passes the progress of a sub step (a child IProgressReporter, or calls of
    /// RaiseProgressChanged) on to the owner's progress: the child's percentage is mapped into
    /// ProzentIntervall and the text into FixedText ({0} = the child's text).
    /// </summary>
    public class ProgressDelegator : IProgressReporterEx
    {
        private readonly object m_owner;
        private readonly ProgressEventArgs m_pea;

        public ProgressDelegator(object owner, ProgressEventArgs pea = null, string fixedText = null, ProzentIntervall prozentIntervall = null)
        {
            m_owner = owner;
            // One args object serves every forwarded report, so ActionID stays the same across
            // them and a Cancel set by a listener persists.
            m_pea = pea ?? new ProgressEventArgs(owner, null);
            FixedText = fixedText;
            ProzentIntervall = prozentIntervall ?? new ProzentIntervall(0, 100);
            FinishFlagBehaviour = FinishFlagBehaviours.Automatic;
        }

        public ProzentIntervall ProzentIntervall { get; set; }

        /// <summary>Text shown instead of the child's text; {0} is replaced by the child's text.</summary>
        public string FixedText { get; set; }

        public FinishFlagBehaviours FinishFlagBehaviour { get; set; }

        public void Attach(IProgressReporter child)
        {
            if (child == null)
            {
                return;
            }
            child.ProgressChanged = child.ProgressChanged + new ProgressEventHandler(OnChildProgressChanged);
        }

        public void Detach(IProgressReporter child)
        {
            if (child == null)
            {
                return;
            }
            // Delegate removal matches by target and method, so this new delegate removes the one
            // Attach added; attaching twice forwards each report twice.
            child.ProgressChanged = child.ProgressChanged - new ProgressEventHandler(OnChildProgressChanged);
        }

        private void OnChildProgressChanged(object sender, ProgressEventArgs e)
        {
            RaiseProgressChanged(e);
        }

        public void RaiseProgressChanged(ProgressEventArgs e)
        {
            if (e == null)
            {
                return;
            }
            ProzentIntervall intervall = ProzentIntervall ?? new ProzentIntervall(0, 100);
            // E.g. interval 50..80 and a child at 50% gives 50 + 30 * 50 / 100 = 65; null stays
            // null.
            m_pea.Percent = intervall.GetIntervallProzent(e.Percent);
            if (FixedText != null)
            {
                m_pea.Text = string.Format(FixedText, e.Text);
            }
            else if (e.Text != null)
            {
                m_pea.Text = e.Text;
            }
            // Stays true once any report supported cancelling.
            m_pea.CancelSupported |= e.CancelSupported;
            switch (FinishFlagBehaviour)
            {
                case FinishFlagBehaviours.Automatic:
                    // E.g. a child at 100% inside 0..50 maps to 50, so the owner is not finished
                    // yet.
                    m_pea.Finished = m_pea.Percent.HasValue && m_pea.Percent.Value >= 100.0f;
                    break;
                case FinishFlagBehaviours.PassThrough:
                    m_pea.Finished = e.Finished;
                    break;
                case FinishFlagBehaviours.OnlyLastChildWins:
                    // Only a child whose interval ends at 100 can finish the owner.
                    m_pea.Finished = e.Finished && intervall.Bis >= 100.0f;
                    break;
                case FinishFlagBehaviours.Ignore:
                    break;
            }

            IProgressReporterEx ownerEx = m_owner as IProgressReporterEx;
            IProgressReporter owner = m_owner as IProgressReporter;
            if (ownerEx != null)
            {
                ownerEx.RaiseProgressChanged(m_pea);
            }
            else if (owner != null && owner.ProgressChanged != null)
            {
                owner.ProgressChanged.Fire(m_owner, m_pea);
            }

            // a cancel request of the owner's listeners goes back to the sub step
            if (m_pea.Cancel)
            {
                // m_pea.Cancel is never reset here, so after one request every later report is
                // cancelled as well.
                e.Cancel = true;
            }
        }
    }
}
