/*
 * Declares Transform and Retransform for COM clients, each overloaded to take and return either a
 * PointF or a RectangleF.
 */
namespace Easymap.AddIn.COM {
    using Easymap.AddIn.Common;
	using Easymap.AddIn.Common.Graphics;
	using System.Runtime.InteropServices;

	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IProjection {
		PointF Transform(PointF pt);
		PointF Retransform(PointF pt);
		RectangleF Transform(RectangleF rect);
		RectangleF Retransform(RectangleF rect);
    }
}
