using BriveVik.Easymap.App.ControlUI;
using BriveVik.WindowlessComponents;

namespace BriveVik.Easymap.App.Factories.WindowlessComponents
{
	/// <summary>
	/// Factory base for the elements drawn as a headered grid (scale bar, map legends).
	/// </summary>
	public abstract class EMHeaderedGridFactory<ElementType, ControlUIType> : EMElementFactory<ElementType, ControlUIType>
		where ElementType : WindowlessComponent, new()
		where ControlUIType : IControlUI, new()
	{
	}
}
