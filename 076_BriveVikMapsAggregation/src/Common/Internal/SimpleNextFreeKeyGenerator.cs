using System;
using System.Collections.Generic;

using BriveVik.Maps.Aggregation.AggregateData;

namespace BriveVik.Maps.Aggregation.Common.Internal
{
	/// <summary>
	/// Erzeugt für eine Entitätsmenge den nächsten nicht verwendeten Schlüssel
	/// </summary>
	public static class SimpleNextFreeKeyGenerator
	{
        private static object _toString(
            object o)
        {
            return o.ToString();
        }

		/// <summary>
		/// Erzeugt einen Schlüssel für ein nicht vorhandenen Schlüssel.
		/// </summary>
		/// <param name="usedKeys">Die verwendeten Schlüssel</param>
		/// <param name="ks"></param>
		/// <returns>Ein eindeutiger Schlüssel (von 1 aufwärts)</returns>
		public static object GetNextFreeKey(IEnumerable<object> usedKeys, IKeySchema ks)
		{
            var list = new List<long>();
            foreach(var v in usedKeys)
            {
                var s = v.ToString();
                long key;
                // Keys whose text does not parse as a long are ignored. They neither block nor
                // shift the numbering.
                if(long.TryParse(s, out key))
                {
                    list.Add(key);
                }
            }
            Func<object, object> adapter = ks == null ? (Func<object, object>)_toString : ks.AdaptToSchema;
            if(list.Count == 0)
            {
                return adapter(1);
            }
            list.Sort();
            // This finds the lowest gap from 1 upwards in the sorted list. For example, {1,2,4}
            // gives 3, {2,3} gives 1, and duplicates {1,1,2} give 3.
            long nextKey = 1;
		    for (int i = 0; i < list.Count; i++)
		    {
                if (list[i] > nextKey)
                    break;
                if (list[i] == nextKey)
                    nextKey++;
		    }
            return adapter(nextKey);
		}
	}
}
