/*
 * GZip compression and decompression of whole byte arrays in memory. Compress pushes the input
 * through a GZipStream into a MemoryStream and copies the result out. Decompress reads the
 * inflated stream in 1024-byte chunks and joins them into one array of exact size.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace BriveVik.Common.Compression
{
    static class ByteZipper
    {
        #region "Komprimieren"

        public static byte[] Compress(byte[] bytes)
        {
            var outStream = new MemoryStream();

            // leaveOpen is true, so outStream stays usable after the GZip stream is disposed.
            // Disposing the GZip stream first flushes the last compressed block, which has to
            // happen before the bytes are copied.
            using (GZipStream cmpStream = new GZipStream(outStream, CompressionMode.Compress, true))
            {
                cmpStream.Write(bytes, 0, bytes.Length);
            }

            return BriveVik.Common.IO.CopyStream.ToByteArray(outStream);
        }

        #endregion

        #region "dekomprimieren"

        private static byte[] ReadAllBytesFromStream(Stream stream)
        {
            int read = 0;
            int count;

            const int BUFSIZE = 1024;

            List<byte[]> chunks = new List<byte[]>();

            // Each chunk is filled completely before the next one starts, and a short chunk ends
            // the loop. For example, 2500 bytes give chunks of 1024, 1024 and 452, so totalSize is
            // 2*1024+452. An exact multiple of 1024 adds a final empty chunk with read equal to 0.
            do
            {
                byte[] readBuffer = new byte[BUFSIZE];
                chunks.Add(readBuffer);

                read = 0;
                while (read < BUFSIZE && (count = stream.Read(readBuffer, read, BUFSIZE - read)) > 0)
                {
                    read += count;
                }
            } while (read >= BUFSIZE);

            long totalSize = (chunks.Count - 1) * BUFSIZE + read;
            byte[] buffer = new byte[totalSize];
            for (int i = 0; i < chunks.Count; i++)
            {
                Array.Copy(chunks[i], 0, buffer, i * BUFSIZE,
                            (i == chunks.Count - 1) ? read : BUFSIZE);
            }

            return buffer;
        }

        public static byte[] Decompress(byte[] bytes)
        {
            using (MemoryStream stream = new MemoryStream(bytes))
            {
                using (GZipStream gZipStream = new GZipStream(stream, CompressionMode.Decompress))
                {
                    byte[] data = ReadAllBytesFromStream(gZipStream);
                    return data;
                }
            }
        }
        #endregion
    }
}
