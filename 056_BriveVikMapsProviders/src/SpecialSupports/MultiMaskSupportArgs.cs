using BriveVik.Geometry;
using System.Collections;

namespace BriveVik.Maps.Providers.SpecialSupports
{
	/// <summary>
	/// Arguments for the MultiMask calculation
	/// </summary>
	public class MultiMaskSupportArgs
	{
		/// <summary>
		/// Gets or sets the keys for which to create the multi mask.
		/// </summary>
		/// <value>
		/// The keys.
		/// </value>
		public IEnumerable Keys { get; set; }
		/// <summary>
		/// Gets or sets the result.
		/// </summary>
		/// <value>
		/// The result.
		/// </value>
		public PolyPolygonF Result { get; set; }
		/// <summary>
		/// Gets or sets the application specific tag. This is not used by the library.
		/// </summary>
		/// <value>
		/// The tag.
		/// </value>
		public object Tag { get; set; }
	}
}
