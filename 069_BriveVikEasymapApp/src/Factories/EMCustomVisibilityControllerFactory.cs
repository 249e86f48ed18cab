/*
 * Supplies a new DisplayRangeSettings as the visibility controller for each component.
 */
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Factories;
using BriveVik.WindowlessComponents.Special.Special;
using DisplayRangeSettings = BriveVik.Easymap.Controls.WindowlessComponents.DisplayRangeSettings;

namespace BriveVik.Easymap.App.Factories
{
	/// <summary>
	/// The default Visibility Controller
	/// </summary>
	internal class EMCustomVisibilityControllerFactory : CustomVisibilityControllerFactory
	{
		/// <summary>
		/// The component passed in is not used, so no two components share one settings instance.
		/// </summary>
		public override ICustomVisibilityController Create(WindowlessComponent wc)
		{
			return new DisplayRangeSettings();
		}
	}
}
