/*
 * Holds a list of components for COM, with a writeable variant that can add and remove entries.
 * Both constructors treat null input as empty. Entries are cast to LTComponent when read, so each
 * stored value must be an LTComponent wrapper or indexing and enumeration throw
 * InvalidCastException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Collections;
using Easymap.AddIn.COM;

namespace Easymap.AddIn.Common
{
	[ComDefaultInterface(typeof(ILTComponentArray))]
	[ClassInterface(ClassInterfaceType.None)]
	[ComVisible(true)]
	public class LTComponentArray : FreeBaseObject, ILTComponentArray, IEnumerable<LTComponent>
	{
		/// <summary>
		/// Holds the components
		/// </summary>
		protected internal List<ILTComponent> _Values;


		internal LTComponentArray(ILTComponent[] values)
		{
			_Values = new List<ILTComponent>();

			if (values == null)
			{
				values = new ILTComponent[] { };
			}

			_Values.AddRange(values);
		}
		internal LTComponentArray(IEnumerable<ILTComponent> values)
		{
			_Values = new List<ILTComponent>();

			if (values != null)
			{
				_Values.AddRange(values);
			}
		}

		/// <summary>
		/// Indexer of the components
		/// </summary>
		/// <param name="index">Item index</param>
		/// <returns>The component at position index</returns>
		public LTComponent this[int index]
		{
			get { return (LTComponent)_Values[index]; }
		}

		/// <summary>
		/// Count of the items in the array
		/// </summary>
		public int Count
		{
			get { return _Values.Count; }
		}

		public IEnumerator<LTComponent> GetEnumerator()
		{
			// Cast is lazy, so a bad entry throws only when enumeration reaches it.
			return _Values.Cast<LTComponent>().GetEnumerator();
		}
		System.Collections.IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
	}


	[ComDefaultInterface(typeof(ILTComponentArrayWriteable))]
	[ClassInterface(ClassInterfaceType.None)]
	[ComVisible(true)]
	public sealed class LTComponentArrayWriteable : LTComponentArray, ILTComponentArrayWriteable
	{
		internal LTComponentArrayWriteable() : base((ILTComponent[])null) { }



		/// <summary>
		/// ItemAdding fires before the item is stored and ItemAdded after. The args carry only the
		/// item, so handlers cannot cancel the add.
		/// </summary>
		public void Add(LTComponent value)
		{
			if (ItemAdding != null) ItemAdding(this, new ItemAddedEventArgs { Item = value });
			_Values.Add(value);
			if (ItemAdded != null) ItemAdded(this, new ItemAddedEventArgs { Item = value });
		}

		/// <summary>
		/// Checks the index itself and raises no events on removal.
		/// </summary>
		public void RemoveAt(int index)
		{
			if (index < 0 || index >= this._Values.Count) throw new ArgumentOutOfRangeException();
			this._Values.RemoveAt(index);
		}


		internal event EventHandler<ItemAddedEventArgs> ItemAdding;
		internal event EventHandler<ItemAddedEventArgs> ItemAdded;


		internal class ItemAddedEventArgs : EventArgs
		{
			public LTComponent Item { get; set; }
		}
	}
}
