/*
 * Resolves a component to a geographic layer: the component itself, or a compound layer's main
 * child, otherwise null.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.WindowlessComponents;


namespace BriveVik.WindowlessComponents.Special.Predefined.Legends.MapLegends.Connectors
{
	public static class Extension
	{
		public static GeographicLayer ToGeographicLayer(this ILTComponent windowlessComponent)
		{
			if(windowlessComponent is GeographicLayer glay)
				return glay;
			if(windowlessComponent is CompoundLayer cl && cl.MainChild is GeographicLayer cglay)
				return cglay;

			return null;
		}

		public static bool IsCompoundMainChildLayer(this WindowlessComponent wc)
		{
			// Safe for null: a null component, or one whose parent is not a compound layer, gives
			// false.
			return wc?.Parent is CompoundLayer cl && cl.MainChild == wc;
		}
	}
}
