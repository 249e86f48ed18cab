/*
 * Exposes an ArrayList of elements through ILayerElements, where a key is simply the element's
 * position. The enumerator walks any ILayerElements by uint position.
 */
using System;
using System.Collections;
using BriveVik.Common.Logging;
namespace BriveVik.Maps.Providers.MELRANIA
{
	internal class MelraniaElementList : ArrayList, ILayerElements
	{

		#region Implementation of ILayerElements
		uint ILayerElements.Count
		{
			get { return (UInt32)Count; }
		}
		public object IndexToKey(uint n)
		{
			return n;
		}

		ILayerElement ILayerElements.this[uint n]
		{
			get { return this[(int)n] as ILayerElement; }
		}

		ILayerElement ILayerElements.this[object o]
		{
			get 
			{
				TraceHelper.Assert(false, false);
				return this[Convert.ToInt32(o)] as ILayerElement; 
			}
		}

		public LayerElementsRanges Range { get; set; } = LayerElementsRanges.Model;

		#endregion
	}
	#region Enumerator
	public class MelraniaElementsEnumerator : IEnumerator
	{
		ILayerElements m_les;
		/// <summary>
		/// UInt32.MaxValue sits one before zero, so the first MoveNext wraps it to 0 in unchecked
		/// arithmetic and enumeration starts at the first element.
		/// </summary>
		uint m_nCurrent = UInt32.MaxValue;
		public MelraniaElementsEnumerator(ILayerElements les)
		{
			m_les = les;
		}
		public void Reset()
		{
			m_nCurrent = UInt32.MaxValue;
		}
		public object Current { get { return m_les[m_nCurrent]; } }

		public bool MoveNext()
		{
			m_nCurrent++;
			// With a count of zero, the first call already returns false.
			return m_nCurrent < m_les.Count;
		}
	}
	#endregion
}
