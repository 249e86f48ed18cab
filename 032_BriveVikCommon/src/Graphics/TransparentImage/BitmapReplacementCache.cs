using System.Collections.Generic;
using BriveVik.Common.Graphics.TransparentImage.Internal;
using BriveVik.Drawing;


namespace BriveVik.Common.Graphics.TransparentImage
{
	/// <summary>
	/// Utility class that implements a bitmap cache for replacement bitmaps for drawing [TransparentImage] package.
	/// </summary>
	/// <remarks>
	/// You must call <b>ClearAndDisposeBitmaps</b> if this object is no more used. This disposes all cached bitmaps.
	/// <para></para>
	/// While drawing metafiles with more enhanced drawing commands, a bitmap is saved as replacement for those parts
	/// of a metafile, that could not be presented correctly via Microsoft's mptoytpe.dll.
	/// Once a replacement bitmap is cached, it can be used for drawing the same metafile again and a speed up can
	/// be achieved which is noticable while e.g resizing.
	/// </remarks>
	public class BitmapReplacementCache
	{
		/// <summary>
		/// Bounds the list length and also sets how many misses PercentualEffectivity treats as
		/// initial fills.
		/// </summary>
		public int MaxCachedItems { get; set; } = 20;

		/// <summary>
		/// Only the cached entries are cleared. The reuse counters keep their values.
		/// </summary>
		public void ClearAndDisposeBitmaps()
		{
			foreach (var t in bitmapReplacementCache)
			{
				t?.Dispose();
			}
			bitmapReplacementCache.Clear();
		}

		int _trialsReused = 0, _trialsNotReused = 0;

		public int PercentualEffectivity
		{
			get
			{
				if (_trialsNotReused < MaxCachedItems) return 100;
				// The first MaxCachedItems misses count as filling an empty cache and are left
				// out. With MaxCachedItems 20, 30 reused and 30 not reused give 100*30/(30+10) =
				// 75.
				return 100 * _trialsReused / (_trialsReused + (_trialsNotReused - MaxCachedItems));
			}
		}

		/// <summary>
		/// Calculates a hash for the pen settings affecting the generation of replacement bitmaps in [MetafileHelpers]'s DrawMethodParseToSizeF. 
		/// </summary>
		public static int GetLineStyleHash(Pen p)
		{
			// Combining with XOR means equal pen settings always give equal hashes, while
			// different settings may collide.
			if (p == null) return 0;
			int res = p.Color.GetHashCode();
			res ^= p.DashStyle.GetHashCode(); //pen's dashstyle
			res ^= p.Width.GetHashCode();
			return res;
		}
		
		// linked list for a cached bitmap with four reference values X, Y, Z, W = [filename, output size, image attributes, pen style hash]
		//we need to regard all parameters to find an match, it could be the same metafile at different size. and there may be metafiles that
		//have color gradient or a transparency value set.
		readonly LinkedList<_ReplacementBitmap> bitmapReplacementCache = new LinkedList<_ReplacementBitmap>();

		// returns a [ReplacementBitmap] instance for introspection of found match or wether a new instance has been added to the cache
		internal _ReplacementBitmap GetReplacementBitmap(string filename, Size outputSize, TransparentImageDrawAttributesSrc tida, int lineStyleHash)
		{
			IImage mf = GlobalImageCache.GetImage(filename);
			var newRp = new _ReplacementBitmap { filename = filename, tida = tida, outputSize = outputSize, lineStyleHash = lineStyleHash };

			var node = bitmapReplacementCache.First;
			int pos = 0;

			// traverse the list to find object with given property values
			while (node != null)
			{
				// newRp is both the search key and, on a miss, the entry that gets added.
				if (Equals(node.Value, newRp))
				{
					// match -> return cache object's property, move object to head of list if not there already (and threshold of MaxCachedItems/3 is achieved


					var res = node.Value;
					// Entries in the first third stay where they are to avoid relinking. With 20
					// items, only position 7 onward moves to the head.
					if (pos > (MaxCachedItems / 3))
					{
						bitmapReplacementCache.Remove(node);
						bitmapReplacementCache.AddFirst(node);
					}

					_trialsReused++;
					return res;
				}

				node = node.Next;
				pos++;
			}

			// no match -> add at head, limit size of list by removing last item
			bitmapReplacementCache.AddFirst(newRp);

			// Only one tail entry is removed per miss, so after MaxCachedItems is lowered the list
			// shrinks by one item per miss.
			if (bitmapReplacementCache.Count > MaxCachedItems)
			{
				bitmapReplacementCache.Last.Value?.Dispose();
				bitmapReplacementCache.RemoveLast();
			}

			_trialsNotReused++;
			return newRp;
		}
	}
}
