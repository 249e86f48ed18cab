using System;

namespace BriveVik.Common.EventsHandling
{
    /// <summary>
    /// Forwards an event to RaisedEvent through an inner listener. The event source holds the inner
    /// listener, and this class holds it only weakly, so subscribing does not keep this class or
    /// its subscribers alive.
    /// </summary>
    public class GenericWeakEventListener<T> where T : EventArgs
    {
        /// <summary>
        /// Der eigentlich Event-Listener wird über eine WeakReference gehalten, um den Garbage-Collector nicht zu blockieren
        /// </summary>
        private WeakReference m_wrInnerWeakListener;

        /// <summary>
        /// Konstruktor
        /// </summary>
        public GenericWeakEventListener()
        {
        }

        /// <summary>
        /// Liefert eine Referenz auf den inneren WeakEventListener - er wird auch automatisch neu erzeugt
        /// </summary>
        private _InnerWeakListener<T> GetInnerWeakListener()
        {
            // The inner listener has no strong owner here, so it can be collected at any time. A
            // fresh one is made when the old one is gone, and handlers handed out earlier then
            // stop forwarding.
            _InnerWeakListener<T> innerListener = m_wrInnerWeakListener == null ? null : (_InnerWeakListener<T>)(m_wrInnerWeakListener.Target);
            if (innerListener == null)
            {
                // The new inner listener is held by a local variable until a delegate is
                // built from it.
                innerListener = new _InnerWeakListener<T>(this);
                m_wrInnerWeakListener = new WeakReference(innerListener);
            }
            // The Target is read once into a local variable, so the GetInnerWeakListener()
            // result is used at once by the callers to build a delegate, which holds the listener
            // strongly.
            return innerListener;
        }

        /// <summary>
        /// Liefert eine EventHandler-Referenz für das Event
        /// </summary>
        public EventHandler<T> EventHandler
        {
            // Each read builds a new delegate, so unsubscribing with a second read of this
            // property removes an equal delegate only while the same inner listener is still
            // alive.
            get { return new EventHandler<T>(GetInnerWeakListener().Handler); }
        }

        /// <summary>
        /// Liefert eine EventHandler-Referenz für das Event (ungetypt, falls T == EventArgs)
        /// </summary>
        public EventHandler EventHandlerUntyped
        {
            get
            {
                // The plain EventHandler signature only fits when T is exactly EventArgs.
                // Otherwise the cast in UntypedHandler could fail.
                if (typeof(T) == typeof(EventArgs))
                {
                    return new EventHandler(GetInnerWeakListener().UntypedHandler);
                }
                else
                {
                    throw new InvalidOperationException("Steht nur für <T>==EventArgs zur Verfügung");
                }
            }
        }

        #region "innere Klasse"

        /// <summary>
        /// Interne Klasse zur Behandlung der Events
        /// </summary>
        private class _InnerWeakListener<S> where S : EventArgs
        {
            /// <summary>
            /// WeakReference auf äußere Klasse
            /// </summary>
            private WeakReference m_wrOuterWeakListener;

            /// <summary>
            /// Konstruktor
            /// </summary>
            public _InnerWeakListener(GenericWeakEventListener<S> outerObj)
            {
                // Held weakly in the other direction too, so neither object keeps the other alive.
                m_wrOuterWeakListener = new WeakReference(outerObj);
            }

            /// <summary>
            /// Liefert die äußere GenericWeakEventListener-Referenz (Target) - geliefert wird null, falls diese nicht mehr über eine starke Referenz gehalten wird.
            /// </summary>
            private GenericWeakEventListener<S> GetOuterGenericWeakEventListener()
            {
                if (m_wrOuterWeakListener == null || !m_wrOuterWeakListener.IsAlive)
                {
                    return null;
                }
                else
                {
                    return (GenericWeakEventListener<S>)(m_wrOuterWeakListener.Target);
                }
            }

            /// <summary>
            /// Event-Handler-Aufruf, der das Event wieder an den äußeren WeakEventListener weiterleitet.
            /// </summary>
            public void Handler(object sender, S e)
            {
                //OuterTarget für Aufruf holen - die innere Methode muß notfalls auch mit OuterTarget==NULL klarkommen
                GenericWeakEventListener<S> outerTarget = GetOuterGenericWeakEventListener();
                // When the outer listener has been collected, the event is dropped silently.
                if (outerTarget != null)
                {
                    outerTarget.RaiseEvent(sender, e);
                }
            }

            public void UntypedHandler(object sender, EventArgs e)
            {
                //OuterTarget für Aufruf holen - die innere Methode muß notfalls auch mit OuterTarget==NULL klarkommen
                GenericWeakEventListener<S> outerTarget = GetOuterGenericWeakEventListener();
                if (outerTarget != null)
                {
                    // The double cast through object compiles for a generic S. It is only reached
                    // when S is EventArgs, because EventHandlerUntyped checks that.
                    outerTarget.RaiseEvent(sender, (S)(object)e);
                }
            }
        }

        #endregion

        /// <summary>
        /// Event, an das der Aufruf des EventHandlers weitergeleitet wird.
        /// </summary>
        public event EventHandler<T> RaisedEvent;

        /// <summary>
        /// Löst das Event aus
        /// </summary>
        protected void RaiseEvent(object sender, T e)
        {
            if (RaisedEvent != null)
            {
                RaisedEvent(sender, e);
            }
        }
    }
}
