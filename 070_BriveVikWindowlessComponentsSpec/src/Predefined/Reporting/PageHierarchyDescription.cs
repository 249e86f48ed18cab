/*
 * Holds an ordered list of path segments for a page and, in the collection type, turns such lists
 * into sub-directory paths. Prepend and Append merge through Union, so a segment that is already
 * present is not added a second time.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace BriveVik.WindowlessComponents.Special.Predefined.Reporting
{
	public class PageHierarchyDescription
	{
		public PageHierarchyDescription()
		{
			PageHierarchy = new string[0];
		}
		public PageHierarchyDescription(IEnumerable<string> pageHierarchy)
		{
			PageHierarchy = pageHierarchy;
		}
		public PageHierarchyDescription(string root)
		{
			PageHierarchy = new string[] { root };
		}

		public IEnumerable<string> PageHierarchy { get; private set; }
		public void Prepend(string s)
		{
			// Union keeps first occurrences: prepending "b" to ["a", "b"] gives ["b", "a"], while
			// appending "a" to ["a", "b"] leaves it unchanged.
			PageHierarchy = new string[] { s }.Union(PageHierarchy).ToList();
		}
		public void Append(string s)
		{
			PageHierarchy = PageHierarchy.Union(new string[] { s }).ToList();
		}
		public void Prepend(PageHierarchyDescription ph)
		{
			PageHierarchy = ph.PageHierarchy.Union(PageHierarchy).ToList();
		}
		public void Append(PageHierarchyDescription ph)
		{
			PageHierarchy = PageHierarchy.Union(ph.PageHierarchy).ToList();
		}
	}
	public class PageHierarchyDescriptionCollection : List<PageHierarchyDescription>
	{
		public PageHierarchyDescription First
		{
			get
			{
				var first = this.FirstOrDefault();
				if (first != null)
					return first;
				// An empty collection yields an empty description, so FirstSubDir is then an empty
				// string.
				return new PageHierarchyDescription();
			}
		}
		private string ToSubDir(PageHierarchyDescription phd)
		{
			if (phd == null)
				return string.Empty;
			var arr = phd.PageHierarchy.ToArray();
			if (arr.Length == 0)
				return string.Empty;
			return Path.Combine(arr);
		}
		public string FirstSubDir
		{
			get
			{
				return ToSubDir(First);
			}
		}
		public IEnumerable<string> AdditionalSubDirs
		{
			get
			{
				var fsd = FirstSubDir;
				// Entries ["a","b"], ["a","b"] and ["c"] yield only the path built from ["c"]:
				// paths equal to the first one are dropped and the rest are merged by Distinct.
				return this.Select(_p => ToSubDir(_p)).Where(_s => _s != fsd).Distinct().ToArray();
			}
		}

	}
}
