/*
 * Lets the user pick a palette file and loads it as the colour gradient of the edited
 * classification. The OpenFileDialog is only built to carry the resource-configured filter and
 * title, which are copied into a PalFileBrowserDialog that opens in the palette folder. The
 * command is allowed only while the edited feature includes colour.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
namespace BriveVik.Classify.UI.EditCtrlCommands
{
	internal class CmdLoadFarbverlaufFromPal : EditCtrlCommand
	{
		/// <summary>
		/// Never shown itself: DoCommand reads only its Filter and Title, which come from the
		/// resources.
		/// </summary>
		private OpenFileDialog openFileDialogPal;

		public CmdLoadFarbverlaufFromPal( EditCtrl editCtrl )
			: base( editCtrl )
		{
			InitializeComponent();
		}
		public CmdLoadFarbverlaufFromPal( IContainer c )
			: base( c )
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
		protected override System.Drawing.Image CommandImage
		{
			get
			{
				return Command_Resources.Oeffnen;
			}
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( CmdLoadFarbverlaufFromPal ) );
			this.openFileDialogPal = new System.Windows.Forms.OpenFileDialog();
			// 
			// openFileDialogPal
			// 
			resources.ApplyResources( this.openFileDialogPal, "openFileDialogPal" );
			this.openFileDialogPal.RestoreDirectory = true;
		}

		protected override bool CanDoCommand()
		{
			return ( EditCtrl.EditedFeature & EditedFeature.Color ) != 0;
		}
		protected override void DoCommand()
		{
			string strFilename = null;
			PalFileBrowserDialog dialog = new PalFileBrowserDialog();
			dialog.Filter = this.openFileDialogPal.Filter;
			dialog.Folder = BriveVik.Common.GarlaRio.CommonPaths.PalettePath;
			if( !String.IsNullOrEmpty( this.openFileDialogPal.Title ) )
				dialog.Text = this.openFileDialogPal.Title;

			// A null filename after this block means the user cancelled, which leaves the
			// classification unchanged.
			DialogResult ret = dialog.ShowDialog( this.EditCtrl );
			if( ret == DialogResult.OK )
			{
				strFilename = dialog.SelectedFile;
			}
			// The dialog is disposed before the cancel check, so it is released on both paths.
			dialog.Dispose();
			if( strFilename == null )
				return;
			EditCtrl.Klassifizierung.RemoveExplicitColors();
			// Holding Shift while the command runs keeps the existing colour effects; otherwise
			// they are removed before the palette is loaded.
			if( ( Control.ModifierKeys & Keys.Shift ) != Keys.Shift )
			{
				EditCtrl.Klassifizierung.RemoveColorEffects();
			}
			EditCtrl.Klassifizierung.LoadPalFile( strFilename );
			EditCtrl.UpdateKlassen();
		}
	}
}
