/*
 * Base settings for exporting a sheet or a component as an image or document file. It holds the
 * file name, format tag, export root, height and DPI. ExportImage in Export checks these and calls
 * DoExport, which turns the format tag into a renderer through FromImageFormat and passes
 * everything to the document's Export. Subclasses only pick the tag, or override DoExport as the
 * GeoTIF class does.
 */
using System;
using System.Runtime.InteropServices;
using Easymap.AddIn.Common;
using Easymap.AddIn.COM;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Special;

namespace Easymap.AddIn.Export
{
    /// <summary>
    /// A base class for image formats.
    /// </summary>
	[ComVisible(true), ClassInterface(ClassInterfaceType.None), ComDefaultInterface(typeof(global::Easymap.AddIn.COM.IImageFormatInfo))]
    public abstract class ImageFormatInfo : BaseObject, global::Easymap.AddIn.COM.IImageFormatInfo
	{
		/// <exclude />
        protected ILTComponent m_ExportRoot;
		/// <exclude />
		internal ImageFormatInfo(Easymap.AddIn.Export.ImageFormat imageFormat)
		{
			// Images default to 72 DPI; ImageHeight stays 0 until the caller sets it.
			ImageDPI = 72;
			ImageFormat = imageFormat;
		}
        #region ImageFormat ImageFormat
        /// <summary>
        /// Gets or sets the ImageFormat.
        /// </summary>
        /// <value>
        /// The ImageFormat.
        /// </value>
        public Easymap.AddIn.Export.ImageFormat ImageFormat { get; protected set; }
		#endregion
        #region string Filename
        /// <summary>
        /// Gets or sets the Filename.
        /// </summary>
        /// <value>
        /// The Filename.
        /// </value>
        public string Filename { get; set; }
		#endregion
        #region ILTComponent ExportRoot 
        /// <summary>
        /// Gets or sets the ExportRoot.
        /// </summary>
        /// <value>
        /// The ExportRoot.
        /// </value>
        public virtual ILTComponent ExportRoot
		{
			get
			{
				return m_ExportRoot;
			}
			set
			{
				// A null value fails both type tests too, so the root cannot be reset to null
				// through this setter.
				if (!(value is Sheet) &&
					!(value is Easymap.AddIn.Common.WindowlessComponent))
				{
					throw new NotSupportedException("Must be of Type Sheet, PrintArea or Sheet.Window");
                }
				m_ExportRoot = value;
            }
		}
		#endregion
        #region WindowlessComponent GetExpRoot
        /// <summary>
        /// Resolves the root to the drawing object to render: for a Sheet, the drawing surface of
        /// its map view; for a wrapper, its inner component; otherwise null.
        /// </summary>
        internal virtual BriveVik.WindowlessComponents.WindowlessComponent GetExpRoot
        {
            get
            {
                // Sheet is tested before the generic wrapper type.
                if (ExportRoot is Sheet)
                    return ((Sheet)ExportRoot).MapView.MapContainer.Zeichenflaeche;
                if (ExportRoot is Easymap.AddIn.Common.WindowlessComponent)
                    return ((Easymap.AddIn.Common.WindowlessComponent)ExportRoot).Component;
                return null;
            }
        }
        #endregion

        #region int ImageHeight
        /// <summary>
        /// Gets or sets the ImageHeight.
        /// </summary>
        /// <value>
        /// The ImageHeight.
        /// </value>
        public int ImageHeight { get; set; }
		#endregion
        #region int ImageDPI
        /// <summary>
        /// Gets or sets the ImageDPI.
        /// </summary>
        /// <value>
        /// The ImageDPI.
        /// </value>
        public int ImageDPI { get; set; }
		#endregion
        #region BriveVik.Export.ImageFormats.BaseImageFormat FromImageFormat(ImageFormat imageFormat)
        /// <summary>
        /// Each call creates a new renderer bound to the WinForms drawing factory; PDF goes through
        /// PdfFormatSelector instead of a constructor. GeoTIF, Tile and MapExtract have no case and
        /// throw NotSupportedException carrying the format name, so their info classes cannot use
        /// the base DoExport.
        /// </summary>
        internal static BriveVik.Export.ImageFormats.BaseImageFormat FromImageFormat(Easymap.AddIn.Export.ImageFormat imageFormat)
        {
            switch (imageFormat)
            {
                case Easymap.AddIn.Export.ImageFormat.BMP:
                    return new BriveVik.Export.ImageFormats.BMPImageFormat(BriveVik.Drawing.Winforms.WinformsFactory.Default);
                case Easymap.AddIn.Export.ImageFormat.EMF:
                    return new BriveVik.Export.ImageFormats.MetafileImageFormat(BriveVik.Drawing.Winforms.WinformsFactory.Default);
				case Easymap.AddIn.Export.ImageFormat.EMFPlus:
					return new BriveVik.Export.ImageFormats.EMFPlusImageFormat(BriveVik.Drawing.Winforms.WinformsFactory.Default);
                case Easymap.AddIn.Export.ImageFormat.JPG:
                    return new BriveVik.Export.ImageFormats.JPGImageFormat(BriveVik.Drawing.Winforms.WinformsFactory.Default);
                case Easymap.AddIn.Export.ImageFormat.TIF:
                    return new BriveVik.Easymap.Controls.MapViewHelper.ExportFormats.TiffImageFormatEx(BriveVik.Drawing.Winforms.WinformsFactory.Default);
                case Easymap.AddIn.Export.ImageFormat.PNG:
                    return new BriveVik.Export.ImageFormats.PNGImageFormat(BriveVik.Drawing.Winforms.WinformsFactory.Default);
                case Easymap.AddIn.Export.ImageFormat.PDF:
                    return BriveVik.Easymap.Controls.MapViewHelper.ExportFormats.PdfFormatSelector.CreatePdfExportFormat(BriveVik.Drawing.Winforms.WinformsFactory.Default);
                case Easymap.AddIn.Export.ImageFormat.XPS:
                    return new BriveVik.Easymap.Controls.MapViewHelper.ExportFormats.XPSExportFormat(BriveVik.Drawing.Winforms.WinformsFactory.Default);
                default:
                    throw new NotSupportedException(imageFormat.ToString());
            }
        }
        #endregion


        internal virtual void DoExport(Document doc)
        {
            // Filename, height and DPI are passed unchanged; FromImageFormat throws for formats
            // without a renderer.
            doc.EMDocument.Export(Filename, FromImageFormat(ImageFormat), GetExpRoot, ImageHeight, ImageDPI);
        }
    }

}
