namespace BriveVik.Common.Graphics.TransparentImage
{
    /// <summary>
    ///     Enumeration describes colorize mode
    /// </summary>
public enum ColorizeMode
{
	/// <summary>
	///     Replaces one color of the original image with the given color.
    /// </summary>
    ReplaceOne = 1,	
	
	/// <summary>
	///     No colorization will be applied.
    /// </summary>
    NoColorize = 0,

	/// <summary>
	///     Colorizes the whole image with the given color.
    /// </summary>
    ColorizeAll = 2,
	
	/// <summary>
	///     Colorizes the image area with the given color.
    /// </summary>
    ColorizeArea = 3
}
}
