/*
 * Entry point of the export API for one Document: it creates the settings objects for image,
 * Office, Excel and map exports and then runs them. A caller first gets an object from a Create
 * method, sets its properties, and passes it back to the matching Export method. That method
 * checks the required settings and hands off to the object's own DoExport or ExportData. Office,
 * Excel and map infos get the Document when they are created; image format infos receive it only
 * when ExportImage calls DoExport.
 */
using System;
using System.Runtime.InteropServices;
using EasymapAddInCOM = Easymap.AddIn.COM;
using Easymap.AddIn.Common;
using BriveVik.Easymap.Controls.MapViewHelper.ExportFormats;
using MSOfficeInterop = BriveVik.Easymap.MSOfficeInterop;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Special;
using BriveVik.Easymap.MSOfficeInterop.DataExport;

namespace Easymap.AddIn.Export
{
    /// <summary>
    /// A export class.
    /// </summary>
	[ComVisible(true), ClassInterface(ClassInterfaceType.None), ComDefaultInterface(typeof(global::Easymap.AddIn.COM.IExport))]
    public sealed class Export : BaseObject, global::Easymap.AddIn.COM.IExport
	{
		/// <summary>
		/// The Document is kept for the lifetime of this object and passed to each info object it
		/// creates or exports.
		/// </summary>
		internal Export(Document doc)
		{
			Document = doc;
		}

        /// <exclude />
		internal Document Document { get; private set; }
		#region ImageFormatInfo CreateImageFormatInfo
        /// <summary>
        /// Creates <see cref="Easymap.AddIn.Export.ImageFormatInfo"/> according to specified <see cref="Easymap.AddIn.Export.ImageFormat"/>.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <returns>ImageFormatInfo</returns>
        public ImageFormatInfo CreateImageFormatInfo(ImageFormat format)
        {
            // Each enum value maps to its own sealed info class; a value with no case here, such
            // as a number cast to ImageFormat, throws NotSupportedException.
            switch (format)
            {
                case ImageFormat.PNG:
                    return new PNGImageFormatInfo();
                case ImageFormat.TIF:
                    return new TIFImageFormatInfo();
				case ImageFormat.Tile:
					return new TileImageFormatInfo();
				case ImageFormat.BMP:
					return new BMPImageFormatInfo();
				case ImageFormat.EMF:
					return new EMFImageFormatInfo();
				case ImageFormat.EMFPlus:
					return new EMFPlusImageFormatInfo();
				case ImageFormat.JPG:
					return new JPGImageFormatInfo();
				case ImageFormat.GeoTIF:
					return new GeoTIFImageFormatInfo();
				case ImageFormat.PDF:
					return new PDFImageFormatInfo();
				case ImageFormat.XPS:
					return new XPSImageFormatInfo();
				case ImageFormat.MapExtract:
					return new MapExtractImageFormatInfo();

				default:
					throw new NotSupportedException();
            }
        }
		#endregion
        #region void ExportImage(ImageFormatInfo info)
        /// <summary>
        /// Exports the image.
        /// </summary>
        /// <param name="info">The info.</param>
        public void ExportImage(ImageFormatInfo info)
        {
            if (info == null)
            {
                throw new ArgumentNullException();
            }
			// Tile and MapExtract exports may run without a Filename; every other format needs
			// one.
			if (String.IsNullOrEmpty(info.Filename) && !(info is TileImageFormatInfo) && !(info is MapExtractImageFormatInfo))
				throw new ArgumentException("Filename");

			if (info.ExportRoot == null)
			{
				throw new ArgumentNullException("You must specify an ExportRoot.");
			}
            // GetExpRoot is null when the root is neither a Sheet nor a WindowlessComponent
            // wrapper, or when the wrapper holds no component, so this second check catches roots
            // that passed the first.
            BriveVik.WindowlessComponents.WindowlessComponent expObj = info.GetExpRoot;
			if (expObj == null)
			{
				throw new ArgumentException("The specified ExportRoot is not supported");
			}
            
			// Rendering is left to the info object, so a subclass such as GeoTIFImageFormatInfo
			// can replace the default export path.
			info.DoExport(this.Document);
		}
        #endregion
        #region OfficeExportInfo CreateWordExportInfo()
        /// <summary>
        /// Creates <see cref="Easymap.AddIn.Export.OfficeExportInfo"/> for Word.
        /// </summary>
        /// <returns>OfficeExportInfo</returns>
        public OfficeExportInfo CreateWordExportInfo()
		{
            // The Word and PowerPoint infos differ only in the document format object given to
            // OfficeExportInfo.
            return new OfficeExportInfo(this.Document, new MSOfficeInterop.DocumentFormats.WordExportDocument());
		}
		#endregion
        #region OfficeExportInfo CreatePowerPointExportInfo()
        /// <summary>
        /// Creates <see cref="Easymap.AddIn.Export.OfficeExportInfo"/> for PowerPoint.
        /// </summary>
        /// <returns>OfficeExportInfo</returns>
        public OfficeExportInfo CreatePowerPointExportInfo()
		{
            return new OfficeExportInfo(this.Document, new MSOfficeInterop.DocumentFormats.PowerPointExportDocument());
		}
		#endregion
        #region void ExportOffice(OfficeExportInfo info)
        /// <summary>
        /// Exports the specified <see cref="Easymap.AddIn.Export.OfficeExportInfo"/>.
        /// </summary>
        /// <param name="info">The info.</param>
        public void ExportOffice(OfficeExportInfo info)
        {
            if (info == null)
            {
                throw new ArgumentNullException();
            }
            // Only the Filename is checked here; the rest of the Office export is done by
            // OfficeExportInfo.DoExport.
            if (String.IsNullOrEmpty(info.Filename))
                throw new ArgumentNullException("Filename");
			
			info.DoExport();
        }
		#endregion
        #region ExcelDataExportInfo CreateExcelDataExportInfo()
        /// <summary>
        /// Creates <see cref="Easymap.AddIn.Export.ExcelDataExportInfo"/> for xls.
        /// </summary>
        /// <returns>ExcelDataExportInfo</returns>
        public ExcelDataExportInfo CreateExcelDataExportInfo()
		{
			return new ExcelDataExportInfo(Document);
		}
		#endregion
        #region void ExportData(DataExportInfo info) 
        /// <summary>
        /// Exports the specified <see cref="Easymap.AddIn.Export.DataExportInfo"/>.
        /// </summary>
        /// <param name="info">The info.</param>
        public void ExportData(DataExportInfo info) 
        {
            if (info == null)
            {
                throw new ArgumentNullException();
            }
            // ExcelDataExportInfo.ExportData checks the Filename itself and throws
            // ArgumentNullException when it is missing.
            info.ExportData();
        }
		#endregion

