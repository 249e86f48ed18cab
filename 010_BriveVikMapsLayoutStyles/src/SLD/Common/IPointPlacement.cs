namespace BriveVik.Maps.Layout.Styles.SLD.Common
{
	/// <summary>
	/// Represents implementations of SLD PointPlacement.
	/// The PointPlacement element governs how labels are placed with respect to a point.
	/// </summary>
	/// <remarks>
	/// Go <see href="http://docs.geoserver.org/latest/en/user/styling/sld-reference/pointplacement.html">here</see> for more information.
	/// </remarks>
	internal interface IPointPlacement
	{
		#region Properties

		/// <summary>
		/// Reads a counter-clockwise rotation for the text, in degrees.
		/// </summary>
		IUnionValueOrExpression Rotation { get;	}

		/// <summary>
		/// Reads the left-right displacement for the text from the actual point being labeled.
		/// A positive number increases the distance to the right; a negative number to the left.
		/// </summary>
		IUnionValueOrExpression DisplacementX { get; }

		/// <summary>
		/// Reads the up-down displacement for the text from the actual point being labeled.
		/// A positive number increases the distance to upwards; a negative number downwards.
		/// </summary>
		IUnionValueOrExpression DisplacementY { get; }

		/// <summary>
		/// Reads the normalized X coordinate (0..1) of the anchor point (relative to the text).
		/// </summary>
		IUnionValueOrExpression AnchorPointX { get; }

		/// <summary>
		/// Reads the normalized Y coordinate (0..1) of the anchor point (relative to the text).
		/// </summary>
		IUnionValueOrExpression AnchorPointY { get; }
		#endregion
	}
}
