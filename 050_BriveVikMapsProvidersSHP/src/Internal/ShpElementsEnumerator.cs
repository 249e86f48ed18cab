using System.Collections.Generic;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Projection;

namespace BriveVik.Maps.Providers.SHP.Internal
{
	/// <summary>
	/// Enumerator for enumerating vector data elements
	/// </summary>
	internal class ShpElementsEnumerator : System.Collections.IEnumerator
	{
		#region Member
		private ILayerElements m_les;
		/// <summary>
		/// 0xffffffff is the position before the first element; the first MoveNext wraps it to 0.
		/// </summary>
		private uint m_nCurrent = 0xffffffff;
		#endregion
		#region Constructor
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="les">The vector data elements</param>
		public ShpElementsEnumerator(ILayerElements les)
		{
			m_les = les;
		}
		#endregion
		#region IEnumerator Members

		/// <summary>
		/// Resets the Enumerator
		/// </summary>
		public void Reset()
		{
			m_nCurrent = 0xffffffff;
		}

		/// <summary>
		/// Gets the current vector data element
		/// </summary>
		public object Current
		{
			get
			{
				return m_les[m_nCurrent];
			}
		}

		/// <summary>
		/// Increments the index
		/// </summary>
		/// <returns></returns>
		public bool MoveNext()
		{
			m_nCurrent++;
			// Unsigned index: Current before MoveNext would index at uint.MaxValue.
			return m_nCurrent < m_les.Count;
		}
		#endregion
	}
}
