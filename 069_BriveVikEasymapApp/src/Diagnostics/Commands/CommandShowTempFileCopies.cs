/*
 * Shows a dialog listing the temporary file copies that FileCopyManager currently tracks. The list
 * is turned into an array when the command runs, so the grid shows that moment's set of copies.
 */
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Controls.Wizard.Special;
using System.Linq;
using System.Windows.Forms;

namespace BriveVik.Easymap.App.Diagnostics.Commands
{
	internal class CommandShowTempFileCopies : Command
	{
		#region construction
		public CommandShowTempFileCopies()
			: base("Temporäre Dateikopien anzeigen...")
		{
		}
		#endregion
		#region Command overrides
		protected override void OnExecute(CommandExecuteArgs executeArgs)
		{
			WizardDialog wd = new WizardDialog();
			// A single grid page; the array gives the grid a fixed row set, and Fill stretches the
			// columns across the dialog width.
			wd.Pages.Add(new PageGrid() { Grid = { DataSource = BriveVik.Common.IO.FileCopyManager.EnumTempFiles.ToArray(), AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill } });

			wd.WizardMode = WizardModes.Wizard;
			wd.SetShowCloseOnly();

			wd.ApplyPageImage = false;
			wd.ApplyPageCaption = false;
			wd.ApplyPageDescription = false;
			wd.UsePageCaptionAsTitle = true;
			wd.Caption = "Übersicht der aktuellen temporären Kopien";
			wd.Description = "EasyMap muss gewissen Dateien temporär kopieren, um darauf zugreifen zu können. Diese Dateien werden beim Beenden des Programms geschlossen";
			// Opened with the command's parent window as owner; each execution builds a new
			// dialog.
			wd.Show(executeArgs.GetParentWindow());
		}
		#endregion
	}
}
