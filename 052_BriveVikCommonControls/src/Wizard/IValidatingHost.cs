using System.ComponentModel;

namespace BriveVik.Common.Controls.Wizard {
    /// <summary>
    /// Interface for pages waiting for a return value from try to switch to a new page.
    /// </summary>
    public interface IValidatingHost {
        /// <summary>
        /// Event to consumer to have a way to check to see if the wizard is able to 
        /// move to the next page.
        /// </summary>
        event System.ComponentModel.CancelEventHandler ValidatingPage;

        /// <summary>
        /// just *Checks* that all active Controls are valid. It is abstracted so that 
        /// you could use a finer grain design where you can do things other then just
        /// block a page change. Maybe activate some block action or disable something 
        /// else or inform the user etc..
        /// </summary>
        /// <param name="messageAllowed">true if the message about invalid controls is allowed.</param>
        /// <returns>True if the client allows a page switch, false otherwise.</returns>
        bool ValidatePage(bool messageAllowed);
    }
}
