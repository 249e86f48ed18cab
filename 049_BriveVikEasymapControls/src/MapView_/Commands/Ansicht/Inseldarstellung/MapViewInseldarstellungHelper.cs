/*
 * Finds the geographic area that the island-display commands act on, starting from the map
 * container's current selection.
 */
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.Inseldarstellung
{
	public static class MapViewInseldarstellungHelper
	{
		public static GeographicArea GetMapForInseldarstellungCommand(this BriveVik.Easymap.Controls.EasyMapContainerCtrl mapContainer)
		{
			// A single selected object whose root value is a GeographicArea wins; with two or more
			// selected objects this branch is skipped even if one of them is an area.
			if(mapContainer.SelectedObjects.Count == 1 && mapContainer.SelectedObjects.RootValue is GeographicArea ga)
			{
				return ga;
			}

			// The walk starts at the selection target itself, so a target that is an area is
			// returned directly, and it ends with null at the top of the parent chain.
			for(var parent = mapContainer.SelectionTarget; parent != null; parent = parent.Parent)
			{
				var ga2 = parent as GeographicArea;
				if(ga2 != null)
				{
					return ga2;
				}
			}

			return null;
		}
	}
}
