/*
 * Delegate types for component events. Each takes the sender as object plus its own event-args
 * class, for component changes, item additions, removals, moves and service requests.
 */
using BriveVik.Common.EventHandlers;

namespace BriveVik.Common.ComponentModel
{
    public delegate void LTComponentChangedEventHandler(object sender, LTComponentChangedEventArgs e);
    public delegate void ItemAddedEventHandler(object sender, ItemAddedEventArgs e);
    public delegate void ItemRemovedEventHandler(object sender, ItemRemovedEventArgs e);
    public delegate void ItemMovedEventHandler(object sender, ItemMovedEventArgs e);
    public delegate void ServiceRequiredEventHandler(object sender, ServiceRequiredEventArgs e);
}
