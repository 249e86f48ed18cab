/*
 * Declares an opaque 16-byte sequential value type marked as a native C++ class. StructLayout's
 * Size reserves all 16 bytes, although only one private field is declared.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

#pragma warning disable 169

namespace BriveVik.OGRWrapper.Geometries
{
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    internal struct GeometryCollectionD2DDummyPathGeometry
    {
        private long padding;
    }
}
