/*
 * Holds the metadata of one query result saved to disk, and builds the two texts shown for it in a
 * list.
 */
using System;

namespace BriveVik.Data.Providers.Gartavel.DataApi
{
	public class SavedQuery
	{
		public string Filename { get; set; }
		public String Category { get; set; }
		public string TableName { get; set; }
		public string Filter { get; set; }
		public int MaxRows { get; set; }
		public DateTime Timestamp { get; set; }
		public string Description
		{
			get
			{
				// The g format gives the current culture's short date and time, followed by
				// category and table joined by a slash.
				var result = String.Format("{0:g} - {1}/{2}", this.Timestamp, this.Category, this.TableName);
				return result;
			}
		}
		public string ExtraDescription
		{
			get
			{
				if (!String.IsNullOrEmpty(this.Filter))
					return this.Filter;
				return String.Empty;
			}
		}
	}
}
