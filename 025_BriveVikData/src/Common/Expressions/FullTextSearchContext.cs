/*
 * Splits a search string into terms, keeping quoted phrases whole and splitting elsewhere on
 * whitespace, and caches the split per exact pattern string.
 */
namespace BriveVik.Data.Common.Expressions
{
	using System.Text.RegularExpressions;
	using System.Collections.Generic;
	using System.Linq;

	internal class FullTextSearchContext
	{
		private Dictionary<string, string[]> _Cache = new Dictionary<string, string[]>();

		private static Regex _Regex = new Regex(@"""([^""]*)""|\s");

		public List<FullTextSearchEntry> GetSearchPattern(string searchpattern)
		{
			if (!_Cache.TryGetValue(searchpattern, out string[] hit))
			{
				// The captured phrase is part of Split's output and empty pieces are dropped: foo
				// "bar baz" gives foo and bar baz.
				var query = _Regex.Split(searchpattern).Where(x => x.Length > 0);
				hit = query.ToArray();
				_Cache[searchpattern] = hit;
			}
			// New entries each call, with Value zero, so callers can change them without touching
			// the cache.
			var result = new List<FullTextSearchEntry>();
			foreach (var entry in hit)
			{
				result.Add(new FullTextSearchEntry() { Key = entry, Value = 0 });
			}
			return result;
		}
	}

	internal class FullTextSearchEntry
	{
		public string Key;
		public int Value;
	}
}
