using System.Runtime.InteropServices;

namespace Easymap.AddIn.Export
{
    /// <summary>
    /// A image format class for .emf.
    /// </summary>
	[ComVisible(true), ClassInterface(ClassInterfaceType.None), ComDefaultInterface(typeof(global::Easymap.AddIn.COM.IImageFormatInfo))]
    public sealed class EMFImageFormatInfo : ImageFormatInfo
	{
		/// <summary>
		/// Exports through the default path in ImageFormatInfo, using the EMF format.
		/// </summary>
		internal EMFImageFormatInfo()
			: base(Easymap.AddIn.Export.ImageFormat.EMF)
		{
		}
	}
}
