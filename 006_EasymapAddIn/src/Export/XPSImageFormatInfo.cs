/*
 * Selects XPS output. The base DoExport maps ImageFormat.XPS to XPSExportFormat, so this class
 * adds nothing beyond the format tag passed to the base constructor.
 */
using System.Runtime.InteropServices;
using BriveVik.Easymap.Controls.MapViewHelper.ExportFormats;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Special;

namespace Easymap.AddIn.Export
{
    /// <summary>
    /// A image format class for .xps.
    /// </summary>
    [ComVisible(true), ClassInterface(ClassInterfaceType.None), ComDefaultInterface(typeof(global::Easymap.AddIn.COM.IImageFormatInfo))]
    public sealed class XPSImageFormatInfo : ImageFormatInfo
    {
        internal XPSImageFormatInfo()
            : base(Easymap.AddIn.Export.ImageFormat.XPS)
        {
        }
    }
}
