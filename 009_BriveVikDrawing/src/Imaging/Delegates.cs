using System;

namespace BriveVik.Drawing.Imaging
{
    /// <summary>
    /// Polled while an image is drawn; returning true stops the drawing.
    /// </summary>
    public delegate bool DrawImageAbort(IntPtr callbackdata);

    /// <summary>
    /// Polled while a thumbnail is made; returning true stops it.
    /// </summary>
    public delegate bool GetThumbnailImageAbort();

    /// <summary>
    /// Called for each record of a metafile by IGraphics.EnumerateMetafile; callbackData plays
    /// the record, factory is the drawing factory of the enumerating graphics. Returning false
    /// stops the enumeration.
    /// </summary>
    public delegate bool EnumerateMetafileProc(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData, IDrawingFactory factory);
}
