/*
 * Holds the target file name used when an image is saved.
 */
namespace BriveVik.Export.ImageFormats
{
	public class SaveImageToFileEventArgs
	{
		public SaveImageToFileEventArgs(string filename)
		{
			Filename = filename;
		}

		/// <summary>
		/// Builds a new instance that holds only newFilename; nothing is copied from originalArgs.
		/// </summary>
		public static SaveImageToFileEventArgs ReplaceFilename(SaveImageToFileEventArgs originalArgs, string newFilename)
		{
			var ns = new SaveImageToFileEventArgs(newFilename);

			return ns;
		}

		public string Filename { get; private set; }
	}
}
