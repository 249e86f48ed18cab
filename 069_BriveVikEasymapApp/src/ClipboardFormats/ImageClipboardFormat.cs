/*
 * Turns a clipboard image in bitmap, DIB, enhanced metafile, metafile picture or TIFF format into
 * an image element factory. GetFactory branches on the format. Metafile formats are read directly
 * from the system clipboard and cloned. A MemoryStream payload is decoded as a DIB, and a
 * System.Drawing image is converted to the drawing library's image type. The result is handed to
 * an ImageFactory through its "Img" property setter, and any other payload yields null.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;

using BriveVik.Common;
using BriveVik.Drawing;
using BriveVik.Drawing.Imaging;
using BriveVik.Drawing.Text;
using BriveVik.Drawing.Drawing2D;

using BriveVik.GDI.Interop;
using BriveVik.GDI;

using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Special;

using Clipboard = BriveVik.WindowlessComponents.Special.Special.Clipboard;

using BriveVik.Easymap.App.Factories;
using BriveVik.Easymap.App.Factories.WindowlessComponents;
using BriveVik.Drawing.Winforms;
using BriveVik.Common.Logging;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Easymap.App.ClipboardFormats
{
    public class ImageClipboardFormat : Clipboard.IClipboardFormat
    {
        #region IClipboardFormat Members

        public string GetFormatDescription(string Format, IDataObject obj)
        {
            // Each of the five supported formats maps to its own description; any other format
            // gives null.
            if (Format == DataFormats.Bitmap)
            {
                return ClipboardFormats_Resources.WindowsBitmap;
            }
            else
                if (Format == DataFormats.Dib)
                {
                    return ClipboardFormats_Resources.DIB;
                }
                else
                    if (Format == DataFormats.EnhancedMetafile)
                    {
                        return ClipboardFormats_Resources.WindowsEnhancedMetafile;
                    }
                    else
                        if (Format == DataFormats.MetafilePict)
                        {
                            return ClipboardFormats_Resources.WindowsMetafile;
                        }
                        else
                            if (Format == DataFormats.Tiff)
                            {
                                return ClipboardFormats_Resources.TaggedImageFormatTIF;
                            }
            return null;
        }
        
        /// <summary>
        /// Support depends only on the format name; the data object is not inspected.
        /// </summary>
        public bool FormatSupported(string Format, IDataObject obj)
        {
            if (Format == DataFormats.Bitmap)
            {
                return true;
            }
            else
                if (Format == DataFormats.Dib)
                {
                    return true;
                }
                else
                    if (Format == DataFormats.EnhancedMetafile)
                    {
                        return true;
                    }
                    else
                        if (Format == DataFormats.MetafilePict)
                        {
                            return true;
                        }
                        else
                            if (Format == DataFormats.Tiff)
                            {
                                return true;
                            }

            return false;
        }

        public ElementFactory GetFactory(IDataObject obj, string Format)
        {
            // A null data object is rejected before the format check.
            if (obj == null)
                return null;

            if (!FormatSupported(Format, obj))
                return null;

            ImageFactory imgFactory = new ImageFactory();

            object img = null;
                
            // These literals are the string values of DataFormats.EnhancedMetafile and
            // DataFormats.MetafilePict, so both metafile formats take this branch.
            if (Format == "EnhancedMetafile" || Format == "MetaFilePict")
            {
                // The metafile is fetched from the clipboard itself rather than from obj, with
                // IntPtr.Zero as the argument; if nothing is fetched, no factory is returned.
                IMetafile emff = BriveVik.Drawing.Winforms.WFMetafile.GetEnhMetafileFromClipboard(IntPtr.Zero);
                if (emff == null)
                    return null;
                else
                    img = ((ICloneable)emff).Clone();
            }
            else
            {
                img = obj.GetData(Format);

                // A MemoryStream payload is read as a device-independent bitmap stream; if
                // decoding fails, the error is traced.
                if (img is MemoryStream)
                {
                    try
                    {
                        MemoryStream ms = img as MemoryStream;
                        IBitmap dibBmp = DIBConversion.GetFromDIBStream(ms, WinformsFactory.Default);
                        img = dibBmp;
                    }
                    catch (Exception ex)
                    {
                        TraceHelper.TraceError(ex, true);
                    }
                }
                else if (img is System.Drawing.Image) // System.Drawing
                {
                    // A System.Drawing image is converted with FromGDI into the drawing library's
                    // image type.
                    img = ((System.Drawing.Image)img).FromGDI();
                }
                else
                    return null;
            }

            imgFactory.AddPropertySetter("Img", img);

            return imgFactory;
        }

        #endregion
    }
}
