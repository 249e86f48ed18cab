/*
 * Identifies an image file format by a Guid, with one shared instance for each GDI+ format and one
 * more for PDF written through Skia. Equals and GetHashCode depend only on the Guid, so formats
 * compare by value and work as dictionary keys. A format built from a known Guid equals the
 * matching shared instance. ToString turns the known Guids back into names and prints any other
 * Guid in brackets.
 */
using System;

namespace BriveVik.Drawing.Imaging
{
    /// <summary>
    /// An image file format, identified by the GDI+ format Guid; mirrors
    /// System.Drawing.Imaging.ImageFormat. Two formats are equal when their Guids are.
    /// </summary>
    public sealed class ImageFormat
    {
        /// <summary>
        /// The static properties return these instances. Reference comparison matches only
        /// instances read from those properties, so use Equals for formats built from a Guid.
        /// </summary>
        private static readonly ImageFormat memoryBMP = new ImageFormat(new Guid("{b96b3caa-0728-11d3-9d7b-0000f81ef32e}"));
        private static readonly ImageFormat bmp = new ImageFormat(new Guid("{b96b3cab-0728-11d3-9d7b-0000f81ef32e}"));
        private static readonly ImageFormat emf = new ImageFormat(new Guid("{b96b3cac-0728-11d3-9d7b-0000f81ef32e}"));
        private static readonly ImageFormat wmf = new ImageFormat(new Guid("{b96b3cad-0728-11d3-9d7b-0000f81ef32e}"));
        private static readonly ImageFormat jpeg = new ImageFormat(new Guid("{b96b3cae-0728-11d3-9d7b-0000f81ef32e}"));
        private static readonly ImageFormat png = new ImageFormat(new Guid("{b96b3caf-0728-11d3-9d7b-0000f81ef32e}"));
        private static readonly ImageFormat gif = new ImageFormat(new Guid("{b96b3cb0-0728-11d3-9d7b-0000f81ef32e}"));
        private static readonly ImageFormat tiff = new ImageFormat(new Guid("{b96b3cb1-0728-11d3-9d7b-0000f81ef32e}"));
        private static readonly ImageFormat exif = new ImageFormat(new Guid("{b96b3cb2-0728-11d3-9d7b-0000f81ef32e}"));
        private static readonly ImageFormat icon = new ImageFormat(new Guid("{b96b3cb5-0728-11d3-9d7b-0000f81ef32e}"));
        // Not a GDI+ format: PDF written through Skia.
        private static readonly ImageFormat skiaPDF = new ImageFormat(new Guid("{4c3a9e2d-5f0b-4b8e-9d21-6a7f3c1e8b50}"));

        /// <summary>
        /// Readonly, so the hash code stays the same while a format sits in a dictionary or hash
        /// set.
        /// </summary>
        private readonly Guid guid;

        public ImageFormat(Guid guid)
        {
            this.guid = guid;
        }

        public Guid Guid
        {
            get { return guid; }
        }

        public static ImageFormat MemoryBmp
        {
            get { return memoryBMP; }
        }

        public static ImageFormat Bmp
        {
            get { return bmp; }
        }

        public static ImageFormat Emf
        {
            get { return emf; }
        }

        public static ImageFormat Wmf
        {
            get { return wmf; }
        }

        public static ImageFormat Gif
        {
            get { return gif; }
        }

        public static ImageFormat Jpeg
        {
            get { return jpeg; }
        }

        public static ImageFormat Png
        {
            get { return png; }
        }

        public static ImageFormat Tiff
        {
            get { return tiff; }
        }

        public static ImageFormat Exif
        {
            get { return exif; }
        }

        public static ImageFormat Icon
        {
            get { return icon; }
        }

        /// <summary>
        /// PDF written with the Skia back end; GDI+ does not know this format.
        /// </summary>
        public static ImageFormat SkiaPDF
        {
            get { return skiaPDF; }
        }

        public override bool Equals(object o)
        {
            // Any object that is not an ImageFormat, null included, compares unequal.
            var format = o as ImageFormat;
            return format != null && guid == format.guid;
        }

        public override int GetHashCode()
        {
            return guid.GetHashCode();
        }

        public override string ToString()
        {
            // Checks the known formats in turn and stops at the first match; for example, a format
            // made from the same Guid as ImageFormat.Png prints Png even though it is a different
            // instance.
            if (Equals(memoryBMP)) return "MemoryBMP";
            if (Equals(bmp)) return "Bmp";
            if (Equals(emf)) return "Emf";
            if (Equals(wmf)) return "Wmf";
            if (Equals(gif)) return "Gif";
            if (Equals(jpeg)) return "Jpeg";
            if (Equals(png)) return "Png";
            if (Equals(tiff)) return "Tiff";
            if (Equals(exif)) return "Exif";
            if (Equals(icon)) return "Icon";
            if (Equals(skiaPDF)) return "SkiaPDF";
            return "[ImageFormat: " + guid + "]";
        }
    }
}
