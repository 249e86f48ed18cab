/*
 * Holds the brush and label of one chart segment, plus an IList wrapper for the ordered segment
 * list; value equality on label and brush lets IndexOf, Contains and Remove find parts by content.
 */
using BriveVik.Common.Graphics;
using BriveVik.Drawing;
using System;
using System.Collections;
using System.Diagnostics;
using System.Collections.Generic;

namespace BriveVik.Charts
{
	[DebuggerDisplay("Label={Label}, Type={GetType()}")]
	public class ChartPart
	{
		public Brush Brush;
		public string Label;

		public ChartPart(Brush brush, string label)
		{
			Brush = brush;
			Label = label;
		}

		/// <summary>
		/// Equal when the labels match by string comparison and CommonBrush.Equals accepts both
		/// brushes; null or a non-ChartPart is never equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			ChartPart rhs = obj as ChartPart;
			if (rhs == null)
				return false;

			if (rhs.Label != Label)
				return false;

			if (!CommonBrush.Equals(rhs.Brush, Brush))
				return false;

			return true;
		}

		public override int GetHashCode()
		{
			// XOR of the label and brush hashes, with 0 for a null member.
			int hash = Label == null ? 0 : Label.GetHashCode();
			hash ^= Brush == null ? 0 : Brush.GetHashCode();
			return hash;
		}
	}

	/// <summary> Z.B. Einzelsegment im Kuchen- oder Säulendiagramm </summary>
	public class ChartPartCollection : IList<ChartPart>
	{
		/// <summary>
		/// Every member delegates to this list, so order, indexes and exceptions are those of
		/// List&lt;T&gt;.
		/// </summary>
		List<ChartPart> _list = new List<ChartPart>();

		#region IList Members
		public ChartPart this[int n]
		{
			get { return _list[n]; }
			set { _list[n] = value; }
		}

		public int IndexOf(ChartPart item)
		{
			return _list.IndexOf(item);
		}

		public void Add( ChartPart item )
		{
			_list.Add(item);
		}

		public void Insert(int index, ChartPart item)
		{
			_list.Insert(index, item);
		}

		public void Clear()
		{
			_list.Clear();
		}

		public bool Contains(ChartPart item)
		{
			return _list.Contains(item);
		}

		public void CopyTo(ChartPart[] array, int arrayIndex)
		{
			_list.CopyTo(array, arrayIndex);
		}

		public bool Remove(ChartPart item)
		{
			return _list.Remove(item);
		}

		public void RemoveAt(int n)
		{
			_list.RemoveAt(n);
		}

		public int Count
		{
			get { return _list.Count; }
		} 

		public bool IsReadOnly
		{
			get { return false; }
		}

		#endregion

		#region IEnumerable Members

		public IEnumerator<ChartPart> GetEnumerator()
		{
			return _list.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return _list.GetEnumerator();
		}

		#endregion
	}
}
