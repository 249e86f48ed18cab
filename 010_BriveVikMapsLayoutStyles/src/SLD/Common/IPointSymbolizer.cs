namespace BriveVik.Maps.Layout.Styles.SLD.Common
{
	/// <summary>
	/// Represents implementations of SLD PointSymbolizer.
	/// A PointSymbolizer is used to describe how the Geometry of a Feature
	/// should be drawn when that Feature is represented as a point (or a multipoint).
	/// </summary>
	/// <remarks>
	/// Go <see href="http://docs.geoserver.org/latest/en/user/styling/sld-reference/pointsymbolizer.html">here</see> for more information.
	/// </remarks>
	internal interface IPointSymbolizer : ISymbolizer
	{
		#region Properties

		/// <summary>
		/// Reads the <see cref="IGraphicSymbol"/> used for drawing.
		/// </summary>
		IGraphicSymbol Graphics { get; }
		
		#endregion
	}
}
