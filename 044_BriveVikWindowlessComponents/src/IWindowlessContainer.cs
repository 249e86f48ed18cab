using System.Collections.Generic;
using BriveVik.Common.ComponentModel;

namespace BriveVik.WindowlessComponents
{
	using BriveVik.Drawing;
	using BriveVik.Drawing.Drawing2D;

	using Geometry;

	/// <summary>
	/// Defines the behaviour of a container.
	/// </summary>
	public interface IWindowlessContainer : IWindowlessComponent, ILTContainer
	{
		/// <summary>
		/// Gets the childs.
		/// </summary>
		/// <value>The childs.</value>
		WindowlessComponentCollection Childs { get; }

		/// <summary>
		/// Collects the children that the handler accepts against the polygon at the given
		/// accuracy; the result is a new list the caller owns.
		/// </summary>
		List<WindowlessComponent> GetChildsIn(WindowlessComponent.GetInPolygonHandler handler, PolyPolygonF poly, HitTestAccuracy accuracy);
	}
}
