/*
 * Gives dispatch clients read-write access to a brush's two colors, brush type, hatch settings and
 * linear gradient settings.
 */
namespace Easymap.AddIn.COM
{
	[System.Runtime.InteropServices.ComVisible(true)]
	[System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch )]
	public interface IBrush
	{
		#region Brush

		/// <summary>
		/// Each of the two colors can be reached three ways: as an ARGB integer, as a
		/// System.Drawing.Color and as an HTML color string.
		/// </summary>
		int	ARGBColor1{get;set;}
		int	ARGBColor2{get;set;}
		Common.Graphics.BrushTypeEnum BrushType{get;set;}
		System.Drawing.Color	Color1{get;set;}
		System.Drawing.Color	Color2{get;set;}
		Common.Graphics.HatchStyle	HatchStyle{get;set;}
		float	HatchWidth{get;set;}
		string	HTMLColor1{get;set;}
		string	HTMLColor2{get;set;}
		Common.Graphics.LinearGradientMode	LinearGradientMode{get;set;}
		Common.Graphics.RectangleF LinearGradientRectangle{get;set;}


		#endregion

	}
}
