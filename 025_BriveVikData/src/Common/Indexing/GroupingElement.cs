using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace BriveVik.Data.Common.Indexing
{
	/// <summary>
	/// Ein Eintrag eines Index: ein Schlüssel mit allen Zeilenpositionen, unter denen er vorkommt.
	/// </summary>
	[DebuggerDisplay("Key = {Key}, Count = {Values.Count}")]
	public class GroupingElement
	{
		public GroupingElement(object key, ICollection<int> values)
		{
			Key = key;
			Values = values ?? new List<int>();
		}

		/// <summary>
		/// Der Schlüssel in externer Darstellung.
		/// </summary>
		public object Key { get; }

		/// <summary>
		/// Die Zeilenpositionen zum Schlüssel.
		/// </summary>
		public ICollection<int> Values { get; }

		public static GroupingElement Create(object key, IEnumerable<int> values)
		{
			var collection = values as ICollection<int> ?? (values == null ? new List<int>() : values.ToList());
			return new GroupingElement(key, collection);
		}

		public override string ToString()
		{
			return string.Format("{0} ({1})", Key, Values.Count);
		}
	}
}
