/*
 * Passes Changed events of masks on to subscribers of MaskChanged through the base listener.
 * Attach and Detach hook the base class's untyped handler onto a mask, null masks are ignored, and
 * MaskChanged subscriptions go to the base RaisedEvent.
 */
using BriveVik.Common.EventsHandling;
using System;

namespace BriveVik.Maps.Providers.Masks
{
    public class MaskChangeWeakListener : GenericWeakEventListener<EventArgs>
    {
        public void Attach(IMask m)
        {
            if (m != null)
                m.Changed += base.EventHandlerUntyped;
        }

        public void Detach(IMask m)
        {
            if (m != null)
                m.Changed -= base.EventHandlerUntyped;
        }

        public event EventHandler<EventArgs> MaskChanged
        {
            add { RaisedEvent += value; }
            remove { RaisedEvent -= value; }
        }
    }
}
