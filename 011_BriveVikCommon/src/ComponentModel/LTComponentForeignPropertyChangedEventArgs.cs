/*
 * Property-change arguments that also carry the object owning the changed property, for a change
 * reported by a sender on behalf of another object.
 */
namespace BriveVik.Common.ComponentModel
{
    public class LTComponentForeignPropertyChangedEventArgs : LTComponentPropertyChangedEventArgs
    {
        public LTComponentForeignPropertyChangedEventArgs()
        {
        }

        public LTComponentForeignPropertyChangedEventArgs(
            object propertyOwner,
            string propertyName,
            object oldValue,
            object newValue)
            : base(propertyName, oldValue, newValue)
        {
            this.PropertyOwner = propertyOwner;
        }

        public object PropertyOwner { get; set; }
    }
}
