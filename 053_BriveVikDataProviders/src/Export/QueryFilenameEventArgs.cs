/*
 * Event data with a Filename that a handler can fill in.
 */
namespace BriveVik.Data.Providers.Export
{
	public class QueryFilenameEventArgs : System.EventArgs
	{
		public string Filename
		{
			get;
			set;
		}

		public QueryFilenameEventArgs()
		{
		}
	}
}
