using System.Collections.Generic;

namespace BriveVik.Maps.Providers.SHP.Physical
{
	/// <summary>
	///		Interface that describes objects supporting files required in windows store bundles.
	/// </summary>
	interface IEmbeddable
	{
		/// <summary>
		/// Tells whether the object has files to bundle; the next member lists them for a base file
		/// name.
		/// </summary>
		bool IsEmbeddable();
		IEnumerable<string> GetEmbeddableFileNames(string baseFileName);
	}
}
