using BriveVik.Common.ComponentModel;

namespace BriveVik.Easymap.Controls.PropertyView.Internal
{
    /// <summary>
    /// Okay, this class is confusing - it is used within the ExternalPropertyView to decide if it should trigger a properyt change event or not.
    /// There are two kinds of property changes: non buffered that should be immediately applied to the underlying layer or element. And a buffered
    /// version where all changes are accumulated and applied when the property view is closed. The AutoEnterModalModeEventArgs decides when a changed 
    /// property should switch to modal mode (waiting for all changes from the user before they should be submitted to the underlying layer or element).
    /// </summary>
    public class AutoEnterModalModeEventArgs
    {
        /// <summary>
        /// Konstruktor.
        /// </summary>
        /// <param name="innerEventArgs"></param>
        public AutoEnterModalModeEventArgs(LTComponentChangedEventArgs innerEventArgs)
        {
            // SwitchToModalMode stays false until a handler sets it, so by default changes are not
            // buffered.
            InnerEventArgs = innerEventArgs;
        }

        /// <summary>
        /// Cause the emedding application to switch into modal mode buffering all detail property changes.
        /// </summary>
        public bool SwitchToModalMode { get; set; }

        public LTComponentChangedEventArgs InnerEventArgs { get; private set; }
    }
}
