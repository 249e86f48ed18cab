/*
 * Reads and writes palette files as arrays of colours. LoadFromFile reads the whole file and uses
 * the binary RIFF reader when bytes 0 to 3 spell "RIFF" and bytes 8 to 11 spell "PAL "; any other
 * file goes to the text reader. Either reader returns null when it finds no colour. SaveToFile
 * always writes the RIFF form, with one four-byte entry per colour whose flag byte is zero, so
 * alpha is not stored.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using BriveVik.Drawing;

namespace BriveVik.Common.Graphics
{
    /// <summary>
    /// Palette files (*.pal): the Windows RIFF palette ("RIFF" .. "PAL " with a "data" chunk
    /// holding a LOGPALETTE: version 0x0300, count, then red, green, blue, flags per entry).
    /// Text palettes in the JASC-PAL form (header, version, count, one "r g b" line per colour)
    /// are read as well. Colours are opaque.
    /// </summary>
    public static class PalFile
    {
        private const ushort PalVersion = 0x0300;

        /// <summary>
        /// The colours of the palette file; null when the file holds no palette.
        /// </summary>
        public static Color[] LoadFromFile(string filename)
        {
            byte[] data = File.ReadAllBytes(filename);
            // The length test guards the two four-byte reads at offsets 0 and 8; a short file or a
            // text file falls through to ReadJasc.
            if (data.Length >= 12 && Encoding.ASCII.GetString(data, 0, 4) == "RIFF" && Encoding.ASCII.GetString(data, 8, 4) == "PAL ")
            {
                return ReadRiff(data);
            }
            return ReadJasc(data);
        }

        /// <summary>
        /// Writes the colours as RIFF palette; true when written.
        /// </summary>
        public static bool SaveToFile(string filename, Color[] colors)
        {
            if (colors == null)
            {
                throw new ArgumentNullException(nameof(colors));
            }
            // The data chunk holds the 2-byte version, the 2-byte count and 4 bytes per colour;
            // for example, 16 colours give 4 + 4 * 16 = 68.
            int dataSize = 4 + 4 * colors.Length;
            using (FileStream fs = new FileStream(filename, FileMode.Create, FileAccess.Write))
            using (BinaryWriter w = new BinaryWriter(fs, Encoding.ASCII))
            {
                w.Write(Encoding.ASCII.GetBytes("RIFF"));
                // The RIFF size counts everything after this field: the 4-byte form type "PAL ",
                // the 8-byte chunk header and the chunk data, for example 4 + 8 + 68 = 80 for 16
                // colours.
                w.Write((uint)(4 + 8 + dataSize));
                w.Write(Encoding.ASCII.GetBytes("PAL "));
                w.Write(Encoding.ASCII.GetBytes("data"));
                w.Write((uint)dataSize);
                w.Write(PalVersion);
                w.Write((ushort)colors.Length);
                foreach (Color c in colors)
                {
                    w.Write(c.R);
                    w.Write(c.G);
                    w.Write(c.B);
                    w.Write((byte)0);
                }
            }
            return true;
        }

        private static Color[] ReadRiff(byte[] data)
        {
            // Chunks start after the 12-byte RIFF header; each has a 4-byte id and a 4-byte size
            // read with BitConverter, and chunks other than "data" are skipped.
            int pos = 12;
            while (pos + 8 <= data.Length)
            {
                string id = Encoding.ASCII.GetString(data, pos, 4);
                int size = BitConverter.ToInt32(data, pos + 4);
                pos += 8;
                if (id == "data")
                {
                    if (pos + 4 > data.Length)
                    {
                        return null;
                    }
                    // Skips the 2-byte version at pos and reads the entry count after it, so
                    // entries start at pos + 4.
                    int count = BitConverter.ToUInt16(data, pos + 2);
                    int p = pos + 4;
                    List<Color> colors = new List<Color>(count);
                    // Stops early when the file ends before count entries. Each entry is 4 bytes,
                    // but only red, green and blue are read; the flag byte is skipped.
                    for (int n = 0; n < count && p + 3 <= data.Length; n++, p += 4)
                    {
                        colors.Add(Color.FromArgb(data[p], data[p + 1], data[p + 2]));
                    }
                    return colors.Count > 0 ? colors.ToArray() : null;
                }
                // Chunks are padded to an even length.
                pos += size + (size & 1);
            }
            return null;
        }

        private static Color[] ReadJasc(byte[] data)
        {
            // The split drops blank lines, so lines[1] is the version and lines[2] the count, with
            // either CR LF or LF endings.
            string[] lines = Encoding.ASCII.GetString(data).Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            if (lines.Length < 3 || lines[0].Trim() != "JASC-PAL")
            {
                return null;
            }
            int count;
            if (!Int32.TryParse(lines[2].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out count))
            {
                return null;
            }
            List<Color> colors = new List<Color>(count);
            // Reads until count colours are found or the lines run out; a line without three
            // integers is skipped and does not count toward the total.
            for (int n = 3; n < lines.Length && colors.Count < count; n++)
            {
                string[] parts = lines[n].Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                int r, g, b;
                if (parts.Length >= 3
                    && Int32.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out r)
                    && Int32.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out g)
                    && Int32.TryParse(parts[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out b))
                {
                    colors.Add(Color.FromArgb(r, g, b));
                }
            }
            return colors.Count > 0 ? colors.ToArray() : null;
        }
    }
}
