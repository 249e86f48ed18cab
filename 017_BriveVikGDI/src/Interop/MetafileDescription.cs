using System;

namespace BriveVik.GDI.Interop
{
	/// <summary>
	/// SaveCommented writes no file and ignores all its arguments.
	/// </summary>
	public class MetafileDescription
	{
    /// <summary>
    /// Vorgesehen zum Speichern einer Grafik als Metafile mit Kommentardaten; bewirkt derzeit nichts.
    /// </summary>
		public static void SaveCommented(string filename, Drawing.Imaging.IMetafile pMf, String comment)
		{
		}
	}
}
