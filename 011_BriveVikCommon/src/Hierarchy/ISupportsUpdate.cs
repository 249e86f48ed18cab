/*
 * IUpdateSupport exposes BeginUpdate and EndUpdate events, and IFireUpdateSupport has methods that
 * take the matching event args.
 */
using System;

namespace BriveVik.Common.Hierarchy
{
    public interface IUpdateSupport
    {
        event BeginUpdateEventHandler BeginUpdate;
        event EventHandler EndUpdate;
    }

    public interface IFireUpdateSupport
    {
        void FireBeginUpdate(BeginUpdateEventArgs e);
        void FireEndUpdate(EventArgs e);
    }
}
