using BriveVik.Easymap.App.ControlUI;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.App.Factories.WindowlessComponents
{
	/// <summary>
	/// Factory base for raster layers: they go into a map (geographic area) only.
	/// </summary>
	public abstract class RasterLayerFactory<ElementType, ControlUIType> : EMElementFactory<ElementType, ControlUIType>
		where ElementType : WindowlessComponent, new()
		where ControlUIType : IControlUI, new()
	{
		public override bool CanInsertInto(WindowlessContainer ce)
		{
			return ce is GeographicArea;
		}
	}
}
