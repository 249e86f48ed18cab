/*
 * Provides suggestions for exclusive visibility groups by reading each component's GroupExclusive
 * name.
 */
using BriveVik.Easymap.Controls.WindowlessComponents.Interfaces;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.Helper;

public class GroupExclusiveConverter : BaseGroupUniformConverter
{
    protected override string GetGroupValue(IVisibilityGroup vg)
    {
        return vg.GroupExclusive;
    }
}
