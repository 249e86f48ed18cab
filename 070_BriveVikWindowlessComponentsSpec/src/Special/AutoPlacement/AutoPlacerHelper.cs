/*
 * Feeds a container's components to an AutoPlacer, choosing the AddComponents overload by the
 * container's concrete kind; with respectSelection set, it passes only what
 * DefaultAutoPlacerSelections picks.
 */
using BriveVik.Common.Collections.GenericBinaryTree;

namespace BriveVik.WindowlessComponents.Special.Special.AutoPlacement
{
	public static class AutoPlacerHelper
	{
		/// <summary>
		/// Hinzufügen der Elemente eines IWindowlessContainer 
		/// </summary>
		public static bool AddComponentsToAutoPlacer(AutoPlacer ap, WindowlessContainer wcon2, bool respectSelection)
		{
			// GeographicLayer is tested before IVirtualChildProvidingLayer, so a container that is
			// both takes the geographic path.
			if (respectSelection)
			{
				if (wcon2 is Predefined.GeographicLayer)
				{
					ap.AddComponents(DefaultAutoPlacerSelections.GetSelection((Predefined.GeographicLayer)wcon2));
				}
				else if (wcon2 is Predefined.IVirtualChildProvidingLayer)
				{
					ap.AddComponents(DefaultAutoPlacerSelections.GetSelection((Predefined.IVirtualChildProvidingLayer)wcon2));
				}
				else if (wcon2 != null)
				{
					ap.AddComponents(DefaultAutoPlacerSelections.GetSelection(wcon2));
				}
				else
					return false;
			}
			else
			{
				if (wcon2 is Predefined.GeographicLayer)
				{
					ap.AddComponents((Predefined.GeographicLayer)wcon2);
				}
				else if (wcon2 is Predefined.IVirtualChildProvidingLayer)
				{
					ap.AddComponents((Predefined.IVirtualChildProvidingLayer)wcon2);
				}
				else if (wcon2 != null)
				{
					ap.AddComponents(wcon2);
				}
				else
					return false;
			}
			// True means components were handed over; false comes only from a null container, and
			// then the AutoPlacer is left untouched.
			return true;
		}
	}
}
