/*
 * Picks the object whose property changed: the PropertyOwner of foreign-property arguments when it
 * is set, otherwise the event sender.
 */
namespace BriveVik.Common.ComponentModel
{
    public static class LTComponentPropertyChangedEventArgsExtensions
    {
        public static object GetPropertyOwner(this LTComponentPropertyChangedEventArgs args, object sender)
        {
            var foreignArgs = args as LTComponentForeignPropertyChangedEventArgs;
            if (foreignArgs != null && foreignArgs.PropertyOwner != null)
            {
                return foreignArgs.PropertyOwner;
            }

            return sender;
        }
    }
}
