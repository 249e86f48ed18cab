/*
 * Saves the colour gradient of the edited classification as a palette file. The save dialog opens
 * in the palette folder with a name suggested from the control's description, and the control's
 * FileDialogExtender, if any, is switched on only while the dialog is open. The command is allowed
 * only while the edited feature includes colour.
 */
using System.Windows.Forms;
using System.ComponentModel;
using BriveVik.Common.Controls.Dialogs;
namespace BriveVik.Classify.UI.EditCtrlCommands
{
	internal class CmdSaveFarbverlaufAsPal : EditCtrlCommand
	{
		private SaveFileDialog saveFileDialogPal;

		public CmdSaveFarbverlaufAsPal( EditCtrl editCtrl )
			: base( editCtrl )
		{
			InitializeComponent();
		}
		public CmdSaveFarbverlaufAsPal( IContainer c )
			: base( c )
		{
			InitializeComponent();
		}

		protected override string CommandText
		{
			get
			{
				return Command_Resources.CmdNameFarbverlaufSpeichern;
			}
		}
		protected override System.Drawing.Image CommandImage
		{
			get
			{
				return Command_Resources.Speichern;
			}
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( CmdSaveFarbverlaufAsPal ) );
			this.saveFileDialogPal = new System.Windows.Forms.SaveFileDialog();
			// 
			// saveFileDialogPal
			// 
			resources.ApplyResources( this.saveFileDialogPal, "saveFileDialogPal" );
			this.saveFileDialogPal.RestoreDirectory = true;
		}

		protected override bool CanDoCommand()
		{
			return ( EditCtrl.EditedFeature & EditedFeature.Color ) != 0;
		}

		protected override void DoCommand()
		{
			FileDialogExtender fileDialogExtender = EditCtrl.GetFileDialogExtender();
			if( fileDialogExtender != null )
			{
				fileDialogExtender.Enabled = true;
				fileDialogExtender.DialogViewType = FileDialogExtender.DialogViewTypes.FocusAningAndDisableMapping |
					FileDialogExtender.DialogViewTypes.ResolveShellLinks |
					FileDialogExtender.DialogViewTypes.VirtualFileSystem;
			}
			saveFileDialogPal.InitialDirectory = BriveVik.Common.GarlaRio.CommonPaths.PalettePath;
			saveFileDialogPal.RestoreDirectory = true;
			if( this.EditCtrl != null && !string.IsNullOrEmpty( EditCtrl.Description ) )
			{
				// For example, a description containing a slash becomes a name with an underscore
				// in its place and ".pal" appended.
				this.saveFileDialogPal.FileName = BriveVik.Common.Strings.FilenameHelper.ReplaceInvalidCharacters( EditCtrl.Description, "_" ) + ".pal";
			}
			try
			{
				if( this.saveFileDialogPal.ShowDialog( this.EditCtrl ) != System.Windows.Forms.DialogResult.OK )
					return;
			}
			finally
			{
				// Switched off in finally so the extender is disabled even when the dialog is
				// cancelled or throws.
				if( fileDialogExtender != null )
					fileDialogExtender.Enabled = false;
			}
			// Reached only after OK, so FileName holds the chosen path.
			EditCtrl.Klassifizierung.SavePalFile( saveFileDialogPal.FileName );
		}
	}
}
