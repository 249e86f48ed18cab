using System;

namespace BriveVik.Easymap.App.Feed
{
	/// <summary>
	/// The feed was built anew. Force: the user asked for it, so it is shown.
	/// </summary>
	public class FeedChangedArgs : EventArgs
	{
		public bool Force { get; set; }
	}
}
