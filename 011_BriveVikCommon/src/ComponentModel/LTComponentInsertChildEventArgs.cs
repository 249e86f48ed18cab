/*
 * Change arguments of category ChildInsertChange whose Tag holds the inserted child; the component
 * collection sends these to the owning container when an item is added outside initialization.
 */
namespace BriveVik.Common.ComponentModel
{
    public class LTComponentInsertChildEventArgs : LTComponentChangedEventArgs
    {
        public LTComponentInsertChildEventArgs()
            : base(ChangeCategory.ChildInsertChange)
        {
        }

        public LTComponentInsertChildEventArgs(object insertedChild)
            : base(ChangeCategory.ChildInsertChange)
        {
            this.Tag = insertedChild;
        }

        public object Tag { get; set; }
    }
}
