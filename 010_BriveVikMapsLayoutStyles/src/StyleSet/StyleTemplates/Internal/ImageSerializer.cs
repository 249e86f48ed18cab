/*
 * Writes a file-based style image as an embedded image element into style XML. On reading, it
 * loads such an element and checks that the image can then be found in GlobalImageCache under its
 * file name.
 */
using System.Xml;

using BriveVik.Common;
using BriveVik.Common.Graphics.TransparentImage;
using BriveVik.Common.Logging;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.StyleInstances;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;


namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.Internal
{
    internal class ImageSerializer
    {
        public ImageSerializer(ImageManager manager)
        {
            ImageManager = manager;
        }

        public ImageManager ImageManager { get; private set; }

        public void WriteImage(XmlWriter writer, string sImageSource, bool hasBorder)
        {
            ImageManager.ImageSourceInfo imggInfo = ImageManager.ResolveImageSource(sImageSource, hasBorder);
            // Nothing is written for well-known symbols, remote images and sources that cannot be
            // resolved; only file images are embedded.
            if (imggInfo == null || imggInfo.ImageType != ImageManager.ImageTypes.File)
            {
                return;
            }
            var wtr = new LTXmlWriterHelper(writer);

            // Magenta is passed as the background color when converting the image into a
            // transparent image.
            Color uniqueBackGroundColor = Color.Magenta;
            TransparentImage ti = PunctiformStyle.ToTransparentImage(sImageSource, uniqueBackGroundColor, hasBorder, true, null);

            wtr.Write("EmbeddedImage", ti, new LTXmlWriterHelper.WriteOptions
            {
                OmitTypeAttribute = true
            });
        }

        public void ReadImageToImageCache(XmlReader reader)
        {
            TransparentImage ti = new TransparentImage();
            ti.ReadXml(reader, false);
            if (ti.GetImage == null)
            {
                TraceHelper.Assert(false);
                return;
            }

            // This method stores nothing in the cache itself; it only asserts that an entry exists
            // for the image's file name after reading.
            TraceHelper.Assert(GlobalImageCache.GetImage(ti.FileName) != null);
        }
    }
}
