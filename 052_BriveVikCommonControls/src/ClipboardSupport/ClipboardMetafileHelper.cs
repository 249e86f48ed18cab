using System;
using System.IO;
using System.Windows.Forms;
using BriveVik.Drawing.Winforms;
using Metafile = System.Drawing.Imaging.Metafile;

namespace BriveVik.GDI.Interop
{
	/// <summary>
	/// Enhanced metafiles on the clipboard and in streams (System.Drawing only knows them as
	/// images). Hands on to <see cref="WFMetafile"/>; where the native clipboard is missing, the
	/// managed clipboard is used.
	/// </summary>
	public static class ClipboardMetafileHelper
	{
		/// <summary>
		/// A copy of the metafile on the clipboard, or null.
		/// </summary>
		public static Metafile GetEnhMetafileFromClipboard(IntPtr hWnd)
		{
			try
			{
				var mf = WFMetafile.GetEnhMetafileFromClipboard(hWnd) as WFMetafile;
				if (mf != null)
					return mf.Metafile;
			}
			catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException)
			{
			}
			return Clipboard.GetData(DataFormats.EnhancedMetafile) as Metafile;
		}

		/// <summary>
		/// Puts a copy of the metafile on the clipboard; emptyClipboard clears the other formats
		/// first.
		/// </summary>
		public static void PutEnhMetafileOnClipboard(IntPtr hWnd, Metafile mf, bool emptyClipboard)
		{
			if (mf == null)
				return;
			try
			{
				new WFMetafile(mf).PutEnhMetafileOnClipboard(hWnd, emptyClipboard);
				return;
			}
			catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException)
			{
			}
			var data = new DataObject();
			data.SetData(DataFormats.EnhancedMetafile, mf);
			Clipboard.SetDataObject(data, true);
		}

		/// <summary>
		/// Writes the metafile as EMF file content into the stream.
		/// </summary>
		public static bool SaveEnhMetafileToStream(Metafile mf, Stream stream)
		{
			if (mf == null || stream == null)
				return false;
			try
			{
				return new WFMetafile(mf).SaveEnhMetafileToStream(stream);
			}
			catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException)
			{
				mf.Save(stream, System.Drawing.Imaging.ImageFormat.Emf);
				return true;
			}
		}
	}
}
