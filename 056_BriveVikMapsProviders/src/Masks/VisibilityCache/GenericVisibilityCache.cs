/*
 * Caches a VisibilityState per key in a dictionary that is created lazily on the first store of a
 * known state. A key never stored, or any key while the cache is absent or cleared, reads as
 * Unknown. Capacity only sizes the dictionary when it is created.
 */
using System.Collections.Generic;
using BriveVik.Drawing;

namespace BriveVik.Maps.Providers.Masks.VisibilityCache
{
	public class GenericVisibilityCache<T>
	{
		// ReSharper disable MemberCanBePrivate.Global
		private IDictionary<T, VisibilityState> visibilityCache = null;
		// ReSharper restore MemberCanBePrivate.Global
		public GenericVisibilityCache()
		{
		}

		public GenericVisibilityCache(int nCapacity)
		{
			Capacity = nCapacity;
		}
		public int Capacity { get; set; }

		public VisibilityState GetVisibility(T key)
		{
			if (visibilityCache == null)
				return VisibilityState.Unknown;
			VisibilityState	vs;
			if (!visibilityCache.TryGetValue(key, out vs))
				return VisibilityState.Unknown;
			return vs;
		}

		public void SetVisibility(T key, VisibilityState vs)
		{
			if (visibilityCache == null)
			{
				// Storing Unknown into an absent cache does nothing, since reads already return
				// Unknown.
				if (vs == VisibilityState.Unknown)
					return;
				visibilityCache = new Dictionary<T, VisibilityState>(Capacity);
			}
			visibilityCache[key] = vs;
		}

		public void Invalidate()
		{
			visibilityCache = null;
		}

		public void Invalidate(T key)
		{
			if (visibilityCache == null)
				return;
			visibilityCache.Remove(key);
		}
	}
}
