using BriveVik.Common.ComponentModel;
using System.Collections.Generic;

namespace BriveVik.Maps.Analysis.Recordbased.Geocoder
{
#pragma warning disable 1591

	/// <summary>
	/// Repräsentiert eine Komponente, welche Namen von benötigten Properties vorhält (z.B. der Geocoder für die Feldnamen).
	/// </summary>
	public interface IHasBindingDesriptors
	{
		/// <summary>
		/// Returns a new list on each call in the usual pattern; callers should not rely on
		/// identity.
		/// </summary>
		List<BriveVik.Maps.Analysis.Bindings.BindingDescriptor> GetBindingDesriptors();
	}
}
