using System.Collections.Generic;

namespace BriveVik.Maps.Layout.Styles.SLD.Common
{
	/// <summary>
	/// Represents implementations of SLD GraphicSymbol.
	/// </summary>
	/// <remarks>
	/// Go <see href="http://docs.geoserver.org/latest/en/user/styling/sld-reference/graphics.html">here</see> for more information.
	/// </remarks>
	internal interface IGraphicSymbol
	{
		#region Properties

		/// <summary>
		/// Reads a collection of external image sources referenced by <see cref="IGraphicSymbol"/>.
		/// </summary>
		IEnumerable<IImageSource> ExternalImageSources { get; }

		/// <summary>
		/// Reads a list of marks, by default a square in solid gray.
		/// </summary>
		IEnumerable<IMark> Marks { get; }

		/// <summary>
		/// Reads a number controlling the size of the whole symbol.
		/// </summary>
		IUnionValueOrExpression Size { get; }

		/// <summary>
		/// Reads a number controlling the opacity of the whole symbol.
		/// </summary>
		IUnionValueOrExpression Opacity { get; }

		#endregion
	}
}
