/*
 * Gives anchor settings readable names by passing the base converter nine values and their
 * resource texts in matching order. These include the four corner combinations and None, which is
 * shown with the centered text.
 */
using BriveVik.Drawing;
using Res = BriveVik.Common.Graphics.Properties.Resources;

namespace BriveVik.Common.TypeConverter
{
	public class AnchorStylesTypeConverter : KlartextTypeConverter
	{
		public AnchorStylesTypeConverter()
			: base(
				new object[] { AnchorStyles.Left, AnchorStyles.Right, AnchorStyles.Top, AnchorStyles.Bottom, AnchorStyles.Left | AnchorStyles.Top, AnchorStyles.Left | AnchorStyles.Bottom, AnchorStyles.Right | AnchorStyles.Top, AnchorStyles.Right | AnchorStyles.Bottom, AnchorStyles.None },
				new string[] { Res.AnchorStylesLeft, Res.AnchorStylesRight, Res.AnchorStylesAbove, Res.AnchorStylesBelow, Res.AnchorStylesLeftAbove, Res.AnchorStylesLeftBelow, Res.AnchorStylesRightAbove, Res.AnchorStylesRightBelow, Res.AnchorStylesCentered }) { }

		/// <summary>
		/// One shared converter, created when the class is first used, so callers can reuse it.
		/// </summary>
		public static readonly AnchorStylesTypeConverter Instance = new AnchorStylesTypeConverter();
	}
}
