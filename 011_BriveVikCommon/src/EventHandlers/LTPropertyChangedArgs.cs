/*
 * Property-change arguments that extend PropertyChangedEventArgs with the old and new value. The
 * generic form types both values, and the non-generic form fixes them to object for callers that
 * mix property types.
 */
using System.ComponentModel;

namespace BriveVik.Common.EventHandlers
{
    public class LTPropertyChangedArgs<T> : PropertyChangedEventArgs
    {
        public LTPropertyChangedArgs(string propertyName, T oldValue, T newValue)
            : base(propertyName)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public T OldValue { get; private set; }

        public T NewValue { get; private set; }

    }

    public class LTPropertyChangedArgs : LTPropertyChangedArgs<object>
    {
        public LTPropertyChangedArgs(string propertyName, object oldValue, object newValue)
            : base(propertyName, oldValue, newValue)
        {
        }
    }
}
