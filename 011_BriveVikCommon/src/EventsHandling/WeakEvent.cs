/*
 * Non-generic WeakEvent for plain EventHandler. Its + and - operators delegate to the base
 * operators and cast the result back to WeakEvent.
 */
using System;

namespace BriveVik.Common.EventsHandling
{
    public class WeakEvent : WeakEvent<EventHandler>
    {
        public static WeakEvent operator +(WeakEvent c1, EventHandler c2)
        {
            return (WeakEvent)(object)(((WeakEvent<EventHandler>)c1) + c2);
        }

        public static WeakEvent operator -(WeakEvent c1, EventHandler c2)
        {
            return (WeakEvent)(object)(((WeakEvent<EventHandler>)c1) - c2);
        }
    }
}
