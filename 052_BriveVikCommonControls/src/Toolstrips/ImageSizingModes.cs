namespace BriveVik.Common.Controls.Toolstrips {
	/// <summary>
	/// Fit the item either by changing padding or by resizing the image.
	/// </summary>
	public enum ImageSizingModes {
		AdaptPadding,
		AdaptImageSize,

		// Other names the callers use for the values above.
		UseImageScalingSize = AdaptPadding,
		DpiDependent = AdaptImageSize,
		Grow = AdaptImageSize,
		Automatic = AdaptImageSize
	}
}
