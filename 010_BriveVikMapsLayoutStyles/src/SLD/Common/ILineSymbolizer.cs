namespace BriveVik.Maps.Layout.Styles.SLD.Common
{
	/// <summary>
	/// Represents implementations of SLD LineSymbolizer.
	/// A LineSymbolizer is used to draw a visible "stroke" along a linear geometry.
	/// </summary>
	/// <remarks>
	/// Go <see href="http://docs.geoserver.org/latest/en/user/styling/sld-reference/linesymbolizer.html">here</see> for more information.
	/// </remarks>
	internal interface ILineSymbolizer : ISymbolizer
	{
		#region Properties

		/// <summary>
		/// Reads the <see cref="IStroke"/> of this <see cref="ILineSymbolizer"/>.
		/// It defines how the line should be drawn.
		/// </summary>
		IStroke Stroke { get; }

		#endregion
	}
}
