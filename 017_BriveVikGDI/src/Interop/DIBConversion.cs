using System;
using System.IO;
using BriveVik.Drawing;

namespace BriveVik.GDI.Interop
{
	/// <summary>
	/// Converts device independent bitmaps (CF_DIB clipboard data) into bitmaps.
	/// </summary>
	public class DIBConversion
	{
		/// <summary>
		/// Reads a DIB (BITMAPINFOHEADER, colour table and bits, no file header) from the stream
		/// and creates a bitmap with the given factory. A BITMAPFILEHEADER is put in front, so the
		/// factory can read it as an ordinary .bmp file.
		/// </summary>
		public static IBitmap GetFromDIBStream(Stream dib, IDrawingFactory factory)
		{
			byte[] dibBytes;
			using (var copy = new MemoryStream())
			{
				dib.CopyTo(copy);
				dibBytes = copy.ToArray();
			}
			if (dibBytes.Length < 40)
				throw new ArgumentException("DIB data too short", nameof(dib));

			int headerSize = BitConverter.ToInt32(dibBytes, 0);
			int bitCount = BitConverter.ToInt16(dibBytes, 14);
			int compression = BitConverter.ToInt32(dibBytes, 16);
			int clrUsed = BitConverter.ToInt32(dibBytes, 32);

			int colorTableSize;
			if (clrUsed > 0)
				colorTableSize = clrUsed * 4;
			else if (bitCount <= 8)
				colorTableSize = (1 << bitCount) * 4;
			else
				colorTableSize = 0;
			// BI_BITFIELDS with a plain BITMAPINFOHEADER: three colour masks follow the header.
			if (compression == 3 && headerSize == 40)
				colorTableSize += 12;

			const int fileHeaderSize = 14;
			int bitsOffset = fileHeaderSize + headerSize + colorTableSize;
			var bmp = new MemoryStream(fileHeaderSize + dibBytes.Length);
			using (var w = new BinaryWriter(bmp, System.Text.Encoding.ASCII, true))
			{
				w.Write((byte)'B');
				w.Write((byte)'M');
				w.Write(fileHeaderSize + dibBytes.Length);
				w.Write(0);
				w.Write(bitsOffset);
				w.Write(dibBytes);
			}
			bmp.Position = 0;
			return factory.CreateBitmap(bmp);
		}
	}
}
