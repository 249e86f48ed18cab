using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.SpecialBrushes;

namespace BriveVik.Common.Graphics
{
	/// <summary>
	/// Allows to control the types of brushes that should be supported
	/// </summary>
	public static class BrushTypesHelper
	{
		/// <summary>
		/// Returns true, if the brush is one of the types.
		/// </summary>
		/// <param name="b"></param>
		/// <param name="bt"></param>
		/// <returns></returns>
		public static bool Matches(Brush b, BrushTypes bt) {
			// null is always ok
			if(b==null)
				return true;

			// now check for all kinds of different brushes
			if(b is TextureBrush || b is TextureBrushEx)
				return (bt&BrushTypes.TextureBrush)==BrushTypes.TextureBrush;
			// A brush that matches several type flags must be checked here in the same order as in
			// this chain.
			if(b is WideHatchBrush || b is HatchBrush)
				return (bt&BrushTypes.HatchBrush)==BrushTypes.HatchBrush;
			if(b is LinearGradientBrush || b is PathGradientBrush || b is RadialGradientBrush)
				return (bt&BrushTypes.GradientBrush)==BrushTypes.GradientBrush;
			// Opaque solid brushes pass if any solid flag is set; brushes with alpha below 255
			// need the transparent flag.
			if(b is SolidBrush) {
				if(((SolidBrush)b).Color.A==255)
					return (bt&BrushTypes.AllSolidBrushes)!=0;
				return (bt&BrushTypes.SolidTransparentBrush)==BrushTypes.SolidTransparentBrush;
			}

            // Brush kinds not listed above are rejected loudly rather than treated as matching.
            throw new System.Exception("Unknown Brush Type:" + b.GetType());
		}
	}
}
