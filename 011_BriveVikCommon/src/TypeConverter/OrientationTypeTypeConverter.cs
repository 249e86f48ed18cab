/*
 * Offers the two orientations with localized captions, passing value and caption arrays that pair
 * by position.
 */
using System.ComponentModel;


using BriveVik.Drawing;
using BriveVik.Common.Properties;

namespace BriveVik.Common.TypeConverter
{
	public class OrientationTypeTypeConverter : KlartextTypeConverter
	{
		public OrientationTypeTypeConverter()
			: base(new object[]{Orientation.Horizontal,Orientation.Vertical}
			,new string[]{Resources.OrientationTypeHorizontal,Resources.OrientationTypeVertical})
		{
		}
	}
}
