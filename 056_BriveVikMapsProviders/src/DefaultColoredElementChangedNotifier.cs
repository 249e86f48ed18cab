/*
 * Raises ColoredElementChanged whenever the given logical layer, or one of its child components,
 * reports a change of one named property. The old and new values are ignored, so any report for
 * that name fires the event.
 */
using System;
using BriveVik.Common.EventHandlers;

namespace BriveVik.Maps.Providers
{
    public class DefaultColoredElementChangedNotifier : IColoredElementChangedNotifier
    {
        /// <summary>
        /// The property name that triggers the event; it is compared with ==, so matching is
        /// ordinal and case-sensitive.
        /// </summary>
        private string m_propName;

        public DefaultColoredElementChangedNotifier(ILogicalLayer l, string propName)
        {
            m_propName = propName;
            l.ComponentPropertyChanged += new ComponentPropertyChangedEventHandler(l_ComponentPropertyChanged);
            l.ChildComponentPropertyChanged += new ComponentPropertyChangedEventHandler(l_ChildComponentPropertyChanged);
        }

        private void l_ChildComponentPropertyChanged(object child, string property, object oldVal, object newVal)
        {
            if (property == m_propName)
            {
                ColoredElementChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private void l_ComponentPropertyChanged(object child, string property, object oldVal, object newVal)
        {
            if (property == m_propName)
            {
                ColoredElementChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raised with the notifier as sender and empty event args.
        /// </summary>
        public event EventHandler ColoredElementChanged;
    }
}
