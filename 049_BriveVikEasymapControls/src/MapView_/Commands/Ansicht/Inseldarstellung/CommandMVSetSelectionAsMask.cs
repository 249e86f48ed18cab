/*
 * Offers a map-view command that uses the current selection as the island mask of the enclosing
 * geographic area. The area is resolved through MapViewInseldarstellungHelper both for the wrapped
 * command and for its construction arguments. The update step also requires that the selection
 * target be a layer inside that area.
 */
using System.ComponentModel;
using BriveVik.Common.CommandSupport;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Inseldarstellung.Commands.MapBased;

namespace BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.Inseldarstellung
{
	[CommandOrdinal(140)]
	[Category(@"Edit\Insel")]
	public class CommandMVSetSelectionAsMask : MapViewWrappedCommand
	{
		public CommandMVSetSelectionAsMask(IContainer c) : base(c, MapView_Command_Resources.CommandMVSetSelectionAsMask_Text) { }

		protected override string GetXamlImageContent()
		{
			return Properties.Resources.InseldarstellungMarkierteXaml;
		}

		protected override Command CreateTemplate()
		{
			GeographicArea ga = MapViewInseldarstellungHelper.GetMapForInseldarstellungCommand(MapContainer);
			return new CommandSetSelectionAsMask(ga);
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
			// The selection target must itself be a GeographicLayer; any other kind of target, or
			// no target, disables the command.
			GeographicLayer layer = MapContainer.SelectionTarget as GeographicLayer;
			// IsChildOf ties the layer to the area found by the helper, so a layer selected
			// outside that area cannot become its mask.
			if (layer == null || !layer.IsChildOf(ga))
			{
				Enabled = false;
				return;
			}
		}
	}
}
