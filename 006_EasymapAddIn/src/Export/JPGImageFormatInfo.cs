using System.Runtime.InteropServices;

namespace Easymap.AddIn.Export
{
    /// <summary>
    /// A image format class for .jpg.
    /// </summary>
	[ComVisible(true), ClassInterface(ClassInterfaceType.None), ComDefaultInterface(typeof(global::Easymap.AddIn.COM.IImageFormatInfo))]
    public sealed class JPGImageFormatInfo : ImageFormatInfo
	{
		/// <summary>
		/// Exports through the default path in ImageFormatInfo, using the JPG format.
		/// </summary>
		internal JPGImageFormatInfo()
			: base(Easymap.AddIn.Export.ImageFormat.JPG)
		{

		}
	}
}
