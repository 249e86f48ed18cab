/*
 * Creates geometry values for script callers and exposes four coordinate system identifiers as
 * read-only strings.
 */
namespace Easymap.AddIn.COM
{
	[System.Runtime.InteropServices.ComVisible(true)]
	[System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch )]
	public interface ICommonFactory 
	{
		Common.Graphics.RectangleF CreateRectangleF();
		Common.Graphics.PointF CreatePointF();
		Common.Graphics.PointArray CreatePointArray();
		string CoordinateSystemWGS84{get;}
		string CoordinateSystemGK3{get;}
		string CoordinateSystemLT{get;}
		string CoordinateSystemPseudoMercator{get;}
	}
}
