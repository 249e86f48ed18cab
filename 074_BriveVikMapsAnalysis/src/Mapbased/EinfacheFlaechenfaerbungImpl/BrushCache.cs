using System;

using BriveVik.Drawing;

namespace BriveVik.Maps.Analysis.Mapbased.EinfacheFlaechenfaerbungImpl
{
	/// <summary>
	/// The brush computed for each area index, so an area colouring classifies each area only once
	/// per paint cycle. A null slot means "not computed yet". Brushes set through the indexer
	/// belong to the classification and are only dropped; brushes handed over with SetBrush(...,
	/// true) were created for the area and are disposed with the cache.
	/// </summary>
	public class BrushCache : IDisposable
	{
		private Brush[] m_brushes;
		private bool[] m_owned;

		public BrushCache(int count)
		{
			m_brushes = new Brush[Math.Max(count, 0)];
			m_owned = new bool[m_brushes.Length];
		}

		public int Length
		{
			get { return m_brushes == null ? 0 : m_brushes.Length; }
		}

		public Brush this[int index]
		{
			get { return m_brushes[index]; }
			set { m_brushes[index] = value; }
		}

		public Brush this[uint index]
		{
			get { return m_brushes[index]; }
			set { m_brushes[index] = value; }
		}

		/// <summary>
		/// Stores the brush of an area; owned tells whether the brush was created for this area
		/// and is to be disposed with the cache.
		/// </summary>
		public void SetBrush(int index, Brush brush, bool owned)
		{
			m_brushes[index] = brush;
			m_owned[index] = owned;
		}

		public void Dispose()
		{
			for (int i = 0; i < m_brushes.Length; i++)
			{
				if (m_owned[i])
					(m_brushes[i] as IDisposable)?.Dispose();
			}
			m_brushes = new Brush[0];
			m_owned = new bool[0];
		}
	}
}
