using System.ComponentModel;

namespace BriveVik.Common.Controls.Wizard {
    /// <summary>
    /// Interface for pages waiting for a return value from try to switch to a new page.
    /// </summary>
    public interface IValidatingClient: IValidatingHost {
        /// <summary>
        /// This member must be called inside OnClickedXYZ() event handlers of the IWizardPage
        /// implementation. If you decide not to support the ValidatingPage event, you may
        /// use a NOP Method. Example: public void FireValidatingPage(object sender, CancelEventArgs e){}
        /// </summary>
        /// <param name="sender">The object triggering the validating event.</param>
        /// <param name="e">The CancelEventArgs to collect the cancel status.</param>
        void FireValidatingPage(object sender, CancelEventArgs e);
    }
}
