/*
 * Two type converters map enumeration values to display strings by position in parallel arrays, so
 * the value and text arrays must stay the same length and in matching order.
 */
using BriveVik.Common.TypeConverter;
using BriveVik.Common;
using BriveVik.PTVConnector.Structs;

namespace BriveVik.PTVConnector
{
	public class ImageProcessingOptionsTypeConverter : KlartextTypeConverter
	{
		/// <summary>
		/// In this pairing, Automatic shows Automatisch, Mixed shows Normal, and PureMetafile shows
		/// SehrHochLangsam.
		/// </summary>
		public ImageProcessingOptionsTypeConverter() : base(
			new object[] { ImageProcessingOptions.Automatic, ImageProcessingOptions.Mixed, ImageProcessingOptions.PureMetafile },
			new string[] { ImageProcessingOptions_Resources.Automatisch, ImageProcessingOptions_Resources.Normal, ImageProcessingOptions_Resources.SehrHochLangsam }
			) { }
	}

	public class ScreenImageProcessingOptionsTypeConverter : KlartextTypeConverter
	{
		/// <summary>
		/// Here Low is paired with Niedrig and High with Hoch.
		/// </summary>
		public ScreenImageProcessingOptionsTypeConverter()
			: base(
			new object[] { ScreenImageProcessingOptions.Low, ScreenImageProcessingOptions.High },
			new string[] { ImageProcessingOptions_Resources.Niedrig, ImageProcessingOptions_Resources.Hoch }
			)
		{ }
	}
}
