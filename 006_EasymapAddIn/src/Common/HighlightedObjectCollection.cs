/*
 * Presents the highlighted windowless components of one sheet as a read-only list of wrappers. The
 * Sheet is stored as the wrapped Object and its Document as the context. Every read goes live to
 * the map container's HighlightedObjects, so contents follow the current highlighting. Items are
 * wrapped through Creator on each access, and lookups unwrap the passed item to compare underlying
 * components.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Easymap.AddIn.COM;

namespace Easymap.AddIn.Common
{
	[System.Runtime.InteropServices.ComDefaultInterface(typeof(Easymap.AddIn.COM.IHighlightedObjectCollection))]
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
	[System.Runtime.InteropServices.ComVisible(true)]
	public sealed class HighlightedObjectCollection : Wrapper, IList<WindowlessComponent>, Easymap.AddIn.COM.IHighlightedObjectCollection
	{
		internal HighlightedObjectCollection(Sheet context)
		{
			((IWrapperContext)this).Object = context;
			((IWrapperContext)this).WrapperContext = context.Document;
		}

		private Sheet Sheet
		{
			get { return (Sheet)((IWrapperContext)this).Object; }
		}


		private IList<BriveVik.WindowlessComponents.WindowlessComponent> Collection
		{
			get { return Sheet.MapView.MapContainer.HighlightedObjects; }
		}

		public int IndexOf(WindowlessComponent item)
		{
			if (item == null) return -1;
			return this.Collection.IndexOf((BriveVik.WindowlessComponents.WindowlessComponent)((IWrapperContext)item).Object);
		}

		public void Insert(int index, WindowlessComponent item)
		{
			throw new NotSupportedException();
		}

		public void RemoveAt(int index)
		{
			throw new NotSupportedException();
		}

		public WindowlessComponent this[int index]
		{
			get
			{
				return (WindowlessComponent)Creator.Current.CreateWrapper(Collection[index], ((IWrapperContext)this).WrapperContext);
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		public void Add(WindowlessComponent item)
		{
			throw new NotSupportedException();
		}

		public bool Contains(WindowlessComponent item)
		{
			if (item == null) return false;
			return this.Collection.Contains((BriveVik.WindowlessComponents.WindowlessComponent)((IWrapperContext)item).Object);
		}

		/// <summary>
		/// Writes Count items starting at arrayIndex, so the array needs room for them or SetValue
		/// throws. Example: with 3 highlighted items and arrayIndex 2, slots 2, 3 and 4 are filled.
		/// </summary>
		public void CopyTo(WindowlessComponent[] array, int arrayIndex)
		{
			int i = 0;
			for (int j = arrayIndex; j < arrayIndex + this.Count; j++)
			{
				array.SetValue(this[i], j);
				i++;
			}
		}

		public int Count
		{
			get { return this.Collection.Count; }
		}

		public bool IsReadOnly
		{
			get { return true; }
		}

		public bool Remove(WindowlessComponent item)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Unlike the other mutators, which throw, Clear works by resetting the map container's
		/// highlighting.
		/// </summary>
		public void Clear()
		{
			Sheet.MapView.MapContainer.ResetHighlighting();
		}
		public IEnumerator<WindowlessComponent> GetEnumerator()
		{
			for (int i = 0; i < Count; i++) yield return (WindowlessComponent)Creator.Current.CreateWrapper(Collection[i], ((IWrapperContext)this).WrapperContext);
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
	}
}
