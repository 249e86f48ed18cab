/*
 * Declares one event that passes ExtendedListChangedEventArgs to its subscribers.
 */
using System;

namespace BriveVik.Data.Common
{
    public interface IExtendedListChanged
    {
        event EventHandler<ExtendedListChangedEventArgs> ExtendedListChanged;
    }
}
