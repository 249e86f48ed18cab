/*
 * Presents the selection of a sheet's map view as a read-only list of add-in wrappers. It stores
 * the Sheet as its wrapped object and the sheet's Document as its wrapper context. Every access
 * reads the live SelectedObjects list of the map container, so results follow the current
 * selection rather than a snapshot. Items are wrapped on demand through
 * Creator.Current.CreateWrapper, and lookups unwrap their argument to its inner component.
 * List-mutating members throw NotSupportedException; within this class, the selection changes only
 * through Clear, Invert and SelectionContainer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Easymap.AddIn.COM;
using BriveVik.WindowlessComponents;

namespace Easymap.AddIn.Common
{
    [ComVisible(true), ClassInterface(ClassInterfaceType.None), ComDefaultInterface(typeof(ISelectedObjectCollection))]
    public sealed class SelectedObjectCollection : Wrapper, IList<WindowlessComponent>, ISelectedObjectCollection
    {
        internal SelectedObjectCollection(Sheet context)
        {
            ((IWrapperContext)this).Object = context;
            ((IWrapperContext)this).WrapperContext = context.Document; 
        }

        private Sheet  Sheet
        {
            get
            {
                return (Sheet)((IWrapperContext)this).Object;
            }
        }

        private IList<BriveVik.WindowlessComponents.WindowlessComponent> Collection
        {
            get
            {
                // Casts MapContainer to WindowlessHostControl, so any other container type throws
                // InvalidCastException.
                return ((WindowlessHostControl)Sheet.MapView.MapContainer).SelectedObjects;
            }
        }

        #region IList<WindowlessComponent> Members

        public int IndexOf(WindowlessComponent item)
        {
            if (item == null)
                return -1;

            // Matching is done on the inner component, so any wrapper of the same component is
            // found. A null item gives -1 instead of throwing.
            return Collection.IndexOf((BriveVik.WindowlessComponents.WindowlessComponent)((IWrapperContext)item).Object);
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
                // Each read wraps the inner component at that index again, using the collection's
                // document as context.
                return (WindowlessComponent)Creator.Current.CreateWrapper(Collection[index], ((IWrapperContext)this).WrapperContext,true);
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        #endregion

        #region ICollection<WindowlessComponent> Members

        public void Add(WindowlessComponent item)
        {
            throw new NotSupportedException();
        }

        public bool Contains(WindowlessComponent item)
        {
            if (item == null)
                return false;

            return Collection.Contains((BriveVik.WindowlessComponents.WindowlessComponent)((IWrapperContext)item).Object);
        }

        public void CopyTo(WindowlessComponent[] array, int arrayIndex)
        {
            int j = arrayIndex;
            // Count is re-read on every pass, and the array needs room from arrayIndex onward. For
            // example, 3 selected items with arrayIndex 2 fill slots 2, 3 and 4.
            for (var i = 0; i < Count; i++)
            {
                array.SetValue(this[i], j);
                j++;
            }

        }

        public int Count
        {
            get { return Collection.Count; }
        }

        public bool IsReadOnly
        {
            get { return true; }
        }

        public bool Remove(WindowlessComponent item)
        {
            throw new NotSupportedException();
        }

        public void Clear()
        {

            Sheet.MapView.SelectionClear();
        }

        public void Invert()
        {
            Sheet.MapView.SelectionInvert();
        }

        public WindowlessComponent SelectionContainer
        {
            get
            {
                return (WindowlessComponent)Creator.Current.CreateWrapper(((WindowlessHostControl)Sheet.MapView.MapContainer).SelectionTarget, ((IWrapperContext)this).WrapperContext, true);
            }
            set
            {
                // Only a wrapper whose inner object is a WindowlessContainer is accepted. Null or
                // any other component sets the selection target to null.
                var selection = (value != null && ((IWrapperContext)value).Object is WindowlessContainer) ? ((IWrapperContext)value).Object : null;
                ((WindowlessHostControl)Sheet.MapView.MapContainer).SelectionTarget = (WindowlessContainer)selection;
            }
        }

        #endregion

        #region IEnumerable<WindowlessComponent> Members

        public IEnumerator<WindowlessComponent> GetEnumerator()
        {

            // Count is checked on every step, so if the selection changes during enumeration, the
            // number of items yielded changes too.
            for (var i = 0; i < Count; i++)
                yield return this[i];
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

     
     }
}
