/*
 * Lists the children of an LTComponent wrapper as a read-only collection of LTComponent wrappers,
 * with search by caption, name and type. The wrapped Object is the owning LTComponent, and every
 * member reads that owner's underlying component live. When it is not a visible container, the
 * collection acts empty: Count is zero, lookups return null and searches find nothing. Children
 * are wrapped through Creator on each access, and the mutating members throw
 * NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Collections;

using Easymap.AddIn.COM;

namespace Easymap.AddIn.Common
{  
    [ComVisible(true), ClassInterface(ClassInterfaceType.None), ComDefaultInterface(typeof(ILTComponentCollection))]
    public sealed class LTComponentCollection : Wrapper, IList<Easymap.AddIn.Common.LTComponent>, ILTComponentCollection
    {
        internal LTComponentCollection()
        {
        }

        private LTComponent Component
        {
            get
            {
                return (LTComponent)((IWrapperContext)this).Object;
            }
        }

        #region IComponentCollection Members

        /// <summary>
        /// Searches through FindComponentByCaption and wraps the hit in this collection's context;
        /// no match gives null.
        /// </summary>
        public LTComponent FindByCaption(string caption)
        {
            Verify();

            if (!IsContainer(Component.Component))
                return null;

            var c = BriveVik.Common.ComponentModel.LTComponentHelper.FindComponentByCaption((BriveVik.Common.ComponentModel.ILTContainer)Component.Component, caption);

            return CreateLTComponentWrapper(c, ((IWrapperContext)this).WrapperContext);
        }

        /// <summary>
        /// Null stays null. Creator runs with throwIfNotFound set, so an unrecognised component
        /// throws InvalidOperationException. The result must be an LTComponent or the cast throws
        /// InvalidCastException. Because Creator tests more specific types first, a component
        /// matching an earlier branch must map to an LTComponent subclass.
        /// </summary>
        internal static LTComponent CreateLTComponentWrapper(BriveVik.Common.ComponentModel.ILTComponent c, object context)
        {
            if (c == null)
                return null;

            return (LTComponent) Creator.Current.CreateWrapper(c, context, true);
        }

        /// <summary>
        /// Same as FindByCaption, but through FindComponentByCaptionLocal; the string indexer uses
        /// this one.
        /// </summary>
        public LTComponent FindByCaptionLocal(string caption)
        {
            Verify();

            if (!IsContainer(Component.Component))
                return null;

            var c = BriveVik.Common.ComponentModel.LTComponentHelper.FindComponentByCaptionLocal((BriveVik.Common.ComponentModel.ILTContainer)Component.Component, caption);

            return CreateLTComponentWrapper(c, ((IWrapperContext)this).WrapperContext);
        }

        public LTComponent FindByName(string name)
        {
            Verify();

            if (!IsContainer(Component.Component))
                return null;

            var c = BriveVik.Common.ComponentModel.LTComponentHelper.FindComponentByName((BriveVik.Common.ComponentModel.ILTContainer)Component.Component, name);

            return CreateLTComponentWrapper(c, ((IWrapperContext)this).WrapperContext);
        }

        /// <summary>
        /// Walks each child depth-first through the overload below and returns the matches. A
        /// non-container yields an empty array, not null.
        /// </summary>
        public LTComponentArray FindByType(Type t)
        {
            Verify();

            var found = new List<LTComponent>();
            
            if (!IsContainer(Component.Component))
                return new LTComponentArray(found.ToArray());

            foreach(var g in this)
                FindByType(t, found, g);        

            return new LTComponentArray(found.ToArray());
        }


        /// <summary>
        /// Checks only the direct children, without descending.
        /// </summary>
        public LTComponent[] FindByTypeLocal(Type t)
        {
            Verify();


            var found = new List<LTComponent>();

            if (!IsContainer(Component.Component))
                return found.ToArray();

            foreach (var child in this)
            {
                if (BriveVik.Common.Utilities.TypeHelpers.MatchType(child.GetType(),t))
                    found.Add(child);
            }

            return found.ToArray();
        }

        /// <summary>
        /// Compares the wrapper's runtime type, not the underlying component's type, against t. A
        /// match is added and its children are not searched, so if a group and a layer inside it
        /// both match, only the group is returned. A node that is not a visible container, or whose
        /// check throws, is skipped.
        /// </summary>
        internal void FindByType(Type t, List<LTComponent> found, LTComponent container)
        {
            if (container == null)
                return;

            if (BriveVik.Common.Utilities.TypeHelpers.MatchType(container.GetType(),t))
            {
                found.Add(container);
                return;
            }

            try
            {
                if (!IsContainer(((IWrapperContext)container).Object))
                    return;
            }
            catch
            {
                return;
            }

            foreach (var child in container.Items)
            {
                FindByType(t, found, child);
            }
        }

        /// <summary>
        /// A component counts as a container only if it implements ILTContainer and its type lacks
        /// HideChildNodes, inherited attributes included.
        /// </summary>
        private bool IsContainer(object component)
        {
            if (component == null)
                return false;

            if (!(component is BriveVik.Common.ComponentModel.ILTContainer))
                return false;

            if (component.GetType().IsDefined(typeof(BriveVik.Common.Hierarchy.HideChildNodes), true))
                return false;

            return true;
        }

        #endregion

        #region IList<LTComponent> Members

        /// <summary>
        /// Compares the underlying components, so different wrapper instances of one component give
        /// the same index.
        /// </summary>
        public int IndexOf(LTComponent item)
        {
            Verify();

            if (item == null || !IsContainer(Component.Component))
                return -1;

            var container = (BriveVik.Common.ComponentModel.ILTContainer)Component.Component;

            return container.Items.IndexOf(item.Component);
        }

        public void Insert(int index, LTComponent item)
        {
            throw new NotSupportedException();
        }

        public void RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        public LTComponent this[int index]
        {
            get
            {
                Verify();

                if (!IsContainer(Component.Component))
                    return null;
            
                var container = (BriveVik.Common.ComponentModel.ILTContainer)Component.Component;
                
                return (LTComponent)Creator.Current.CreateWrapper(container.Items[index], ((IWrapperContext)this).WrapperContext, true);
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public LTComponent this[string caption]
        {
            get
            {
                return FindByCaptionLocal(caption);
            }
        }
      

        #endregion

        #region ICollection<LTComponent> Members

        public void Add(LTComponent item)
        {
            throw new NotSupportedException();
        }

        public void Clear()
        {
            throw new NotSupportedException();
        }

        public bool Contains(LTComponent item)
        {
            Verify();

            if (item == null || !IsContainer(Component.Component))
                return false;

            var container = (BriveVik.Common.ComponentModel.ILTContainer)Component.Component;

            return container.Items.Contains(item.Component);
        }

        /// <summary>
        /// Fills Count slots from arrayIndex by reading the indexer for each position.
        /// </summary>
        public void CopyTo(LTComponent[] array, int arrayIndex)
        {
            Verify();

            int j = arrayIndex;
            for (var i = 0; i < Count; i++)
            {
                array.SetValue(this[i], j);
                j++;
            }
        }

        public int Count
        {
            get
            {
                Verify();

                if (!IsContainer(Component.Component))
                    return 0;
                
                var container = (BriveVik.Common.ComponentModel.ILTContainer)Component.Component;

                return container.Items.Count;
            }
        }

        public bool IsReadOnly
        {
            get { return true; }
        }

        public bool Remove(LTComponent item)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region IEnumerable<LTComponent> Members

        /// <summary>
        /// Wrappers are created as enumeration advances, using the owner's WrapperContext; the
        /// indexers use this collection's own.
        /// </summary>
        public IEnumerator<LTComponent> GetEnumerator()
        {
            if (!IsContainer(Component.Component))
                yield break;
                             
            var container = (BriveVik.Common.ComponentModel.ILTContainer)Component.Component;

            foreach(var c in container.Items)
            {
                yield return CreateLTComponentWrapper(c, Component.WrapperContext);
            }
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
       
    }
}
