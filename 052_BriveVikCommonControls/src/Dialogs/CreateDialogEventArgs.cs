/*
 * Event data that passes a progress dialog to event handlers.
 */
using System;

namespace BriveVik.Common.Controls.Dialogs
	{
	public class CreateDialogEventArgs : EventArgs
		{
		/// <summary>
		/// Public and writable, so handlers may read or assign it.
		/// </summary>
		public ProgressDlg Dialog;
		}
	}
