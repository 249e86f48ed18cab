/*
 * Provides a checkable menu command that flips the static EMDocument.DisableEMDocumentVersionCheck
 * flag. The check mark means the version check is active, so it is shown while the flag is false.
 * Switching the check off first asks for confirmation, but switching it back on does not. After
 * each toggle the check state is recomputed and a UI update is requested.
 */
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.UIElements;
using BriveVik.Common.Controls;

using BriveVik.Easymap.App.Doc;



using System.Windows.Forms;
using CheckState = BriveVik.Common.UIElements.CheckState;

namespace BriveVik.Easymap.App.Diagnostics.Commands {
	internal class CommandDisableVersionCheck : Command {
		#region Properties

		public EMDocument Document { get; set; }

		#endregion

		#region Custom Code

		public CommandDisableVersionCheck() : base("Versionsprüfung für Kartenmappen") {
			CheckOnClick = true;
			// Inverted mapping: flag false (check active) gives Checked, flag true gives
			// Unchecked.
			CheckState = (EMDocument.DisableEMDocumentVersionCheck == false) ? CheckState.Checked : CheckState.Unchecked;
		}

		protected override void OnExecute(CommandExecuteArgs executeArgs) {
			// The warning appears only when the check is about to be disabled.
			if(EMDocument.DisableEMDocumentVersionCheck == false) {
				// With no parent window the prompt is skipped and the toggle goes ahead
				// unconfirmed.
				if(executeArgs.GetParentWindow() != null) {
					DialogResult dr = MessageBox.Show(executeArgs.GetParentWindow(), "Wenn Sie die Versionskontrolle für Kartenmappen ausschalten, kann dies unvorhersagbare Folgen beim Laden von neueren Kartenmappen haben.", "Warnung", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
					if(dr == DialogResult.Cancel) {
						return;
					}
				}
			}
			EMDocument.DisableEMDocumentVersionCheck = !EMDocument.DisableEMDocumentVersionCheck;
			CheckState = (EMDocument.DisableEMDocumentVersionCheck == false) ? CheckState.Checked : CheckState.Unchecked;
			FireUpdateUIRequired();
		}

		#endregion
	}
}
