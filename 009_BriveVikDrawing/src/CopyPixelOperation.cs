namespace BriveVik.Drawing
{
    /// <summary>
    /// Values as in System.Drawing, so the back ends can cast between both.
    /// </summary>
    public enum CopyPixelOperation
    {
        Blackness = 0x42,
        CaptureBlt = 0x40000000,
        DestinationInvert = 0x550009,
        MergeCopy = 0xC000CA,
        MergePaint = 0xBB0226,
        NoMirrorBitmap = -2147483648,
        NotSourceCopy = 0x330008,
        NotSourceErase = 0x1100A6,
        PatCopy = 0xF00021,
        PatInvert = 0x5A0049,
        PatPaint = 0xFB0A09,
        SourceAnd = 0x8800C6,
        SourceCopy = 0xCC0020,
        SourceErase = 0x440328,
        SourceInvert = 0x660046,
        SourcePaint = 0xEE0086,
        Whiteness = 0xFF0062,
    }
}
