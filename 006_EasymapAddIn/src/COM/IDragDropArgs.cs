/*
 * Carries a drag-and-drop event to COM handlers: point, data, allowed effect and key state are
 * read-only, while the result flags and chosen effect are writable.
 */
namespace Easymap.AddIn.COM
{
	[System.Runtime.InteropServices.ComVisible(true)]
	[System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch )]
	public interface IDragDropArgs 
	{
		bool Catched{get;set;}
		bool Handled{get;set;}
		bool ProcessChilds{get;set;}
		Common.Graphics.PointF	Point{get;}
		Common.DragDropEffects	AllowedEffect{get;}
		object	Data{get;}
		Common.DragDropEffects	Effect{get;set;}
		int	KeyState{get;}
	}
}
