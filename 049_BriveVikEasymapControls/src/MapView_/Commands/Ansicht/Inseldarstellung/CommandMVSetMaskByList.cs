/*
 * Offers a map-view command that sets an island mask from a list. Unlike its sibling commands, it
 * builds the wrapped CommandSetMaskByList from the map container and assigns the resolved area
 * afterwards through the Map property. Its construction arguments carry only the container. Its
 * update adds no condition of its own.
 */
using System.ComponentModel;
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.Controls.MapViewHelper.Inseldarstellung.Commands.MapBased;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.Inseldarstellung
{
	[CommandOrdinal(141)]
	[Category(@"Edit\Insel")]
	public class CommandMVSetMaskByList : MapViewWrappedCommand
	{
		public CommandMVSetMaskByList(IContainer c) : base(c, MapView_Command_Resources.CommandMVSetMaskByList_Text) { }

		protected override string GetXamlImageContent()
		{
			return Properties.Resources.InseldarstellungNachListeXaml;
		}

		protected override Command CreateTemplate()
		{
			GeographicArea ga = MapViewInseldarstellungHelper.GetMapForInseldarstellungCommand(MapContainer);
			// The area is resolved when the template is built and may be null when nothing in the
			// selection chain is a GeographicArea.
			return new CommandSetMaskByList(MapContainer) {Map = ga};
		}
		protected override object[] GetConstructionArgs() { return new object[] {MapContainer}; }

		protected override void OnUpdate()
		{
			base.OnUpdate();
		}
	}
}
