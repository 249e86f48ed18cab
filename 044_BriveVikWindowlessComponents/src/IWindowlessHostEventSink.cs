using System;

namespace BriveVik.WindowlessComponents
{
    /// <summary>
    /// WindowlessHost-Klasen können dieses Interface implementieren. Dadurch können sie
    /// Windowsless-Komponenten über Ereignisse auf dem Laufenden halten.
    /// </summary>
    public interface IWindowlessHostEventSink
    {
        /// <summary>
        /// Das Ereignis MaskChanged löst diese Methode aus.
        /// </summary>
        /// <param name="sender">Die Quelle des Ereignisses.</param>
        /// <param name="e">Ein <see cref="EventArgs"/>, der die (leeren) Ereignisdaten enthält.</param>
        void RaiseMaskChangedEvent(object sender, EventArgs e);

        /// <summary>
        /// Das Ereignis MaskChanging löst diese Methode aus.
        /// </summary>
        /// <param name="sender">Die Quelle des Ereignisses.</param>
        /// <param name="e">Ein <see cref="EventArgs"/>, der die (leeren) Ereignisdaten enthält.</param>
        void RaiseMaskChangingEvent(object sender, EventArgs e);
    }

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
