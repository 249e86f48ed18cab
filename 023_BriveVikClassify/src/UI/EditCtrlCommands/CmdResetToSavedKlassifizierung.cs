/*
 * Defines the command that resets the classification to its saved state, supplying its localised
 * name and the reset image through the EditCtrlCommand overrides shown here.
 */
using System.ComponentModel;
namespace BriveVik.Classify.UI.EditCtrlCommands
{
	internal class CmdResetToSavedKlassifizierung : EditCtrlCommand
	{
		public CmdResetToSavedKlassifizierung( EditCtrl editCtrl )
			: base( editCtrl )
		{
		}
		public CmdResetToSavedKlassifizierung( IContainer c )
			: base( c )
		{
		}

		protected override string CommandText
		{
			get
			{
				return Command_Resources.CmdNameKlassifizierungZuruecksetzen;
			}
		}

		protected override System.Drawing.Image CommandImage
		{
			get
			{
				return Command_Resources.ResetKlassifizierung;
			}
		}

		protected override void DoCommand()
		{
		}
	}
}
