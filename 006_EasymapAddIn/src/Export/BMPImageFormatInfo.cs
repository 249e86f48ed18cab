using System.Runtime.InteropServices;

namespace Easymap.AddIn.Export
{
    /// <summary>
    /// A image format class for .bmp.
    /// </summary>
	[ComVisible(true), ClassInterface(ClassInterfaceType.None), ComDefaultInterface(typeof(global::Easymap.AddIn.COM.IImageFormatInfo))]
    public sealed class BMPImageFormatInfo : ImageFormatInfo
	{
		/// <summary>
		/// Exports through the default path in ImageFormatInfo, using the BMP format.
		/// </summary>
		internal BMPImageFormatInfo()
			: base(Easymap.AddIn.Export.ImageFormat.BMP)
		{
		}

	}
}
