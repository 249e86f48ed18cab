using ILTComponent = BriveVik.Common.ComponentModel.ILTComponent;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Easymap.AddIn.Common;
using Easymap.AddIn.COM;
using BriveVik.Common.ComponentModel;
using System.Runtime.InteropServices;

namespace Easymap.AddIn.Data
{
    /// <summary>
    /// Represents a collection of views
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IViewCollection))]
    public sealed class ViewCollection : BaseObject, IViewCollection, IEnumerable<View>
    {
        internal ViewCollection(Document doc)			
        {
            Document = doc;
        }

		public Document Document { get; private set; }

		/// <summary>
		/// Returns a view with the given index
		/// </summary>
        public View this[int index]
        {
            // The index goes straight to the view manager's item list, which decides what happens
            // when it is out of range.
            get
            {
                return Creator.CreateWrapper<View>(Document.EMDocument.ViewManager.Items[index], Document);
            }
        }

		/// <summary>
		/// Returns a view with the given caption
		/// </summary>
        public View this[string caption]
        {
            get
            {
                // Returns null when no view has this caption.
                var src = Document.EMDocument.ViewManager.Items.FindByCaptionLocal(caption);
                if (src == null)
                {
                    return null;
                }
                return Creator.CreateWrapper<View>(src, Document);
            }
        }

		/// <summary>
		/// Checks if the collections contains a certain view
		/// </summary>
        public bool Contains(View item)
        {
            // item must not be null, since its EMView is read.
            return Document.EMDocument.ViewManager.Items.Contains(item.EMView);
        }

        public int IndexOf(View item)
        {
            // The result comes from the view manager's item list for the view behind item.
            return Document.EMDocument.ViewManager.Items.IndexOf(item.EMView);
        }
		/// <summary>
		/// The number of views
		/// </summary>
        public int Count
        {
            get 
            {
                return Document.EMDocument.ViewManager.Items.Count;
            }
        }

        /// <summary>
        /// Count is read again on every step, so adding or removing views while enumerating changes
        /// where the loop ends.
        /// </summary>
        public IEnumerator<View> GetEnumerator()
        {
            for (int i=0; i < Count; i++)
            {
                yield return this[i];
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }


        /// <summary>
        /// Returns the view with the given caption
        /// </summary>
        public View FindByCaption(string caption)
        {
            // Same lookup as the caption indexer, so this also returns null when nothing matches.
            return this[caption];
        }

        /// <summary>
        ///  Returns the first view which name corresponds to the name given
        /// </summary>
        public View FindByName(string name)
        {
             // Returns null when no view has this name.
             ILTComponent src = Document.EMDocument.ViewManager.Items[name];
            if (src == null)
            {
                return null;
            }
            return Creator.CreateWrapper<View>(src, Document);
        }

    }
}
