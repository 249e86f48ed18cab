/*
 * Lets a handler receive ListChanged events from an IBindingList without the list keeping the
 * handler's object alive. The list holds this listener through its subscribed delegate, but the
 * listener holds the handler's target only through a WeakReference. On each event the listener
 * rebuilds the handler delegate, or detaches itself once the target has been collected. Attach,
 * Detach and Dispose all route through the shared m_BindingList field.
 */
using System;


using System.ComponentModel;
using System.Reflection;

namespace BriveVik.Data.Common
{
    /// <summary>
    /// Klasse, die einen WeakRefererence-Event-Handler enthält
    /// </summary>
    public class BindingListEventListener:IDisposable
    {
        /// <summary>
        /// List currently subscribed to; null while detached, so Detach and Dispose can be called
        /// repeatedly.
        /// </summary>
        protected IBindingList m_BindingList;
     
        /// <summary>
        /// Weak target plus m_Method describe an instance handler; both stay null when the handler
        /// is static or null.
        /// </summary>
        protected  WeakReference m_Reference;
        private MethodInfo m_Method;
        private ListChangedEventHandler m_StaticHandler;
        /// <summary>
        /// Erstellt einen Event-Listener auf einen Event-Handler. 
        /// </summary>
        public BindingListEventListener(ListChangedEventHandler handler)
        {
            // An instance handler is split into a weak target and a method so the subscriber can
            // be collected; a static or null handler has no target and is kept as is.
            if (handler != null && handler.Target != null)
            {
                m_Reference = new WeakReference(handler.Target);
                m_Method = handler.Method;
            }
            else
            {
                m_StaticHandler = handler;
            }
        }

        public BindingListEventListener(ListChangedEventHandler handler, IBindingList bindingList)
            : this(handler)
        {
            Attach(bindingList);
        }

        public void Attach(IBindingList bindingList)
        {
            // Unsubscribing first keeps each listener attached to at most one list.
            Detach();
            this.InternalAttach(bindingList);

            m_BindingList = bindingList;
        }

        public void Detach()
        {
            this.InternalDetach(m_BindingList);
            m_BindingList = null;
        }

        protected void InternalAttach(IBindingList bindingList)
        {
            if (bindingList == null)
            {
                return;
            }
            bindingList.ListChanged += new ListChangedEventHandler(bindingList_ListChanged);
        }

        protected void InternalDetach(IBindingList bindingList)
        {
            if (bindingList == null)
            {
                return;
            }
            // Removal works because a new delegate with the same target and method compares equal
            // to the one added.
            bindingList.ListChanged -= new ListChangedEventHandler(bindingList_ListChanged);
        }

        private void bindingList_ListChanged(object sender, ListChangedEventArgs e)
        {
            if (m_StaticHandler != null)
            {
                m_StaticHandler(sender, e);
                return;
            }
            object target = m_Reference == null ? null : m_Reference.Target;
            // A collected subscriber makes the listener unsubscribe itself; a null handler also
            // ends up here on the first event.
            if (target == null)
            {
                this.Dispose();
                return;
            }

            // Rebuilt per event so no strong reference to the target survives between events.
            ListChangedEventHandler handler = (ListChangedEventHandler)Delegate.CreateDelegate(typeof(ListChangedEventHandler), target, m_Method);
            handler(sender, e);
        }

        #region IDisposable-Member

        /// <summary>
        /// Alle Referenzen freigeben
        /// </summary>
        public void Dispose()
        {
            Detach();
        }

        #endregion
    }
}
