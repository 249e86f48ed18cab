/*
 * Thin facade that passes strings straight to StringCompression for compression and decompression,
 * with no handling of its own.
 */
using BriveVik.Common.Strings;

namespace BriveVik.Common.Compression
{
    public static class StringZipper
    {
        public static string Compress(string s)
        {
            return StringCompression.CompressString(s);
        }

        public static string Decompress(string s)
        {
            return StringCompression.DecompressString(s);
        }
    }
}
