/*
 * Gives horizontal and vertical orientation readable names by passing the values and their
 * resource texts in matching order.
 */
using BriveVik.Drawing;
using Res = BriveVik.Common.Graphics.Properties.Resources;

namespace BriveVik.Common.TypeConverter
{
	public class OrientationTypeTypeConverter : KlartextTypeConverter
	{
		public OrientationTypeTypeConverter()
			: base(
				new object[] 
				{ 
					Orientation.Horizontal, 
					Orientation.Vertical
				},
				new string[] 
				{ 
					Res.OrientationTypeHorizontal, 
					Res.OrientationTypeVertical
				}) { }
	}
}
