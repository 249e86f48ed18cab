using System;

namespace BriveVik.Drawing
{
	/// <summary>
	/// The combined members are bitwise ORs; HeaderStyle equals 15, so it turns on every flag.
	/// </summary>
	[Flags]
	public enum LargerIconFlags
	{
		Default = 0,
		NoBorder = 1,
		NoShadow = 2,
		AllowTwofold  = 4,
		NoGradientFill = 8,
		/// <summary>
		/// LegendIconStyle is 1 | 2 | 4 = 7, so it keeps the gradient fill.
		/// </summary>
		LegendIconStyle = NoBorder | NoShadow | AllowTwofold,
		AddBordersOnly = NoGradientFill | NoShadow | NoBorder,
		HeaderStyle = AllowTwofold | NoGradientFill | NoShadow | NoBorder,

		// Further names the callers use; they have no effect of their own: the icon is drawn the
		// way Default draws it.
		MaintainAspectRatio = Default,
		CenterInRectangle = Default,
		Resize = Default,
		ConsiderHeight = Default,
		ConsiderWidth = Default,
		InterpolationMaximum = Default,
		ApplyShadow = Default,
		GreyscaleIfNotEnabled = Default,
		NorthWest = Default,
		Pixelized = Default,
		ZoomOut = Default,
		AntialiasedPixels = Default,
		Multiline = Default,
		TransparencyBackground = Default,
		TransparentLower = Default
	}
}
