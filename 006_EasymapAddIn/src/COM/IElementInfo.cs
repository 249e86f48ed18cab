/*
 * Describes one element by its index, key, visibility, bounding box and representative point, all
 * read-only.
 */
using System;

namespace Easymap.AddIn.COM
{
	[System.Runtime.InteropServices.ComVisible(true)]
	[System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
	public interface IElementInfo
	{
		int	Index{get;}
		object	Key{get;}
		bool Visible{get;}
		Common.Graphics.RectangleF	BoundingBox{get;}
		Common.Graphics.PointF RepresentativePoint{get;}
	}
}
