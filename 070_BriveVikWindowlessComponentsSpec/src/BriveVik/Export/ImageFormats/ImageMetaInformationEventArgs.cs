/*
 * Carries one kind of image metadata, fixed when the object is built, together with a value for it
 * that can be set later.
 */
namespace BriveVik.Export.ImageFormats
{
	public class ImageMetaInformationEventArgs
	{
		public ImageMetaInformationEventArgs(ImageMetaInformationTypes imageMetaInformationType)
		{
			this.ImageMetaInformationType = imageMetaInformationType;
		}
		public enum ImageMetaInformationTypes
		{
			Creator,
			Producer,
			Title,
			Author,
			Subject,
			Keywords,
			Comment,
			Description
		}
		public ImageMetaInformationTypes ImageMetaInformationType { get; private set; }
		/// <summary>
		/// The value is untyped and stays null until something assigns it.
		/// </summary>
		public object? Value { get; set; }
	}
}
