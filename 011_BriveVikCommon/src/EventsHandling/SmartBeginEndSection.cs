/*
 * One-shot begin/end bracket. Activate runs the begin action on first use, and Deactivate runs the
 * end action only if the section was started. State moves from NotStarted to Started to Ended and
 * never goes back, so activating after the end throws.
 */
using System;

namespace BriveVik.Common.EventsHandling
{
    public class SmartBeginEndSection
    {
        #region Constructors

        public SmartBeginEndSection(Action beginAction, Action endAction)
        {
            BeginAction = beginAction;
            EndAction = endAction;
            State = SmartBeginEndSectionStates.NotStarted;
        }

        /// <summary>
        /// Adapts EventHandler callbacks by capturing sender and e in closures. A null handler
        /// leaves its action null, so that step is skipped.
        /// </summary>
        public SmartBeginEndSection(object sender, EventArgs e, EventHandler beginAction, EventHandler endAction)
            : this(null, null)
        {
            if (beginAction != null)
            {
                BeginAction = () => beginAction(sender, e);
            }
            if (endAction != null)
            {
                EndAction = () => endAction(sender, e);
            }
        }

        #endregion

        # region "Properties"

        public Action BeginAction { get; private set; }

        public Action EndAction { get; private set; }

        public SmartBeginEndSectionStates State { get; private set; }

        #endregion

        #region "Methods"
        /// <summary>
        /// Starts Section.
        /// </summary>
        public void Activate()
        {
            if (State == SmartBeginEndSectionStates.Ended)
            {
                throw new InvalidOperationException("432648340: Reactivating SmartBeginEndSection not supported");
            }

            //manche älteren VS-Versionen erlauben initialize nicht doppelt..., also am besten bei dieser Klasse immer sicherstellen, daß erst nach end/dispose nicht mehr reinitialisiert wird
            if (State == SmartBeginEndSectionStates.NotStarted && BeginAction != null)
            {
                BeginAction();
            }
            // Further Activate calls while started change nothing, so BeginAction runs at most
            // once.
            State = SmartBeginEndSectionStates.Started;
        }

        /// <summary>
        /// Ends the current section (if there is one).
        /// </summary>
        public void Deactivate()
        {
            // Deactivate without a prior Activate skips EndAction but still moves the state to
            // Ended, after which Activate throws. A second Deactivate does not run EndAction
            // again.
            if (State == SmartBeginEndSectionStates.Started && EndAction != null)
            {
                EndAction();
            }
            State = SmartBeginEndSectionStates.Ended;
        }

        #endregion
    }
}
