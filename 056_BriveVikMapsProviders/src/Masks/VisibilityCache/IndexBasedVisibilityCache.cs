/*
 * Caches a VisibilityState per element index in an array of Capacity slots, allocated on the first
 * store of a known state. Indexes outside the array read as Unknown.
 */
using System;
using System.Diagnostics;
using BriveVik.Drawing;

namespace BriveVik.Maps.Providers.Masks.VisibilityCache
{
	public class IndexBasedVisibilityCache
	{
		private int m_nCapacity = 0;
		private VisibilityState[] visibilityCache = null;
		public IndexBasedVisibilityCache()
		{
		}

		public IndexBasedVisibilityCache(int nCapacity)
		{
			Capacity = nCapacity;
		}

		/// <summary>
		/// Resizing a filled cache copies the first min(old, new) entries: shrinking from 100 to 40
		/// keeps indexes 0 to 39, and growing leaves the new slots at the enum's default value.
		/// </summary>
		public int Capacity
		{
			get { return m_nCapacity; }
			set
			{
				if (m_nCapacity == value)
					return;
				if (value == 0)
				{
					Trace.TraceWarning("IndexBasedVisibilityCache.Capacity.set: Capacity wird auf 0 gesetzt ({0})", Description);
				}
				if (visibilityCache != null)
				{
					Trace.TraceWarning("Performancwarnung: IndexBasedVisibilityCache.Capacity.set: Capacity wird modifiziert, obwohl der Cache Einträge enthält. {0} Einträge werden verworfen. (Neuer Wert: {1})", visibilityCache.Length, value);
					VisibilityState[]	vssNew = new VisibilityState[value];
					for (int i = 0; i < Math.Min(m_nCapacity, value); i++)
					{
						vssNew[i] = visibilityCache[i];
					}
					visibilityCache = vssNew;
				}
				m_nCapacity = value;
			}
		}

		/// <summary>
		/// True only while no array has been allocated.
		/// </summary>
		public bool CanModifyVisibility
		{
			get { return visibilityCache == null; }
		}

		public string Description { get; set; }

		public VisibilityState GetVisibility(uint n)
		{
			if (visibilityCache == null)
				return VisibilityState.Unknown;
			if (n >= visibilityCache.Length)
				return VisibilityState.Unknown;
			return visibilityCache[n];
		}

		public void SetVisibility(uint n, VisibilityState vs)
		{
			if (Capacity == 0 || Capacity <= n)
			{
				string	strWarn=string.Format("IndexBasedVisibilityCache: Verwendung eines Index ({0}) größer Capacity ({1}). Beschreibung:{2}", n, Capacity, Description);
				Trace.TraceWarning(strWarn);
			}
			// The warning above does not end the call. An index at or beyond Capacity is then not
			// stored, yet a known state still allocates the array, even at Capacity 0.
			if (visibilityCache == null)
			{
				if (vs == VisibilityState.Unknown)
					return;
				visibilityCache = new VisibilityState[Capacity];
			}
			if (n < Capacity)
				visibilityCache[n] = vs;
		}

		public void Invalidate()
		{
			visibilityCache = null;
		}
	}
}
