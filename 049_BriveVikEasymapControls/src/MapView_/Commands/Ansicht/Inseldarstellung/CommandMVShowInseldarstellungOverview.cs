/*
 * Offers a map-view command that shows an overview of the island display for the geographic area
 * resolved from the current selection. The area found by MapViewInseldarstellungHelper is handed
 * both to the wrapped CommandShowInseldarstellungOverview and to its construction arguments. The
 * command is disabled whenever no area can be found. Unlike the remove command, it does not
 * require the area to be masked.
 */
using System.ComponentModel;
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.Controls.Dialogs.InseldarstellungOverview;
using BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.Inseldarstellung;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.Inseldarstellung
{
	[CommandOrdinal(143)]
	[Category(@"Edit\Insel")]
	public class CommandMVShowInseldarstellungOverview : MapViewWrappedCommand
	{
		public CommandMVShowInseldarstellungOverview(IContainer c) : base(c, MapView_Command_Resources.CommandMVShowInseldarstellungOverview_Text) { }


		protected override string GetXamlImageContent()
		{
			return Properties.Resources.InseldarstellungUebersichtXaml;
		}

		protected override Command CreateTemplate()
		{
			GeographicArea ga = MapViewInseldarstellungHelper.GetMapForInseldarstellungCommand(MapContainer);
			return new CommandShowInseldarstellungOverview(ga);
		}

		protected override object[] GetConstructionArgs()
		{
			GeographicArea ga = MapViewInseldarstellungHelper.GetMapForInseldarstellungCommand(MapContainer);
			return new object[] {ga};
		}

		protected override void OnUpdate()
		{
			base.OnUpdate();

			GeographicArea ga = MapViewInseldarstellungHelper.GetMapForInseldarstellungCommand(MapContainer);
			// A null area means neither the single selected root nor any parent of the selection
			// target is a GeographicArea, so there is nothing to show.
			if(ga == null)
			{
				Enabled = false;
				return;
			}
		}
	}
}
