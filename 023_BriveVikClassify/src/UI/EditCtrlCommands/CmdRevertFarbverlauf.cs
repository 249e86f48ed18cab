/*
 * Reverses the colour gradient of the edited classification and refreshes the classes. The command
 * is visible only while the edited feature includes colour.
 */
using System.ComponentModel;
namespace BriveVik.Classify.UI.EditCtrlCommands
{
	internal class CmdRevertFarbverlauf : EditCtrlCommand
	{
		public CmdRevertFarbverlauf( EditCtrl editCtrl )
			: base( editCtrl )
		{
		}
		public CmdRevertFarbverlauf( IContainer c )
			: base( c )
		{
		}

		protected override string CommandText
		{
			get
			{
				return Command_Resources.CmdNameFarbverlaufUmdrehen;
			}
		}
		protected override System.Drawing.Image CommandImage
		{
			get
			{
				return Command_Resources.FarbverlaufUmdrehen;
			}
		}

		protected override void DoCommand()
		{
			EditCtrl.Klassifizierung.ReverseColors();
			EditCtrl.UpdateKlassen();
		}

		public override bool Visible
		{
			get
			{
				// Without a control the base visibility is used.
				if( this.EditCtrl == null )
					return base.Visible;
				return ( EditCtrl.EditedFeature & EditedFeature.Color ) != 0;
			}
			set
			{
				base.Visible = value;
			}
		}
	}
}
