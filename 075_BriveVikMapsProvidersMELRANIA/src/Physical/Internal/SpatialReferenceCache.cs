/*
 * Caches spatial references parsed from Proj4 strings and hands out clones, so callers never
 * change the cached objects.
 */
using System.Collections.Generic;

using BriveVik.Projection;

namespace BriveVik.Maps.Providers.MELRANIA.Physical.Internal
{
	internal class SpatialReferenceCache
	{
		private SpatialReferenceCache()
		{
		}

		public static SpatialReferenceCache Instance { get; private set; } = new SpatialReferenceCache();

		Dictionary<string, SpatialReference> _createdReferences;
		public int MaxEntries { get; set; } = 30;
		public SpatialReference ToSpatialReference(string melraniaProjString)
		{
			if (_createdReferences == null)
				_createdReferences = new Dictionary<string, SpatialReference>();

			if(_createdReferences.TryGetValue(melraniaProjString, out var sr))
				return sr.CloneTyped();

			var sr2 = SpatialReferenceEncoding.GetSpatialReference(melraniaProjString, SpatialReferenceEncodings.Proj4);
			sr = sr2;

			// The check runs before adding, so with MaxEntries 30 the cache grows to 31 entries,
			// and the 32nd distinct string empties it and becomes the only entry.
			if (_createdReferences.Count > this.MaxEntries)
				_createdReferences.Clear();

			_createdReferences[melraniaProjString] = sr;

			return sr.CloneTyped();
		}

	}
}
