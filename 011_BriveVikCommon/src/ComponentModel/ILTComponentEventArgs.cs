/*
 * Event argument types that report a component being added to, moved within or removed from an
 * indexed list. Each one carries the component and the positions involved, and all values are
 * fixed at construction.
 */
using System.ComponentModel;

namespace BriveVik.Common.ComponentModel
{
    public class ItemAddedEventArgs : System.EventArgs
    {
        #region Constructors

        public ItemAddedEventArgs(ILTComponent component, int index)
        {
            Index = index;
            Component = component;
        }

        #endregion

        #region Properties

        public ILTComponent Component { get; private set; }

        public int Index { get; private set; }

        #endregion
    }

    public class ItemMovedEventArgs : System.EventArgs
    {
        #region Constructors

        /// <summary>
        /// IndexFrom is the position the component is moved from and IndexTo the position it is
        /// moved to. Neither index is range-checked here.
        /// </summary>
        public ItemMovedEventArgs(ILTComponent component, int indexFrom, int indexTo)
        {
            IndexFrom = indexFrom;
            IndexTo = indexTo;
            Component = component;
        }

        #endregion

        #region Properties

        public ILTComponent Component { get; private set; }

        public int IndexFrom { get; private set; }

        public int IndexTo { get; private set; }

        #endregion
    }

    public class ItemRemovedEventArgs : System.EventArgs
    {
        #region Constructors

        /// <summary>
        /// The component and index are stored as given, with no null or range check.
        /// </summary>
        public ItemRemovedEventArgs(ILTComponent component, int index)
        {
            Index = index;
            Component = component;
        }

        #endregion

        #region Properties

        public ILTComponent Component { get; private set; }

        public int Index { get; private set; }

        #endregion
    }
}
