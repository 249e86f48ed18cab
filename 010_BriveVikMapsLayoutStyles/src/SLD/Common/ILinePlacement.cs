namespace BriveVik.Maps.Layout.Styles.SLD.Common
{
	/// <summary>
	/// Represents implementations of SLD LinePlacement.
	/// The LinePlacement element governs how labels are placed along linear
	/// geometries like streams and roads, the place where the shield should
	/// be drawn, and so on.
	/// </summary>
	/// <remarks>
	/// Go <see href="http://docs.geoserver.org/latest/en/user/styling/sld-reference/lineplacement.html">here</see> for more information.
	/// </remarks>
	internal interface ILinePlacement
	{
		#region Properties

		/// <summary>
		/// Reads a flag to mark if repeated line features are required.
		/// </summary>
		bool IsRepeated { get; }

		/// <summary>
		/// Reads the distance between two subsequent occurrences of the
		/// same label along the same line.
		/// </summary>
		IUnionValueOrExpression Gap { get; }

		/// <summary>
		/// Reads the distance from the end of the line at which the placement
		/// should start from.
		/// </summary>
		IUnionValueOrExpression InitialGap { get; }

		/// <summary>
		/// Reads the distance between the actual feature and where the text should
		/// be placed instead (useful in cartography).
		/// </summary>
		IUnionValueOrExpression PerpendicularOffset { get; }

		#endregion
	}
}
