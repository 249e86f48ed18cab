using BriveVik.Common.ComponentModel;

namespace BriveVik.Easymap.Controls.PropertyView
{
    /// <summary>
    /// The ExternalPropertyChangeArgs class encapsulates component events from PropertyGrid instances that pass their change events back to the embedding application.
    /// The default event does not differentiate between the creation and the deletion of objects.
    /// </summary>
    public class ExternalPropertyChangeArgs
    {
        /// <summary>
        /// Konstruktor.
        /// </summary>
        public ExternalPropertyChangeArgs(LTComponentChangedEventArgs innerArgs, bool isDeletedEvent)
        {
            InnerArgs = innerArgs;
            // Starts false on every instance; a handler sets it to true to have the host skip this
            // change.
            Ignore = false;
            IsDeletedEvent = isDeletedEvent;
        }

        public LTComponentChangedEventArgs InnerArgs { get; private set; }

        public bool Ignore { get; set; }

        /// <summary>
        /// Carries the create-versus-delete distinction that the wrapped component event does not
        /// make on its own.
        /// </summary>
        public bool IsDeletedEvent { get; private set; }
    }
}
