using System;
using System.IO;
using System.Text;

namespace BriveVik.GDI.Interop
{
	/// <summary>
	/// Shell link (.lnk) files.
	/// </summary>
	public class FileShortcut
	{
		/// <summary>
		/// The target of a shell link (.lnk) file, read from its LinkInfo (local base path and
		/// common path suffix); any other path, or a link without a local target, is returned as
		/// it is.
		/// </summary>
		public static string Resolve(string path)
		{
			if (string.IsNullOrEmpty(path) || !path.EndsWith(".lnk", StringComparison.OrdinalIgnoreCase) || !File.Exists(path))
			{
				return path;
			}
			try
			{
				byte[] data = File.ReadAllBytes(path);
				// ShellLinkHeader: HeaderSize 0x4C, LinkFlags at 0x14.
				if (data.Length < 0x4C || BitConverter.ToUInt32(data, 0) != 0x4C)
				{
					return path;
				}
				uint linkFlags = BitConverter.ToUInt32(data, 0x14);
				int pos = 0x4C;
				if ((linkFlags & 0x1) != 0) // HasLinkTargetIDList
				{
					pos += 2 + BitConverter.ToUInt16(data, pos);
				}
				if ((linkFlags & 0x2) == 0) // HasLinkInfo
				{
					return path;
				}
				int linkInfo = pos;
				uint linkInfoFlags = BitConverter.ToUInt32(data, linkInfo + 8);
				if ((linkInfoFlags & 0x1) == 0) // VolumeIDAndLocalBasePath
				{
					return path;
				}
				int localBasePathOffset = BitConverter.ToInt32(data, linkInfo + 16);
				int commonPathSuffixOffset = BitConverter.ToInt32(data, linkInfo + 24);
				string basePath = ReadAnsi(data, linkInfo + localBasePathOffset);
				string suffix = ReadAnsi(data, linkInfo + commonPathSuffixOffset);
				string target = basePath + suffix;
				return string.IsNullOrEmpty(target) ? path : target;
			}
			catch (Exception)
			{
				return path;
			}
		}

		private static string ReadAnsi(byte[] data, int start)
		{
			int end = start;
			while (end < data.Length && data[end] != 0)
			{
				end++;
			}
			return Encoding.Default.GetString(data, start, end - start);
		}
	}
}
