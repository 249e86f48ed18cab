using BriveVik.Data.Common.Matching.MatchCalculator;

namespace BriveVik.WindowlessComponents.Special.Predefined.Matching
{
	/// <summary>
	/// Result of a LatLonMatchCalculator: how many rows hold usable coordinates and the quality
	/// (traffic light) derived from it.
	/// </summary>
	public class LatLonMatchResult
	{
		/// <summary>
		/// The table or one of the columns was missing; Quality is Invalid then.
		/// </summary>
		public bool HasError { get; set; }

		public AmpelValues Quality { get; set; } = AmpelValues.Invalid;

		/// <summary>Rows whose coordinates lie in the valid area.</summary>
		public int ValidCount { get; set; }

		/// <summary>Rows with a value that is no coordinate or lies outside the valid area.</summary>
		public int InvalidCount { get; set; }

		/// <summary>Rows without latitude and longitude; they do not count.</summary>
		public int EmptyCount { get; set; }
	}
}
