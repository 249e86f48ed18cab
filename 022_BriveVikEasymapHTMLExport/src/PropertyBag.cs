/*
 * A string dictionary whose indexers return a default for missing keys instead of throwing, and
 * add or overwrite on assignment.
 */
using System.Collections.Generic;

namespace BriveVik.Easymap.HTMLExport;

public class PropertyBag : Dictionary<string, string>
{
	public string this[string key, string _default]
	{
		get
		{
			if (!ContainsKey(key))
			{
				return _default;
			}
			return base[key];
		}
	}

	public string this[string key]
	{
		get
		{
			return this[key, string.Empty];
		}
		set
		{
			if (!ContainsKey(key))
			{
				Add(key, value);
			}
			base[key] = value;
		}
	}
}
