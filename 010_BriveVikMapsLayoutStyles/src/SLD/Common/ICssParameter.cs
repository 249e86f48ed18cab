namespace BriveVik.Maps.Layout.Styles.SLD.Common
{
	/// <summary>
	/// Represents implementations of SLD CssParameter.
	/// The CSS parameter specifies an attribute of the external Graphic, this can be
	/// a color, an opacity or some other physical attribute of the image.
	/// </summary>
	/// <remarks>
	/// Go <see href="http://docs.geoserver.org/latest/en/user/styling/sld-reference/graphics.html">here</see> for more information.
	/// </remarks>
	internal interface ICssParameter : IUnionValueOrExpression
	{
		#region Properties

		/// <summary>
		/// Reads the name of this parameter. Here is a selection of valid names:
		/// Opacity, Fill, Stroke, Stroke-Opacity, Stroke-Width.
		/// </summary>
		string Name { get; }

		#endregion
	}
}
