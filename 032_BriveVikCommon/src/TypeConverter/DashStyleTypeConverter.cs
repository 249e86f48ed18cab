/*
 * Gives the five dash styles (solid, dash, dot, dash-dot and dash-dot-dot) readable names by
 * passing the base converter the values and their resource texts in matching order.
 */
using BriveVik.Drawing.Drawing2D;
using Res = BriveVik.Common.Graphics.Properties.Resources;

namespace BriveVik.Common.TypeConverter
{
	public class DashStyleTypeConverter : KlartextTypeConverter
	{
		public DashStyleTypeConverter()
			: base(
				new object[] 
				{ 
					DashStyle.Solid, 
					DashStyle.Dash, 
					DashStyle.Dot, 
					DashStyle.DashDot, 
					DashStyle.DashDotDot, 
				},
				new string[] 
				{ 
					Res.DashStyleSolid, 
					Res.DashStyleDash, 
					Res.DashStyleDot, 
					Res.DashStyleDashDot, 
					Res.DashStyleDashDotDot, 
				}) { }
	}
}
