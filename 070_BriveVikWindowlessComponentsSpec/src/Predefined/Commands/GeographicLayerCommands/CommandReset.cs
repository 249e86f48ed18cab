/*
 * Layer-specific variant of the shared reset command, registered under its own name and caption
 * and allowed for multiselect.
 */
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Undo;
using BriveVik.Drawing.Skia;
using BriveVik.Maps.Layout;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.SpecialSupports;
using System.Drawing.Drawing2D;

namespace BriveVik.WindowlessComponents.Special.Predefined.Commands.GeographicLayerCommands
{
	public class CommandReset : Common.Interfaces.CommandReset
	{
		public static string CommandName = "GeographicLayer.ResetAll";

		public CommandReset( Common.Interfaces.IResetable gl ) : base( gl )
		{
			base.Name = CommandName;
			Text =  BriveVik.WindowlessComponents.Special.Properties.Resources.OriginalzustandWiederherstellen;
			SupportsMultiselect = true;
		}


		protected override void OnUpdate( CommandUpdateArgs updateArgs )
		{
			base.OnUpdate( updateArgs );
			// Hides the command whenever the base update disabled it, so a target with nothing to
			// reset shows no entry at all.
			Visible = Visible & Enabled;
		}
	}
}
