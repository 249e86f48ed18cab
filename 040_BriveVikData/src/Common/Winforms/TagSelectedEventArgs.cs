using System;
using BriveVik.Data.Matching.Tags;

namespace BriveVik.Data.Common.Winforms
{
	/// <summary>
	/// The tag the user picked from a tag list.
	/// </summary>
	public class TagSelectedEventArgs : EventArgs
	{
		public TagSelectedEventArgs(Tag tag)
		{
			Tag = tag;
		}

		public Tag Tag { get; }
	}
}
