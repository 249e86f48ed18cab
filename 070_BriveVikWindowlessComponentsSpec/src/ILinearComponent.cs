/*
 * Describes a component defined by a start point and an end point in float coordinates.
 */
using BriveVik.Drawing;
namespace BriveVik.WindowlessComponents.Special
{
	public interface ILinearComponent
	{
		PointF StartPoint {get;set;}
		PointF EndPoint {get;set;}
	}
}
