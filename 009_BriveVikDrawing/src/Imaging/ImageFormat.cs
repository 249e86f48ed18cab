using System;

namespace BriveVik.Drawing.Imaging
{
    /// <summary>
    /// An image file format, identified by the GDI+ format Guid; mirrors
    /// System.Drawing.Imaging.ImageFormat. Two formats are equal when their Guids are.
    /// </summary>
    public sealed class ImageFormat
    {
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

        public override bool Equals(object o)
        {
            var format = o as ImageFormat;
            return format != null && guid == format.guid;
        }

        public override int GetHashCode()
        {
            return guid.GetHashCode();
        }

        public override string ToString()
        {
            if (this == memoryBMP) return "MemoryBMP";
            if (this == bmp) return "Bmp";
            if (this == emf) return "Emf";
            if (this == wmf) return "Wmf";
            if (this == gif) return "Gif";
            if (this == jpeg) return "Jpeg";
            if (this == png) return "Png";
            if (this == tiff) return "Tiff";
            if (this == exif) return "Exif";
            if (this == icon) return "Icon";
            return "[ImageFormat: " + guid + "]";
        }
    }
}
