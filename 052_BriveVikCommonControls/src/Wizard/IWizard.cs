using System.ComponentModel;
using System;
using System.Drawing;

namespace BriveVik.Common.Controls.Wizard {
	/// <summary>
	/// Interface that describes a wizard's capabilities
	/// </summary>
	public interface IWizard {
		/// <summary>
		/// Title text shown by the wizard on every page.
		/// </summary>
		string Caption { get; set; }
		/// <summary>
		/// Description text, wizard pages may ignore it.
		/// </summary>
		string Description { get; set; }
		/// <summary>
		/// Title of the Wizard.
		/// </summary>
		string Title { get; set; }
		/// <summary>
		/// Icon to be shown by the wizard.
		/// </summary>
		Icon DlgIcon { get; set; }
		/// <summary>
		/// Bitmap to be shown by the wizard.
		/// </summary>
		Image CaptionImage { get; set; }
		/// <summary>
		/// Add the given <see cref="IWizardPage"/> to this wizard as last page.
		/// </summary>
		/// <param name="page">An instance of <see cref="IWizardPage"/> that represents a single page.</param>
		void AddPage(IWizardPage page);
		/// <summary>
		/// Remove the given <see cref="IWizardPage"/> from this wizard. 
		/// </summary>
		/// <param name="page">The instance of <see cref="IWizardPage"/> to be removed.</param>
		/// <exception cref="ArgumentException">If the instance could not be located AND 
		/// the instance does not represent the active page.</exception>
		/// <exception cref="InvalidOperationException">If the active page is to be 
		/// removed without activating at least one more page.</exception>
		void RemovePage(IWizardPage page);

		/// <summary>
		/// Insert the given <see cref="IWizardPage"/> into the collection of pages this wizard
		/// should cycle through at the given index.
		/// </summary>
		/// <param name="page">The instance of <see cref="IWizardPage"/> to be inserted.</param>
		/// <param name="index">The index where the new item should be placed at.</param>
		void InsertPage(IWizardPage page, int index);
		/// <summary>
		/// Returns the <see cref="IWizardPage"/>-instance at the given index.
		/// </summary>
		/// <param name="index">The index to return a Page for</param>
		/// <returns>An <see cref="IWizardPage"/> for the given index.</returns> 
		IWizardPage GetPage(int index);
		/// <summary>
		/// Returns the index for the given <see cref="IWizardPage"/> in the current list of pages or -1 if not found.
		/// </summary>
		/// <returns>The index of the given <see cref="IWizardPage"/> inside the page cycle or -1 if the page could not be found.</returns>
		/// <param name="page">The Page in question</param>
		int GetPageIndex(IWizardPage page);

		/// <summary>
		/// Returns the number of registered pages.
		/// </summary>
		int PageCount { get; }

		/// <summary>
		/// Index into the collection of pages indicating the active page. If the value is -1 no page is active.
		/// </summary>
		int ActiveIndex { get; }
		/// <summary>
		/// Returns the IWizardPage pointer for the previous page unless the current page is the first page, in which case it returns NULL
		/// </summary>
		IWizardPage BackPage { get; }
		/// <summary>
		/// Sets/Gets the IWizardPage pointer for the next page unless the current page is the last page, in which case it returns NULL
		/// </summary>
		IWizardPage NextPage { get; set; }

		/// <summary>
		/// Returns the currently active <see cref="IWizardPage"/>.
		/// </summary>
		IWizardPage ActivePage { get; }

		/// <summary>
		/// Moves forward one page, if possible
		/// </summary>
		bool GoNext();

		/// <summary>
		/// Moves back one page, if possible
		/// </summary>
		bool GoBack();

		/// <summary>
		/// Puts wizard into finished mode and raises <see cref="Finish"/>.
		/// </summary>
		bool GoFinish();

		/// <summary>
		/// Puts wizard into cancel mode and raises <see cref="Cancel"/>.
		/// </summary>
		bool GoCancel();

		/// <summary>
		/// Event to notify clients that the user has pressed the Cancel button.
		/// </summary>
		event EventHandler Cancel;
		/// <summary>
		/// Event to notify clients that the user has pressed the Finish button.
		/// </summary>
		event EventHandler Finish;
	}
}
