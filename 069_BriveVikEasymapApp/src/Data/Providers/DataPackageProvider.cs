using System.Collections.Generic;
using System.IO;
using BriveVik.Maps.Providers;

namespace BriveVik.Easymap.App.Data.Providers
{
	/// <summary>
	/// Erweiterter DataPackageProvider, der zusätzlich die Ordner in den Suchpfaden durchsucht.
	/// </summary>
	public class DataPackageProvider : BriveVik.Data.Providers.DataPackageProvider.DataPackageProvider
	{
		/// <summary>
		/// Ermittelt die Ordner, in denen nach den Datenpaketen gesucht werden soll.
		/// </summary>
		protected override IEnumerable<string> GetPackageFolders()
		{
			// Base folders come first, then one "data" subfolder per search path, in search path
			// order; subfolders that do not exist are skipped.
			foreach (string path in base.GetPackageFolders())
				yield return path;

			foreach (string path in SearchPath.Current)
			{
				string dataPath = Path.Combine(path, "data");

				if (Directory.Exists(dataPath))
					yield return dataPath;
			}
		}
	}
}
