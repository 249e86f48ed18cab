/*
 * Selects TIFF output. The base DoExport maps ImageFormat.TIF to TiffImageFormatEx from the map
 * view export formats.
 */
using System.Runtime.InteropServices;

namespace Easymap.AddIn.Export
{
    /// <summary>
    /// A image format class for .tif.
    /// </summary>
	[ComVisible(true), 
     ClassInterface(ClassInterfaceType.None), 
     ComDefaultInterface(typeof(global::Easymap.AddIn.COM.IImageFormatInfo))]
    public sealed class TIFImageFormatInfo : ImageFormatInfo
	{
		internal TIFImageFormatInfo()
			: base(Easymap.AddIn.Export.ImageFormat.TIF)
		{
		}
	}
}
