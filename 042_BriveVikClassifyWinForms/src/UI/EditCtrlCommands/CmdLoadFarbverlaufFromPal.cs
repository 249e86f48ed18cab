/*
 * Loads a palette file chosen in a palette browser and applies it as the colours of the edited
 * classification. The browser opens in the common palette folder, and nothing changes unless it is
 * confirmed. Explicit colours are always cleared first, and existing colour effects are kept only
 * while Shift is held.
 */
using System;
using System.ComponentModel;
using BriveVik.Common.CommandSupport;
using System.Windows.Forms;
using BriveVik.Common;

namespace BriveVik.Classify.WinForms.UI.EditCtrlCommands
{
	internal class CmdLoadFarbverlaufFromPal : EditCtrlCommand
	{
		private System.Windows.Forms.OpenFileDialog openFileDialogPal;

		public CmdLoadFarbverlaufFromPal(EditCtrl editCtrl) : base(editCtrl)
		{
			InitializeComponent();
		}

		public CmdLoadFarbverlaufFromPal(IContainer c) : base(c)
		{
			InitializeComponent();
		}

		protected override string CommandText
		{
			get
			{
				return Command_Resources.CmdNameFarbverlaufLaden;
			}
		}

		protected override string GetXamlImageContent()
		{
			return Common.Resources.OpenFile;
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CmdLoadFarbverlaufFromPal));
			this.openFileDialogPal = new System.Windows.Forms.OpenFileDialog();
			// 
			// openFileDialogPal
			// 
			resources.ApplyResources(this.openFileDialogPal, "openFileDialogPal");
			this.openFileDialogPal.RestoreDirectory = true;
		}

		/// <summary>
		/// The command is enabled only when the control edits colours.
		/// </summary>
		protected override bool CalcEnabled()
		{
			if (base.CalcEnabled() == false)
				return false;

			return (EditCtrl.EditedFeature & EditedFeature.Colors) != 0;
		}

		protected override System.Threading.Tasks.Task OnExecuteAsync(IExecutionContext executionContext)
		{
			String filename = null;

			using PalFileBrowserDialog dlg = new PalFileBrowserDialog();
			dlg.Folder = Common.GarlaRio.CommonPaths.PalettePath;

			DialogResult res = dlg.ShowDialog(EditCtrl);
			if (res == DialogResult.OK)
			{
				filename = dlg.SelectedFile;
			}

			// filename stays null unless the dialog returned OK, so this check also covers cancel.
			if (filename == null)
				return System.Threading.Tasks.Task.CompletedTask;

			EditCtrl.Klassifizierung.RemoveExplicitColors();
			if ((Control.ModifierKeys & Keys.Shift) != Keys.Shift)
				EditCtrl.Klassifizierung.RemoveColorEffects();

			EditCtrl.Klassifizierung.LoadPalFile(filename);
			EditCtrl.UpdateKlassen();

			return System.Threading.Tasks.Task.CompletedTask;
		}
	}
}
