/*
 * GeoTIFF image export that adds georeferencing from a chosen map. FromImageFormat has no GeoTIF
 * case, so DoExport builds a GEOTIFFImageFormat itself. It sets the export root, height and
 * GeographicArea on that format and passes it to the document export.
 */
using System.Runtime.InteropServices;
using Easymap.AddIn.Common.Graphics;
using Easymap.AddIn.Mapping;
using BriveVik.Easymap.Controls.MapViewHelper.ExportFormats;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Special;

namespace Easymap.AddIn.Export
{
    /// <summary>
    /// A image format class for GeoTIF.
    /// </summary>
	[ComVisible(true), ClassInterface(ClassInterfaceType.None), ComDefaultInterface(typeof(global::Easymap.AddIn.COM.IGeoTIFImageFormatInfo))]
    public sealed class GeoTIFImageFormatInfo : ImageFormatInfo, global::Easymap.AddIn.COM.IGeoTIFImageFormatInfo
	{
		internal GeoTIFImageFormatInfo()
			: base(Easymap.AddIn.Export.ImageFormat.GeoTIF)
		{
		}

        #region Map ReferenceMap
        /// <summary>
        /// Gets or sets the ReferenceMap.
        /// </summary>
        /// <value>
        /// The ReferenceMap.
        /// </value>
        public Easymap.AddIn.Mapping.Map ReferenceMap { get; set; }
		#endregion
        #region void DoExport(Document doc)
        internal override void DoExport(Document doc)
        {
			GEOTIFFImageFormat geoTiff = new GEOTIFFImageFormat(BriveVik.Drawing.Winforms.WinformsFactory.Default);
            geoTiff.ExportRoot = this.GetExpRoot;
            geoTiff.Height = ImageHeight;
            // ReferenceMap must be set and wrap a GeographicArea; otherwise this line throws
            // before any file is written.
            geoTiff.GeographicArea = (BriveVik.WindowlessComponents.Special.Predefined.GeographicArea)ReferenceMap.Component;
            // Height and root are given both to the format and to Export, matching the arguments
            // of the base export path.
            doc.EMDocument.Export(Filename, geoTiff, this.GetExpRoot, ImageHeight, ImageDPI);
        }
		#endregion
	}
}
