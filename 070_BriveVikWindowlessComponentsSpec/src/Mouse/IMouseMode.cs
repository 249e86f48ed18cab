using System;
using System.Windows.Forms;

namespace BriveVik.WindowlessComponents.Special.Mouse
{
    
    /// <summary>
    /// Beschreibt den Modus, in den versetzt wird, wenn ein non-Hover-Tool gewählt wird.
    /// </summary>
    public interface IMouseMode : IMessageConsumer, System.IDisposable
    {
        /// <summary>
        /// Der Cursor, der angezeigt wird.
        /// </summary>
        Cursor Cursor { get; }

        /// <summary>
        /// Raised when the mode ends, so the manager can switch to another mode.
        /// </summary>
        event EventHandler Finished;
    }

    /// <summary>
    /// For mouse modes that can end themselves without a mouse click.
    /// </summary>
    public interface IMouseModeSupportsFinish
    {
        /// <summary>
        /// Provides the possibility to exit the modus by
        /// special conditions undependend from mouse clicks.
        /// </summary>
        /// <param name="cancel">
        /// False: Normal finish
        /// True: Something went wrong and the modus decided
        /// to terminate itself
        /// </param>
        void FinishMode(bool cancel);

        /// <summary>
        /// Tells the Mousemanager, if the modus should be reset
        /// to the default modus, if FinishMode() is called. The flag
        /// will be reset by the mousemanager after resetting the
        /// default modus. 
        /// </summary>
        bool RestoreDefaultModeOnFinish { get; set; }
    }

}
