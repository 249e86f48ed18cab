/*
 * Packs text into a Base64 string and back. The UTF-8 bytes are GZip-compressed and prefixed with
 * a four-byte field holding the uncompressed byte length, which decompression reads to size its
 * output buffer. Both directions depend on this layout, so plain GZip data in Base64 without the
 * length prefix does not decode correctly.
 */
using System;
using System.IO.Compression;
using System.IO;
using System.Text;

namespace BriveVik.Common.Strings
{
    public static class StringCompression
    {
        public static string CompressString(string text)
        {
            byte[] buffer = Encoding.UTF8.GetBytes(text);
            
            MemoryStream ms = new MemoryStream();
            // The memory stream is left open so it can still be read after the GZip stream is
            // disposed, which writes out the final compressed block.
            using (GZipStream zip = new GZipStream(ms, CompressionMode.Compress, true))
            {
                zip.Write(buffer, 0, buffer.Length);
            }

            ms.Position = 0;

            byte[] compressed = new byte[ms.Length];
            ms.Read(compressed, 0, compressed.Length);

            byte[] gzBuffer = new byte[compressed.Length + 4];
            Buffer.BlockCopy(compressed, 0, gzBuffer, 4, compressed.Length);
            // BitConverter writes the length in the machine's byte order, and DecompressString
            // reads it back the same way.
            Buffer.BlockCopy(BitConverter.GetBytes(buffer.Length), 0, gzBuffer, 0, 4);

            return Convert.ToBase64String(gzBuffer);
        }

        public static string DecompressString(string compressedText)
        {
            byte[] gzBuffer = Convert.FromBase64String(compressedText);
            using (MemoryStream ms = new MemoryStream())
            {
                // msgLength sets the output size; if the compressed data ends early, the loop
                // stops and the rest of the buffer stays zero.
                int msgLength = BitConverter.ToInt32(gzBuffer, 0);
                ms.Write(gzBuffer, 4, gzBuffer.Length - 4);

                byte[] buffer = new byte[msgLength];

                ms.Position = 0;
                using (GZipStream zip = new GZipStream(ms, CompressionMode.Decompress))
                {
                    int read = 0;
                    // GZipStream.Read may return fewer bytes than requested, so it is called
                    // repeatedly until the buffer is full or a read returns 0.
                    while (read < buffer.Length)
                    {
                        int n = zip.Read(buffer, read, buffer.Length - read);
                        if (n == 0)
                        {
                            break;
                        }
                        read += n;
                    }
                }

                return Encoding.UTF8.GetString(buffer, 0, buffer.Length);
            }
        }
    }
}
