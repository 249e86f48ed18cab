/*
 * Computes the standard CRC-32 checksum (reflected polynomial 0xEDB88320, start value 0xFFFFFFFF,
 * final inversion) over byte arrays, streams or UTF-8 text. A static constructor fills one shared
 * 256-entry lookup table, and every instance method reads it, so instances hold no state of their
 * own. The static string helpers create an instance, run the string overload and return the result
 * as a number or as hex text.
 */
using System;
using System.IO;
using System.Text;

namespace BriveVik.Common.IO
{
    public class CRC32
    {
        /// <summary>
        /// Unlike the instance string overload, which returns 0, this rejects null or empty input
        /// with ArgumentNullException. "X8" pads the result to eight uppercase hex digits, so 0x1A
        /// becomes "0000001A".
        /// </summary>
        public static string ComputeChecksumString(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentNullException(nameof(value));
            }

            var crc = new CRC32();
            var hash = crc.ComputeChecksum(value);
            return hash.ToString("X8");
        }

        public static uint ComputeChecksumUint(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentNullException(nameof(value));
            }

            var crc = new CRC32();
            var checksumUint = crc.ComputeChecksum(value);
            return checksumUint;
        }

        /// <summary>
        /// Filled by the static constructor before any member runs and only read afterwards.
        /// </summary>
        static uint[] table;

        static CRC32()
        {
            uint poly = 0xedb88320u;
            table = new uint[256];

            uint temp = 0;
            // Each entry is the remainder for its byte value after eight shift steps. A set low
            // bit shifts and XORs in the polynomial, and a clear one only shifts, so entry 0 stays
            // 0.
            for (int i = 0; i < table.Length; ++i)
            {
                temp = (uint)i;
                for (int j = 8; j > 0; --j)
                {
                    if ((temp & 1) == 1)
                    {
                        temp = (uint)((temp >> 1) ^ poly);
                    }
                    else
                    {
                        temp >>= 1;
                    }
                }
                table[i] = temp;
            }
        }

        public uint ComputeChecksum(byte[] bytes)
        {
            // Each byte is XORed into the low byte of the running CRC to pick a table entry, which
            // is combined with the CRC shifted right by eight. An empty array leaves 0xFFFFFFFF,
            // which the inversion turns into 0.
            uint crc = 0xffffffff;
            for (int i = 0; i < bytes.Length; ++i)
            {
                byte index = (byte)(((crc) & 0xff) ^ bytes[i]);
                crc = (uint)((crc >> 8) ^ table[index]);
            }
            return ~crc;
        }

        public uint ComputeChecksum(Stream stream)
        {
            // Reads single bytes from the stream's current position until ReadByte returns -1. The
            // position is not reset first.
            uint crc = 0xffffffff;
            int value = 0;
            while (value >= 0)
            {
                value = stream.ReadByte();
                if (value < 0)
                    break;
                byte index = (byte)(((crc) & 0xff) ^ ((byte)value));
                crc = (uint)((crc >> 8) ^ table[index]);
            }
            return ~crc;
        }

        public uint ComputeChecksum(string text)
        {
            if (string.IsNullOrEmpty(text))
                return 0;
            return ComputeChecksum(Encoding.UTF8.GetBytes(text));
        }

    }
}
