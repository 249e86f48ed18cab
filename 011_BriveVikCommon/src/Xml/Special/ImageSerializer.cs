/*
 * Stores an image as the byte content of the ByteArraySerializer base, with separate slots for
 * writing and reading. Setting Image only queues it; PrepareWrite encodes the queued image into a
 * MemoryStream, assigns that to Stream and clears the queue. On the read side, the first get of
 * Image decodes whatever Stream holds, caches the result and releases the stream, so later gets
 * return the cache. A get never sees an image that was only set.
 */
using BriveVik.Common.Logging;
using BriveVik.Drawing;
using BriveVik.Drawing.Imaging;
using System.IO;
using System.Xml;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Common.Xml.Special
{
    public sealed class ImageSerializer : ByteArraySerializer
    {
        private IImage m_TmpWriterImage = null;
        private IImage m_TmpReaderImage = null;

        public ImageSerializer()
        {
            Compress = false;
        }

        public IImage Image
        {
            get
            {
                // Once decoded, the cached image is returned even after Stream has been cleared.
                if (m_TmpReaderImage != null) { return m_TmpReaderImage; }
                Stream myStream = this.Stream;
                if (null == myStream) { return null; }
                try
                {
                    // The stream is cleared and closed in the finally even when decoding throws.
                    // ImageFromStream sets myStream to null when it hands a MemoryStream over to
                    // the image, which keeps that stream from being closed here.
                    m_TmpReaderImage = ImageFromStream(ref myStream);
                    return m_TmpReaderImage;
                }
                finally
                {
                    Stream = null;
                    if (myStream != null)
                    {
                        myStream.Close();
                    }
                }
            }
            set
            {
                m_TmpWriterImage = value;
            }
        }
        protected override void PrepareWrite()
        {
            // With nothing queued, Stream becomes null instead of keeping an earlier encoding.
            if (m_TmpWriterImage == null)
            {
                Stream = null;
                return;
            }

            IImage img = this.m_TmpWriterImage;
            try
            {

                MemoryStream m = new MemoryStream();
                try
                {
                    // Metafiles are saved as EMF. Other images keep their raw format, except an
                    // in-memory bitmap, which has no file format of its own and is saved as PNG.
                    if (img is IMetafile)
                    {
                        (img as IMetafile).SaveEnhMetafileToStream(m);
                    }
                    else
                    {
                        ImageFormat fmt = img.RawFormat;
                        if (fmt.Guid == ImageFormat.MemoryBmp.Guid)
                        {
                            fmt = ImageFormat.Png;
                        }
                        img.Save(m, fmt);
                    }
                }
                catch (System.Exception x)
                {
                    TraceHelper.TraceError(x, true);
                    // If encoding fails, PNG is tried again on the same stream, which may already
                    // hold partial data from the failed attempt. A metafile is drawn on a bitmap
                    // for it: its EMF bits come from GDI on Windows only, and GDI+ under Mono
                    // encodes no metafile. A second failure is not caught.
                    (img is IMetafile ? (img as IMetafile).ToBitmap(img.Size, 0) : img).Save(m, ImageFormat.Png);
                }
                Stream = m;
            }
            finally
            {
                // Cleared even after a failure, so each queued image is encoded at most once.
                m_TmpWriterImage = null;
            }
        }

        public override void WriteXml(XmlWriter writer)
        {
            // A preset FilenameHint is kept. Otherwise the hint is a new GUID plus the extension
            // of the queued image's raw format, e.g. a PNG gives "<guid>.png", and with no image
            // queued it is the bare GUID.
            if (string.IsNullOrEmpty(FilenameHint))
            {
                FilenameHint = System.Guid.NewGuid().ToString();
                if (m_TmpWriterImage != null)
                {
                    FilenameHint += GetImageFormatExtension(m_TmpWriterImage.RawFormat);
                }
            }
            base.WriteXml(writer);
        }

        public override void ReadXml(XmlReader reader)
        {
            base.ReadXml(reader);
        }


        public static string GetImageFormatExtension(ImageFormat fmt)
        {
            // Formats are told apart by Guid; an unlisted format gives an empty extension.
            string res = "";
            if ((fmt.Guid == ImageFormat.Bmp.Guid) ||
                (fmt.Guid == ImageFormat.MemoryBmp.Guid))
            {
                res = ".bmp";
            }
            else if (fmt.Guid == ImageFormat.Emf.Guid)
            {
                res = ".emf";
            }
            else if (fmt.Guid == ImageFormat.Gif.Guid)
            {
                res = ".gif";
            }
            else if (fmt.Guid == ImageFormat.Icon.Guid)
            {
                res = ".ico";
            }
            else if (fmt.Guid == ImageFormat.Jpeg.Guid)
            {
                res = ".jpg";
            }
            else if (fmt.Guid == ImageFormat.Png.Guid)
            {
                res = ".png";
            }
            else if (fmt.Guid == ImageFormat.Tiff.Guid)
            {
                res = ".tif";
            }
            else if (fmt.Guid == ImageFormat.Wmf.Guid)
            {
                res = ".wmf";
            }
            return res;
        }

        public static IImage ImageFromStream(ref Stream stream)
        {
            Stream imageStream = stream;
            // A stream that is not a MemoryStream is copied into one and left for the caller to
            // close. A MemoryStream is used as is, and the caller's reference is set to null,
            // handing the stream over to the image; an empty one yields null without decoding.
            if (!(stream is MemoryStream))
            {
                MemoryStream copy = new MemoryStream();
                stream.CopyTo(copy);
                copy.Position = 0;
                imageStream = copy;
            }
            else
            {
                if (stream.Length == 0)
                {
                    stream = null;
                    return null;
                }
                stream = null;
            }
            try
            {
                // Decoding failures are traced and turned into a null result.
                return Factories.Instance.CreateImage(imageStream);
            }
            catch (System.Exception x)
            {
                TraceHelper.TraceError("ImageSerializer", x, true);
            }
            return null;
        }
    }
}
