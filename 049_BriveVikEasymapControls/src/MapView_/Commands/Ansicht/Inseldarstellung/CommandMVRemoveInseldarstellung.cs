/*
 * Offers a map-view command that removes the island display from a geographic area, and the
 * command is only usable while that area is masked. The area is resolved again through
 * MapViewInseldarstellungHelper each time the template is built, the construction arguments are
 * produced or the state is updated, so each call follows the current selection.
 */
using System.ComponentModel;
using BriveVik.Common.CommandSupport;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Inseldarstellung.Commands.MapBased;

namespace BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.Inseldarstellung
{
	[CommandOrdinal(142)]
	[Category(@"Edit\Insel")]
	public class CommandMVRemoveInseldarstellung : MapViewWrappedCommand
	{
		public CommandMVRemoveInseldarstellung(IContainer c) : base(c, MapView_Command_Resources.CommandMVRemoveInseldarstellung_Text) { }

		protected override string GetXamlImageContent()
		{
			return Properties.Resources.InseldarstellungAufhebenXaml;
		}

		protected override Command CreateTemplate()
		{
			// The resolved area may be null when neither the selection nor any parent of the
			// selection target is a GeographicArea; it is passed on unchanged.
			GeographicArea ga = MapViewInseldarstellungHelper.GetMapForInseldarstellungCommand(MapContainer);
			return new CommandRemoveInseldarstellung(ga);
		}
		protected override object[] GetConstructionArgs()
		{
			GeographicArea ga = MapViewInseldarstellungHelper.GetMapForInseldarstellungCommand(MapContainer);
			return new object[] {ga};
		}

		protected override void OnUpdate()
		{
			base.OnUpdate();
			var ga = MapViewInseldarstellungHelper.GetMapForInseldarstellungCommand(MapContainer);

			// The command is turned off when no area is found or the area is not masked; otherwise
			// the state left by base.OnUpdate stands.
			if(ga == null || !ga.IsMasked)
			{
				Enabled = false;
				return;
			}
		}
	}
}
