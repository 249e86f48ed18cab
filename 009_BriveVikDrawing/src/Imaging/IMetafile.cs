/*
 * Declares the metafile image contract: an EMF type selector, a delegate that hands over one
 * record's type, flags, size and data pointer, and an interface for the header and handle, type
 * conversion, saving, bounds, rendering to bitmaps, color tests and transparency.
 */
using BriveVik.Drawing.Drawing2D;
using System;
using System.IO;

namespace BriveVik.Drawing.Imaging
{
    public enum EmfType
    {
        /// <summary>
        /// The explicit start at 3 gives EmfPlusOnly the value 4 and EmfPlusDual the value 5.
        /// </summary>
        EmfOnly = 3,
        EmfPlusOnly,
        EmfPlusDual
    }

    public delegate void PlayRecordCallback(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr recordData);

    public interface IMetafile : IImage, ICloneable, IDisposable, IHasDrawingFactory
    {
        IntPtr GetHenhmetafile();
        IMetafileHeader GetMetafileHeader();
        string Description { get; set; }
        bool IsConvertSupported { get; }
        IMetafile Convert(EmfType emfType);
        bool SaveEnhMetafileToStream(Stream str);
        void SaveEnhMetafileToFile(string fileName);
        RectangleF GetBounds();

        IBitmap ToBitmap(Size s, int nRand);
        IBitmap ToBitmap(Size s, int nRand, ColorMap[] replacements);

        bool ContainsColor(Color c);

        IMetafile MakeTransparent(Color transparentColor);
    }
}
