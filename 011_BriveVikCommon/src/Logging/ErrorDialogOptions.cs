using System;
using BriveVik.Common.UIElements;

namespace BriveVik.Common.Logging
{
    /// <summary>
    /// What the error dialog shows and how it behaves; made by
    /// GlobalConfig.Application.CreateErrorDialogOptions and filled in by the caller.
    /// </summary>
    public class ErrorDialogOptions
    {
        public ErrorDialogOptions()
        {
            ShowDetails = true;
            Icon = ErrorDialogIcon.Error;
        }

        /// <summary>
        /// Owner of the dialog; null means the current desktop window.
        /// </summary>
        public IWindow ParentWindow { get; set; }

        /// <summary>
        /// Headline above the error text.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// The error shown.
        /// </summary>
        public Exception Exception { get; set; }

        /// <summary>
        /// Further errors listed in the details.
        /// </summary>
        public Exception[] Exceptions { get; set; }

        /// <summary>
        /// Only an OK button; otherwise the user chooses between continuing and ending the
        /// program.
        /// </summary>
        public bool ShowOkOnly { get; set; }

        /// <summary>
        /// Shows the title alone, without the error message.
        /// </summary>
        public bool ShowTitleOnly { get; set; }

        /// <summary>
        /// Sends an error report (TraceHelper.SendErrorReport) when the dialog is shown.
        /// </summary>
        public bool SendErrorReport { get; set; }

        /// <summary>
        /// Offers the full technical details (environment, exception chain, stacks).
        /// </summary>
        public bool ShowDetails { get; set; }

        /// <summary>
        /// The details are shown encrypted (TraceHelper.EncryptErrorMessage), to be passed on to
        /// the support as they are.
        /// </summary>
        public bool EncryptDetails { get; set; }

        public ErrorDialogIcon Icon { get; set; }
    }
}
