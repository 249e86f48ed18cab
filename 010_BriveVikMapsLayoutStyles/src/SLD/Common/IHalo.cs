namespace BriveVik.Maps.Layout.Styles.SLD.Common
{
	/// <summary>
	/// Represents implementations of SLD Halo.
	/// </summary>
	/// <remarks>
	/// Go <see href="http://docs.geoserver.org/latest/en/user/styling/sld-reference/halo.html">here</see> for more information.
	/// </remarks>
	internal interface IHalo
	{
		#region Properties

		/// <summary>
		/// Reads the size of the border to build around the label text.
		/// </summary>
		IUnionValueOrExpression Radius { get; }

		/// <summary>
		/// Reads the fill definition for the halo radius. If omitted the default white is used.
		/// </summary>
		IFill Fill { get; }

		#endregion
	}
}
