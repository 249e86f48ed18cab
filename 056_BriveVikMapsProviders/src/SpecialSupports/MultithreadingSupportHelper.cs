namespace BriveVik.Maps.Providers.SpecialSupports
{
	/// <summary>
	/// Utility class for the <see cref="IMultithreadingSupport"/> interface.
	/// </summary>
	public class MultithreadingSupportHelper
	{
		/// <summary>
		/// Determines whether a specified logical layer supports multithreading for a specified multithreaded access type.
		/// </summary>
		/// <param name="logicalLayer">The logical layer.</param>
		/// <param name="ma">The type of multithreaded access.</param>
		/// <param name="defaultValue">The default value, returned when <paramref name="logicalLayer"/> does not implement the interface <see cref="IMultithreadingSupport"/>.</param>
		/// <returns><c>true</c> if the specified logical layer supports multithreading for a specified multithreaded access type; otherwise, <c>false</c>.</returns>
		public static bool SupportsMultithreading(IGeographicStructure logicalLayer, MultithreadedAccessType ma, bool defaultValue = false)
		{
			// A layer that does not implement IMultithreadingSupport cannot answer, so the
			// caller's defaultValue decides. The default of false means such a layer is treated as
			// single-threaded.
			IMultithreadingSupport mt = logicalLayer as IMultithreadingSupport;
			if (mt == null)
				return defaultValue;
			// Only the layer itself decides for a given access type. A null logicalLayer also
			// lands in the defaultValue branch above.
			return mt.SupportsMultithreading(ma);
		}
	}
}
