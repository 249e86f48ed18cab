/*
 * Gives the four line join styles (round, bevel, clipped miter and miter) readable names by
 * passing the values and their resource texts in matching order.
 */
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using Res = BriveVik.Common.Graphics.Properties.Resources;

namespace BriveVik.Common.TypeConverter
{
	public class LineJoinTypeConverter : KlartextTypeConverter
	{
		public LineJoinTypeConverter()
			: base(
				new object[] 
				{ 
					LineJoin.Round, 
					LineJoin.Bevel, 
					LineJoin.MiterClipped,
					LineJoin.Miter   
				},
				new string[] 
				{ 
					Res.LineJoinRound, 
					Res.LineJoinBevel, 
					Res.LineJoinMiterClipped,
					Res.LineJoinMiter   
				}) { }
	}
}
