/*
 * Copies one stream into another and reads a whole stream into a byte array, rewinding first so
 * that earlier reads or writes do not shift the result.
 */
using System;
using System.IO;

namespace BriveVik.Common.IO
{
    /// <summary>
    /// Kopiert ein Stream.
    /// </summary>
    public static class CopyStream
    {
        public static void Copy(Stream src, Stream dest)
        {
            if (src == null || dest == null)
                throw new ArgumentNullException(nameof(src));

            if (!dest.CanWrite || !src.CanRead)
                throw new InvalidOperationException();

            // Only seekable streams are rewound, so forward-only streams copy from wherever they
            // currently stand.
            if (src.CanSeek && src.Position > 0L)
                src.Position = 0L;
            if (dest.CanSeek && dest.Position > 0L)
                dest.Position = 0L;

            src.CopyTo(dest);
        }

        public static byte[] ToByteArray(Stream src)
        {
            if (src == null)
                return null;

            if (!src.CanRead)
                throw new InvalidOperationException();

            // Setting Position requires a seekable stream, and the length is cast to int. The
            // array is returned only if a single Read fills it completely; otherwise the result is
            // null.
            src.Position = 0L;
            var lengthBuffer = new byte[(int)src.Length];
            if (src.Read(lengthBuffer, 0, (int)src.Length) == src.Length)
                return lengthBuffer;

            return null;
        }

    }
}
