using System.Runtime.InteropServices;

namespace Easymap.AddIn.Export
{
    /// <summary>
    /// A image format class for .png.
    /// </summary>
	[ComVisible(true), ClassInterface(ClassInterfaceType.None), ComDefaultInterface(typeof(global::Easymap.AddIn.COM.IImageFormatInfo))]
    public sealed class PNGImageFormatInfo : ImageFormatInfo
	{
		/// <summary>
		/// Exports through the default path in ImageFormatInfo, using the PNG format.
		/// </summary>
		internal PNGImageFormatInfo()
			: base(Easymap.AddIn.Export.ImageFormat.PNG)
		{
		}
	}
}
