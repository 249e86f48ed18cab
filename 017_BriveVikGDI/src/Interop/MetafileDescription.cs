using System;
using System.IO;
using System.Text;
using BriveVik.Drawing;
using BriveVik.Drawing.Imaging;

namespace BriveVik.GDI.Interop
{
	/// <summary>
	/// SaveCommented writes no file and ignores all its arguments. GetDescription and SetDescription
	/// read and write the description text of the EMF header (nDescription/offDescription); the parts
	/// of the description, separated by '\0' in the file, are separated by line breaks here.
	/// </summary>
	public class MetafileDescription
	{
    /// <summary>
    /// Vorgesehen zum Speichern einer Grafik als Metafile mit Kommentardaten; bewirkt derzeit nichts.
    /// </summary>
		public static void SaveCommented(string filename, Drawing.Imaging.IMetafile pMf, String comment)
		{
		}

		// Byte offsets in ENHMETAHEADER.
		private const int OffSize = 4;
		private const int OffSignature = 40;
		private const int OffBytes = 48;
		private const int OffNDescription = 60;
		private const int OffOffDescription = 64;
		private const int OffCbPixelFormat = 88;
		private const int OffOffPixelFormat = 92;
		private const int MinHeaderSize = 88;
		private const int EmfSignature = 0x464D4520;

		private static byte[] GetEmfBytes(IMetafile mf)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				if (!mf.SaveEnhMetafileToStream(ms))
					return null;
				byte[] bytes = ms.ToArray();
				if (bytes.Length < MinHeaderSize || BitConverter.ToInt32(bytes, 0) != 1 || BitConverter.ToInt32(bytes, OffSignature) != EmfSignature)
					return null;
				return bytes;
			}
		}

		/// <summary>
		/// The description of the metafile's header; the metafile's own Description when its bytes
		/// cannot be read.
		/// </summary>
		public static string GetDescription(IMetafile mf)
		{
			if (mf == null)
				throw new ArgumentNullException(nameof(mf));
			byte[] bytes = GetEmfBytes(mf);
			if (bytes == null)
				return mf.Description;

			int nDescription = BitConverter.ToInt32(bytes, OffNDescription);
			int offDescription = BitConverter.ToInt32(bytes, OffOffDescription);
			if (nDescription <= 0 || offDescription <= 0 || offDescription + nDescription * 2 > bytes.Length)
				return string.Empty;

			string text = Encoding.Unicode.GetString(bytes, offDescription, nDescription * 2);
			return text.TrimEnd('\0').Replace('\0', '\n');
		}

		/// <summary>
		/// A new metafile, made by the factory, with the same records and the given description.
		/// </summary>
		public static IMetafile SetDescription(IMetafile mf, string description, IDrawingFactory df)
		{
			if (mf == null)
				throw new ArgumentNullException(nameof(mf));
			if (df == null)
				throw new ArgumentNullException(nameof(df));
			byte[] bytes = GetEmfBytes(mf);
			if (bytes == null)
				throw new InvalidOperationException("Das Metafile kann nicht gelesen werden.");

			int headerSize = BitConverter.ToInt32(bytes, OffSize);
			int nDescription = BitConverter.ToInt32(bytes, OffNDescription);
			int offDescription = BitConverter.ToInt32(bytes, OffOffDescription);

			// The fixed part of the header ends where the old description starts (or with the
			// header); a pixel format block after it is dropped.
			int fixedSize = (nDescription > 0 && offDescription >= MinHeaderSize && offDescription < headerSize) ? offDescription : headerSize;
			fixedSize = Math.Min(fixedSize, headerSize);

			string text = string.IsNullOrEmpty(description) ? string.Empty : description.Replace("\r\n", "\n").Replace('\n', '\0') + "\0\0";
			byte[] descBytes = Encoding.Unicode.GetBytes(text);
			int descSize = (descBytes.Length + 3) & ~3;

			int newHeaderSize = fixedSize + descSize;
			int recordsSize = bytes.Length - headerSize;
			byte[] result = new byte[newHeaderSize + recordsSize];
			Buffer.BlockCopy(bytes, 0, result, 0, fixedSize);
			Buffer.BlockCopy(descBytes, 0, result, fixedSize, descBytes.Length);
			Buffer.BlockCopy(bytes, headerSize, result, newHeaderSize, recordsSize);

			WriteInt32(result, OffSize, newHeaderSize);
			WriteInt32(result, OffBytes, result.Length);
			WriteInt32(result, OffNDescription, text.Length);
			WriteInt32(result, OffOffDescription, text.Length > 0 ? fixedSize : 0);
			if (fixedSize >= OffOffPixelFormat + 4)
			{
				WriteInt32(result, OffCbPixelFormat, 0);
				WriteInt32(result, OffOffPixelFormat, 0);
			}

			IMetafile newMf = df.CreateMetafile(result);
			newMf.Description = description;
			return newMf;
		}

		private static void WriteInt32(byte[] bytes, int offset, int value)
		{
			byte[] b = BitConverter.GetBytes(value);
			Buffer.BlockCopy(b, 0, bytes, offset, 4);
		}
	}
}
