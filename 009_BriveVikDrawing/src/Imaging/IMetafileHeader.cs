/*
 * Exposes read-only metafile header data: bounds, device and logical resolution, size, version and
 * the WMF header, plus yes-or-no tests for each metafile format variant.
 */
using System;

namespace BriveVik.Drawing.Imaging
{
    public interface IMetafileHeader
    {
        bool IsWmf();
        Rectangle Bounds { get; }
        float DpiX { get; }
        float DpiY { get; }
        int LogicalDpiX { get; }
        int LogicalDpiY { get; }
        int MetafileSize { get; }
        MetafileType Type { get; }
        int Version { get; }
        MetaHeader WmfHeader { get; }
        bool IsDisplay();
        bool IsEmf();
        bool IsEmfOrEmfPlus();
        bool IsEmfPlus();
        bool IsEmfPlusDual();
        bool IsEmfPlusOnly();
        bool IsWmfPlaceable();
    }
}
