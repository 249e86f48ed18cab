/*
 * Event data holding a file's full path, fixed at construction.
 */
namespace BriveVik.Data.Providers.Export
{
	public class FileCreatedEventArgs : System.EventArgs
	{
		public FileCreatedEventArgs(string fullPath)
		{
			this.FullPath = fullPath;
		}

		public string FullPath
		{
			get;
			private set;
		}
	}
}
