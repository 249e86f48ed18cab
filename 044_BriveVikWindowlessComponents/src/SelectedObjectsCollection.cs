using BriveVik.Common.Collections.GenericBinaryTree;
using System;
using System.Collections.Generic;

namespace BriveVik.WindowlessComponents
{
    /// <summary>
    /// Selektierte WindowlessComponents. BinaryTree sortiert nach Name.
    /// </summary>
    public class SelectedObjectsCollection : BST<WindowlessComponent>
    {
        /// <summary>
        /// Initialisiert die Instanz.
        /// </summary>
        public SelectedObjectsCollection()
        {
            // Sorted by Name, so two components with the same name compare as equal in the tree.
            Comparer = WCByNameComparer.Instance;
        }

        /// <summary>
        /// Das Element an der Stelle index, in der Reihenfolge nach Name.
        /// </summary>
        public WindowlessComponent this[int index]
        {
            get { return ((IList<WindowlessComponent>)this)[index]; }
        }
    }

    internal class WCByNameComparer : IComparer<WindowlessComponent>
    {
        /// <summary>
        /// Gets the instance.
        /// </summary>
        public static WCByNameComparer Instance = new WCByNameComparer();

        /// <summary>
        /// Ordnet zwei Objekte einander unter.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public int Compare(WindowlessComponent x, WindowlessComponent y)
        {
            // Nulls sort before every component; a null Name on a non-null component throws.
            if (x == null && y == null)
                return 0;
            if (x == null)
                return -1;
            else if (y == null)
                return 1;
            else
                return x.Name.CompareTo(y.Name);
        }
    }
}
