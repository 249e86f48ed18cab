using System;

namespace BriveVik.WindowlessComponents
{

    /// <summary>
    /// Extensions zu IWindowlessHost für die Unterstützung von IWindowlessHostEventSink.
    /// </summary>
    public static class WindowlessHostEventSinkHelper
    {
        /// <summary>
        /// Wird RaiseMaskChangedEvent aufgerufen, wenn host die Methode unterstützt.
        /// </summary>
        /// <param name="host"></param>
        /// <param name="sender"></param>
        public static void TryRaiseMaskChangedEvent(this IWindowlessHost host, object sender)
        {
            // Hosts that do not implement the sink are skipped silently; the event is optional.
            IWindowlessHostEventSink sink = host as IWindowlessHostEventSink;
            if (sink != null)
            {
                sink.RaiseMaskChangedEvent(sender, EventArgs.Empty);
            }
        }
        /// <summary>
        /// Wird RaiseMaskChangingEvent aufgerufen, wenn host die Methode unterstützt.
        /// </summary>
        /// <param name="host"></param>
        /// <param name="sender"></param>
        public static void TryRaiseMaskChangingEvent(this IWindowlessHost host, object sender)
        {
            // Same rule as above: no sink means no notification and no error.
            IWindowlessHostEventSink sink = host as IWindowlessHostEventSink;
            if (sink != null)
            {
                sink.RaiseMaskChangingEvent(sender, EventArgs.Empty);
            }
        }
    }

}
