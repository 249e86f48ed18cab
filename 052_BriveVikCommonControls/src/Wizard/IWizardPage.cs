using System.ComponentModel;
using System;
using System.Drawing;

namespace BriveVik.Common.Controls.Wizard {
	/// <summary>
	/// Interface that describes a wizard page's capabilities
	/// </summary>
	public interface IWizardPage {
		/// <summary>
		/// The Can members say whether a navigation button is enabled, the Show members whether it
		/// is visible at all. The wizard reads them again after Changed is raised, so a page that
		/// alters one should raise Changed or the buttons stay stale.
		/// </summary>
		bool CanNext { get; set; }
		bool ShowNext { get; set; }
		bool CanBack { get; set; }
		bool ShowBack { get; set; }
		bool CanCancel { get; set; }
		bool ShowCancel { get; set; }
		bool CanFinish { get; set; }
		bool ShowFinish { get; set; }

		/// <summary>
		/// Used by the WizardForm to give the Page-Implementation a chance to veto.<br></br>
		/// Usually you may refuse to change a page if something is invalid.
		/// </summary>
		bool Next();

		/// <summary>
		/// Like Next, returning false vetoes the move back to the previous page.
		/// </summary>
		bool Back();

		/// <summary>
		/// Returning false vetoes cancelling, so the wizard stays open.
		/// </summary>
		bool Cancel();

		/// <summary>
		/// Returning false vetoes finishing, so the wizard stays on this page.
		/// </summary>
		bool Finish();

		/// <summary>
		/// Called when this page becomes the active page of its ParentWizard.
		/// </summary>
		void Activate();

		/// <summary>
		/// Text displayed in the caption area on top of the wizard dialog (if enabled).
		/// </summary>
		string Caption { get; set; }

		/// <summary>
		/// Text used as page description. The wizard form should display the text below Caption, with less emphasis.
		/// </summary>
		string Description { get; set; }

		/// <summary>
		/// Image displayed next to Caption at the right side.
		/// </summary>
		Image CaptionImage { get; set; }

		/// <summary>
		/// The wizard object this page currently belongs to. This property is used
		/// by IWizard implementations during page operations.<br></br>
		/// <b>Please note</b> : a page should be allowed to be only in one instance of a Wizard at one time.
		/// </summary>
		IWizard ParentWizard { get; set; }

		///<summary>
		///Event to notifiy WizardForms that have subscribed to this IWizardPage
		/// that things have changed and the dialog should reinquire all the <see href="Can...//Show...">values</see>.
		///</summary>
		event EventHandler Changed;

		///<summary>
		/// Event to notify the dialog that on the next window focus it should check for a Next, Back, etc...
		///</summary>
		event EventHandler NextPressed;

		///<summary>
		///Event to notify the dialog that on the next window focus it should check for a Back, etc...
		///</summary>
		event EventHandler BackPressed;

		///<summary>
		///Event to notify the dialog that on the next window focus it should check for a Cancel, etc...
		///</summary>
		event EventHandler CancelPressed;

		///<summary>
		///Event to notify the dialog that on the next window focus it should check for a Finish, etc...
		///</summary>
		event EventHandler FinishPressed;
	}
}
