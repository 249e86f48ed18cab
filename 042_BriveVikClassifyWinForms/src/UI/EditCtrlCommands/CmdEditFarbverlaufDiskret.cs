/*
 * Generates discrete colours for all classes from a brightness and a saturation the user sets in a
 * dialog. Both values are kept in the registry under "DiscreteColors" between runs. The generator
 * then recolours EditCtrl.Klassifizierung, and the class display is refreshed.
 */
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using Res = System.Resources;
using BriveVik.Classify.Helper;
using BriveVik.Common.Registry;

namespace BriveVik.Classify.WinForms.UI.EditCtrlCommands
{
	class CmdEditFarbverlaufDiskret : EditCtrlCommand
	{
		public CmdEditFarbverlaufDiskret(EditCtrl editCtrl) : base(editCtrl)
		{
		}

		public CmdEditFarbverlaufDiskret(IContainer c) : base(c)
		{
		}

		protected override string CommandText
		{
			get
			{
				return Command_Resources.CmdNameDiskreteFarbenBearbeiten;
			}
		}

		protected override string GetXamlImageContent()
		{
			return Command_Resources.DiskreteFarbenXaml;
		}

		protected override bool CalcEnabled()
		{
			if (base.CalcEnabled() == false)
				return false;

			return (EditCtrl.EditedFeature & EditedFeature.Colors) != 0;
		}

		protected override System.Threading.Tasks.Task OnExecuteAsync(IExecutionContext executionContext)
		{
			using DlgDiscreteColors dlg = new DlgDiscreteColors();
			// The registry holds integers from 0 to 255 with 128 as the default. Dividing by 255
			// gives the dialog's 0..1 range, so 128 becomes about 0.502.
			dlg.Helligkeit = (float)Registry.Default.ReadValue("DiscreteColors", "Helligkeit", 128) / 255.0f;
			dlg.Sättigung = (float)Registry.Default.ReadValue("DiscreteColors", "Sättigung", 128) / 255.0f;
			if (dlg.ShowDialog(EditCtrl) != DialogResult.OK)
				return System.Threading.Tasks.Task.CompletedTask;

			// Saving scales back and truncates, so 0.5 is stored as 127 (0.5 × 255 = 127.5).
			Registry.Default.WriteValue("DiscreteColors", "Helligkeit", (int)(dlg.Helligkeit * 255.0f));
			Registry.Default.WriteValue("DiscreteColors", "Sättigung", (int)(dlg.Sättigung * 255.0f));

			DiskreterFarbverlaufGenerator gen = new DiskreterFarbverlaufGenerator();
			gen.Sättigung = dlg.Sättigung;
			gen.Helligkeit = dlg.Helligkeit;
			// Holding Shift keeps existing colour effects; without Shift the generator overwrites
			// them.
			gen.OverwriteEffects = ((Control.ModifierKeys & Keys.Shift) == Keys.Shift) ? false : true;
			gen.AssignColors(EditCtrl.Klassifizierung);

			EditCtrl.UpdateKlassen();

			return System.Threading.Tasks.Task.CompletedTask;
		}
	}
}
