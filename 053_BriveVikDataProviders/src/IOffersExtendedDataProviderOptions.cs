/*
 * Declares two read-only flags reporting whether ordering and filtering are supported.
 */
using System.ComponentModel;

namespace BriveVik.Data.Providers {
	/// <summary>
	/// Description of IOffersExtendedDataProviderOptions.
	/// </summary>
	public interface IOffersExtendedDataProviderOptions {
		bool SupportsOrdering { get; }
		bool SupportsFiltering { get; }
	}
}
