using System.Collections.Generic;

namespace BriveVik.Maps.Providers.SpecialSupports
{
	/// <summary>
	/// Compares two items of type <see cref="AdditionalLayersProposalResult"/> on the ConnectionString
	/// </summary>
	public class AdditionalLayersProposalResultConnectionStringComparer : IEqualityComparer<AdditionalLayersProposalResult>
	{
		/// <summary>
		/// Gets the one and only instance of <see cref="AdditionalLayersProposalResultConnectionStringComparer"/>.
		/// </summary>
		public static AdditionalLayersProposalResultConnectionStringComparer Instance { get; private set; } = new AdditionalLayersProposalResultConnectionStringComparer();

		/// <summary>
		/// Two results count as equal when their ConnectionString values are equal, including when
		/// both are null. Neither x nor y is checked for null, so a null item throws here.
		/// </summary>
		bool IEqualityComparer<AdditionalLayersProposalResult>.Equals(AdditionalLayersProposalResult x, AdditionalLayersProposalResult y)
		{
			return object.Equals(x.ConnectionString, y.ConnectionString);
		}

		/// <summary>
		/// The hash must agree with Equals, so it uses only ConnectionString. An item whose
		/// ConnectionString is null hashes to zero, matching how Equals treats null.
		/// </summary>
		int IEqualityComparer<AdditionalLayersProposalResult>.GetHashCode(AdditionalLayersProposalResult obj)
		{
			return obj.ConnectionString?.GetHashCode() ?? 0;
		}
	}
}
