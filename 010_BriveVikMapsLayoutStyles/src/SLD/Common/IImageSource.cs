using System;

namespace BriveVik.Maps.Layout.Styles.SLD.Common
{
	/// <summary>
	/// Represents implementations of SLD ImageSource.
	/// The ExternalGraphic element specifies either an image in an external
	/// file or a reference to a font for point symbolizers, or a source
	/// image file for raster symbolizers.
	/// </summary>
	/// <remarks>
	/// Go <see href="http://docs.geoserver.org/latest/en/user/styling/sld-reference/graphics.html">here</see> for more information.
	/// </remarks>
	internal interface IImageSource
	{
		#region Properties

		/// <summary>
		/// Reads the location of an external image file or font marker.
		/// </summary>
		String Url { get; }

		/// <summary>
		/// Reads the mime type of the image.
		/// </summary>
		String Format { get; }

		#endregion
	}
}
