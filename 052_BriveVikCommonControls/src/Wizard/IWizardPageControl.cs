using System;
using System.ComponentModel;

namespace BriveVik.Common.Controls.Wizard {
	/// <summary>
	/// This interface describes additional functionality that wizard pages may implement
	/// </summary>
	public interface IWizardPageControl {
		/// <summary>
		/// Methods to notify a page of that it is about to be fired up.
		/// </summary>
		/// <param name="sender">Sender that triggered the event.</param>
		/// <param name="e">EventArgs of the event.</param>
		void FirePageActivating(object sender, EventArgs e);

		/// <summary>
		/// Methods to notify a page of that it is about to get unloaded.
		/// </summary>
		/// <param name="sender">Sender that triggered the event.</param>
		/// <param name="e">CancelEventArgs to indicate success of the switch.</param>
		void FireApply(object sender, CancelEventArgs e);
	}
}
