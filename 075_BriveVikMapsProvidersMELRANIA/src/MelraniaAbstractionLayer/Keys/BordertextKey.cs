/*
 * Keys a bordertext entry by an index and a point index. Equals, CompareTo and GetHashCode all use
 * this same pair, so the key works in both hashed and sorted collections.
 */
using System;
namespace MelraniaAbstractionLayer.Keys
{
	public class BordertextKey : IComparable
	{
		public uint m_index;
		public uint m_ptIndex;
		public BordertextKey(uint index, uint ptIndex)
		{
			m_ptIndex = ptIndex;
			m_index = index;
		}
		public override string ToString()
		{
			return m_index.ToString() + ":" + m_ptIndex;
		}
		public override bool Equals(object obj)
		{
			BordertextKey k = obj as BordertextKey;
			if (null == k)
			{
				return false;
			}
			return m_index == k.m_index && m_ptIndex == k.m_ptIndex;
		}
		public override int GetHashCode()
		{
			return ToString().GetHashCode();
		}
		public int CompareTo(object obj)
		{
			if (!(obj is BordertextKey))
			{
				throw new Exception("Invalid Type for comparison");
			}
			BordertextKey btk = obj as BordertextKey;
			// Orders by m_index first and uses m_ptIndex only to break ties, so (2,9) sorts before
			// (3,0).
			if (m_index < btk.m_index)
				return -1;
			if (m_index > btk.m_index)
				return 1;
			if (m_ptIndex < btk.m_ptIndex)
				return -1;
			if (m_ptIndex > btk.m_ptIndex)
				return 1;
			return 0;
		}
	}
}
