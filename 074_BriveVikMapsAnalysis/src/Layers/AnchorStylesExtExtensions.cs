using BriveVik.Drawing;

namespace BriveVik.Maps.Analysis.Layers
{
	/// <summary>
	/// Turns an anchor of a single object (AnchorStylesExt) into the anchor its label is drawn with.
	/// </summary>
	internal static class AnchorStylesExtExtensions
	{
		/// <summary>
		/// Default stands for the anchor of the analysis (analysisAnchor); any other value names the
		/// sides itself (None = centred on the object).
		/// </summary>
		public static AnchorStyles ToAnchorStyles(this AnchorStylesExt anchor, AnchorStyles analysisAnchor)
		{
			if ((anchor & AnchorStylesExt.Default) == AnchorStylesExt.Default)
				return analysisAnchor;

			AnchorStyles result = AnchorStyles.None;
			if ((anchor & AnchorStylesExt.Top) == AnchorStylesExt.Top)
				result |= AnchorStyles.Top;
			if ((anchor & AnchorStylesExt.Bottom) == AnchorStylesExt.Bottom)
				result |= AnchorStyles.Bottom;
			if ((anchor & AnchorStylesExt.Left) == AnchorStylesExt.Left)
				result |= AnchorStyles.Left;
			if ((anchor & AnchorStylesExt.Right) == AnchorStylesExt.Right)
				result |= AnchorStyles.Right;
			return result;
		}
	}
}
