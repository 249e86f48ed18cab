/*
 * Gives the horizontal text alignments near, center and far readable names by passing the base
 * converter the values and their resource texts in matching order.
 */
using BriveVik.Drawing;
using Res = BriveVik.Common.Graphics.Properties.Resources;

namespace BriveVik.Common.TypeConverter
{
	public class HorizontalStringAlignmentTypeConverter : KlartextTypeConverter
	{
		public HorizontalStringAlignmentTypeConverter()
			: base(
				new object[] 
				{ 
					StringAlignment.Near, 
					StringAlignment.Center, 
					StringAlignment.Far
				},
				new string[] 
				{ 
					Res.HorizontalStringAlignmentNear, 
					Res.HorizontalStringAlignmentCenter, 
					Res.HorizontalStringAlignmentFar 
				}) { }
	}
}
