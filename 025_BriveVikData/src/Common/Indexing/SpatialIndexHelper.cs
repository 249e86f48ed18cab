using System;
using System.ComponentModel;

namespace BriveVik.Data.Common.Indexing
{
	/// <summary>
	/// Helper class for managing SpatialIndizes.
	/// </summary>
	public static class SpatialIndexHelper
	{
		/// <summary>
		/// Helper routine for HandleAddIndex of IIndexRowSource interface.
		/// </summary>
		/// <param name="indexCollection">Current index collection where new index should be appended.</param>
		/// <param name="property">New property from which new index can be defined.</param>
		/// <param name="indexType">Type of the index.</param>
		/// <param name="creatorFunction">Method that creates the new index from the property.</param>
		/// <returns><c>true</c> if index already exists or was created otherwise <c>false</c>.</returns>
		public static bool HandleAddSpatialIndex(IndexCollection indexCollection, PropertyDescriptor property, Type indexType, Func<SpatialIndex> creatorFunction)
		{
			if (creatorFunction == null) throw new ArgumentNullException("creatorFunction");
			if (indexCollection == null) throw new ArgumentNullException("indexCollection");
			if (property == null) throw new ArgumentNullException();
			if (indexType != typeof(SpatialIndex)) return false;
			if (indexCollection.Contains(property.Name, indexType)) return true;

			IIndex newIndex = creatorFunction();
			indexCollection.Add(newIndex);
			newIndex.Invalidate();

			return true;
		}
	}
}
