/*
 * Gives the four line cap styles readable names by passing the base converter the cap values and
 * their resource texts in matching order.
 */
using BriveVik.Drawing.Drawing2D;
using Res = BriveVik.Common.Graphics.Properties.Resources;

namespace BriveVik.Common.TypeConverter
{
	public class LineCapTypeConverter : KlartextTypeConverter
	{
		public LineCapTypeConverter()
			: base(
				new object[] 
				{ 
					LineCap.Round, 
					LineCap.Flat, 
					LineCap.Square, 
					LineCap.Triangle  
				},
				new string[] 
				{ 
					Res.LineCapRound, 
					Res.LineCapFlat, 
					Res.LineCapSquare, 
					Res.LineCapTriangle  
				}) { }
	}
}
