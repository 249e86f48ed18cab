namespace BriveVik.Maps.Layout.Styles.SLD.Common
{
	/// <summary>
	/// Represents implementations of SLD PolygonSymbolizer.
	/// A PolygonSymbolizer is used to describe how the Geometry of a Feature
	/// should be drawn when that Feature is represented as a polygon (or a multipolygon).
	/// </summary>
	/// <remarks>
	/// Go <see href="http://docs.geoserver.org/latest/en/user/styling/sld-reference/polygonsymbolizer.html">here</see> for more information.
	/// </remarks>
	internal interface IPolygonSymbolizer : ISymbolizer
	{
		#region Properties

		/// <summary>
		/// Reads the <see cref="IStroke"/> of this <see cref="IPolygonSymbolizer"/>.
		/// It defines how the stroke of the shape is drawn.
		/// </summary>
		IStroke Stroke { get; }

		/// <summary>
		/// Reads the <see cref="IFill"/> of this <see cref="IPolygonSymbolizer"/>.
		/// It defines how the interior of the shape is drawn.
		/// </summary>
		IFill Fill { get; }

		#endregion
	}
}
