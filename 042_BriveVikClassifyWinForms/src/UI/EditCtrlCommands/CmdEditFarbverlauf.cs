/*
 * Lets the user choose a new colour gradient for the edited classification and applies it to the
 * classes. The dialog starts from the current gradient and the current class count, and Cancel
 * leaves everything unchanged.
 */
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Registry;
using BriveVik.Classify.Helper;

namespace BriveVik.Classify.WinForms.UI.EditCtrlCommands
{
	class CmdEditFarbverlauf : EditCtrlCommand
	{
		public CmdEditFarbverlauf(EditCtrl editCtrl) : base(editCtrl)
		{
		}

		public CmdEditFarbverlauf(IContainer c) : base(c)
		{
		}

		protected override string CommandText
		{
			get
			{
				return Command_Resources.CmdNameFarbverlaufBearbeiten;
			}
		}

		protected override string GetXamlImageContent()
		{
			return Common.Resources.Properties;
		}

		protected override bool CalcEnabled()
		{
			if (base.CalcEnabled() == false)
				return false;

			// The command is enabled only when the control edits colours, which is tested as a bit
			// in the EditedFeature flags.
			return (EditCtrl.EditedFeature & EditedFeature.Colors) != 0;
		}

		protected override System.Threading.Tasks.Task OnExecuteAsync(IExecutionContext executionContext)
		{
			using DlgFarbverlauf dlg = new DlgFarbverlauf();
			dlg.Farbverlauf = EditCtrl.Klassifizierung.Farbverlauf;
			dlg.AnzahlFarben = EditCtrl.Klassifizierung.Count;
			if (dlg.ShowDialog(EditCtrl) == DialogResult.Cancel)
				return System.Threading.Tasks.Task.CompletedTask;

			EditCtrl.Klassifizierung.RemoveExplicitColors();
			// Explicit colours are always dropped. Colour effects are kept only if Shift is held
			// when the dialog returns, because ModifierKeys is read after ShowDialog.
			if ((Control.ModifierKeys & Keys.Shift) != Keys.Shift)
				EditCtrl.Klassifizierung.RemoveColorEffects();

			EditCtrl.Klassifizierung.ApplyColors(dlg.Farbverlauf);

			EditCtrl.UpdateKlassen();

			return System.Threading.Tasks.Task.CompletedTask;
		}
	}
}
