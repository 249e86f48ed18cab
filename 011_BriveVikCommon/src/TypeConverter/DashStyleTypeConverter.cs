/*
 * Supplies localized captions for the five dash styles, passing value and caption arrays that pair
 * up by index, so both must keep the same order.
 */
using BriveVik.Common.Chart;
using System.ComponentModel;
using BriveVik.Common.Properties;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Common.TypeConverter
{
	public class DashStyleTypeConverter : KlartextTypeConverter
	{
		public DashStyleTypeConverter()
			: base(new object[]{DashStyle.Solid,DashStyle.Dash,DashStyle.Dot,DashStyle.DashDot,DashStyle.DashDotDot}
			,new string[]{Resources.DashStyleSolid,Resources.DashStyleDash,Resources.DashStyleDot,Resources.DashStyleDashDot,Resources.DashStyleDashDotDot})
		{
		}
	}
}
