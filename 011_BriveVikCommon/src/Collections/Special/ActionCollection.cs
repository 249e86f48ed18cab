/*
 * Collects actions under a tag, ignores a new action whose tag is already pending, and later runs
 * them by descending priority. ExecuteActions repeats passes until nothing is pending, so actions
 * queued by running actions are picked up in a later pass. Each action is removed from the pending
 * list whether or not it threw. An optional error handler decides whether a failure ends the run.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace BriveVik.Common.Collections.Special
{
    public class ActionCollection
    {
        public void EnqueueAction(Action action, Int32 priority)
        {
            EnqueueAction(null, action, priority);
        }

        [DebuggerDisplay("Tag={Tag}, Priority={Priority}")]
        class _Action
        {
            public String Tag;
            public Action Action;
            public Int32 Priority;
        }

        List<_Action> _outstandingActions;

        public void EnqueueAction(String actionTag, Action action, Int32 priority)
        {
            if (_outstandingActions == null)
            {
                _outstandingActions = new List<_Action>();
            }

            if (String.IsNullOrEmpty(actionTag))
            {
                // Without a tag, the key comes from Deferrer.CreateActionKey, and that key drives
                // the duplicate check below.
                actionTag = Common.Deferrer.CreateActionKey(action);
            }

            // The first action wins: a later one with the same tag is dropped even if its priority
            // or delegate differs.
            if (_outstandingActions.Select(_action => _action.Tag).Contains(actionTag))
            {
                return;
            }

            _outstandingActions.Add(new _Action()
            {
                Tag = actionTag,
                Action = action,
                Priority = priority,
            });
        }

        public void Append(ActionCollection other)
        {
            if (other?._outstandingActions == null)
            {
                return;
            }
            foreach (var action in other._outstandingActions)
            {
                EnqueueAction(action.Tag, action.Action, action.Priority);
            }
        }

        public void ExecuteActions(Action<ErrorHandlerArgs> errorHandler)
        {
            if (_outstandingActions == null)
            {
                return;
            }

            // The ordering query is lazy, so each ToList re-reads the pending list, including
            // actions added during the previous pass. OrderByDescending is stable, so equal
            // priorities run in queue order: priorities 1, 5, 5 run both 5s as queued, then 1.
            var ordered = _outstandingActions.OrderByDescending(_act => _act.Priority);
            List<_Action> orderedList;
            while ((orderedList = ordered.ToList()).Count > 0)
            {
                Int32 startTick = Environment.TickCount;
                System.Diagnostics.Trace.TraceInformation("ActionCollection.ExecuteActions Start");

                foreach (var _action in orderedList)
                {
                    Int32 actionStartTick = Environment.TickCount;
                    try
                    {
                        _action.Action();
                    }
                    catch (Exception x)
                    {
                        if (errorHandler != null)
                        {
                            var args = new ErrorHandlerArgs()
                            {
                                Exception = x,
                            };
                            errorHandler(args);
                            // Setting Cancel in the handler swallows the exception and moves on to
                            // the next action. Otherwise the exception is rethrown, and the
                            // remaining actions of this pass stay queued for a later call.
                            if (!args.Cancel)
                            {
                                throw;
                            }
                        }
                        else
                        {
                            throw;
                        }
                    }
                    finally
                    {
                        // Removal happens after the action runs. While it runs, its own tag still
                        // counts as pending, so queuing that tag again is ignored.
                        _outstandingActions.Remove(_action);
                    }
                    System.Diagnostics.Trace.TraceInformation("ActionCollection.ExecuteAction: {0} {1} ms", 
                        _action.Tag, 
                        Environment.TickCount - actionStartTick);
                }
                System.Diagnostics.Trace.TraceInformation("ActionCollection.ExecuteActions End: {0} ms", Environment.TickCount - startTick);
            }

            _outstandingActions = null;
        }
    }

    public class ErrorHandlerArgs : System.ComponentModel.CancelEventArgs
    {
        public Exception Exception { get; set; }
    }
}
