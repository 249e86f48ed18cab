using BriveVik.Drawing;

namespace BriveVik.Maps.Providers.SpecialSupports
{
	/// <summary>
	/// Arguments for CustomPickDelegate.
	/// </summary>
	public class CustomPickTestArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CustomPickTestArgs"/> class.
		/// </summary>
		/// <param name="point">The point.</param>
		/// <param name="displayContext">The display context.</param>
		/// <param name="minimumClickTolerance">The minimum click tolerance, which can be used for a default test.</param>
		public CustomPickTestArgs(PointF point, BriveVik.Maps.Layout.Styles.IStylingContext displayContext, float minimumClickTolerance)
		{
			// The values are stored as given, with no null check on the styling context and no
			// range check on the tolerance. The setters stay public, so a handler may still
			// replace any of them later.
			Point = point;
			StylingContext = displayContext;
			MinimumClickTolerance = minimumClickTolerance;
		}

		/// <summary>
		/// The point in world coordinates
		/// </summary>
		public PointF Point { get; set; }

		/// <summary>
		/// The display context, that defines how to display the found data
		/// </summary>
		public BriveVik.Maps.Layout.Styles.IStylingContext StylingContext { get; set; }

		/// <summary>
		/// Gets the minimum click tolerance, which can be used for a default test.
		/// </summary>
		/// <value>
		/// The minimum click tolerance.
		/// </value>
		public float MinimumClickTolerance { get; set; }
	}
}
