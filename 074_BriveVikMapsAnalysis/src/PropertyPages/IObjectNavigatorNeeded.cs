/*
 * Lets a component be handed an object navigator through a write-only property.
 */
using BriveVik.Common.Hierarchy;

namespace BriveVik.Maps.Analysis.PropertyPages
{
    public interface IObjectNavigatorNeeded
    {
        IObjectNavigator ObjectNavigator { set; }
    }
}
