/*
 * Opens the error-message decryption form modally over the parent window and disposes it once the
 * dialog closes.
 */
using System.Windows.Forms;

using BriveVik.Common;
using BriveVik.Common.Logging;

using BriveVik.Common.CommandSupport;

using BriveVik.Easymap.App.Diagnostics.Commands.Forms;


namespace BriveVik.Easymap.App.Diagnostics.Commands
	{
	class CommandDecryptErrorMessage : Command
		{
		public CommandDecryptErrorMessage() : base("Fehlermeldung entschlüsseln") { }

		protected override void OnExecute(CommandExecuteArgs executeArgs)
			{
			using (frmDecryptErrorMessage f = new frmDecryptErrorMessage())
				f.ShowDialog(executeArgs.GetParentWindow());
			}
		}
	}