        #region ShpMapExportFormatInfo CreateShpMapExportFormatInfo()
        /// <summary>
        /// Creates <see cref="Easymap.AddIn.Export.ShpMapExportFormatInfo"/> for spatial data format .shp.
        /// </summary>
        /// <returns>ShpMapExportFormatInfo</returns>
        public ShpMapExportFormatInfo CreateShpMapExportFormatInfo()
		{
			// Map export infos validate their license in the constructor, so this call can throw a
			// LicenseException.
			return new ShpMapExportFormatInfo(Document);
		}
		#endregion

        #region GeoJSONMapExportFormatInfo CreateGeoJSONMapExportFormatInfo()
        /// <summary>
        /// Creates <see cref="Easymap.AddIn.Export.GeoJSONMapExportFormatInfo"/> for spatial data format .json.
        /// </summary>
        /// <returns>GeoJSONMapExportFormatInfo</returns>
        public GeoJSONMapExportFormatInfo CreateGeoJSONMapExportFormatInfo()
		{
			return new GeoJSONMapExportFormatInfo(Document);
		}
		#endregion

        #region void ExportMap(MapExportFormatInfo info)
        /// <summary>
        /// Exports the specified <see cref="Easymap.AddIn.Export.MapExportFormatInfo"/>.
        /// </summary>
        /// <param name="info">The info.</param>
        public void ExportMap(MapExportFormatInfo info)
        {
            // Checks such as a non-empty MapLayers collection happen inside the subclass DoExport.
            info.DoExport();
		}

		#endregion
	}
}
