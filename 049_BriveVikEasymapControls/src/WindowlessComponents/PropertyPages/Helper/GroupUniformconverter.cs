/*
 * Provides suggestions for uniform visibility groups by reading each component's GroupUniform
 * name.
 */
using BriveVik.Easymap.Controls.WindowlessComponents.Interfaces;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.Helper;

public class GroupUniformConverter : BaseGroupUniformConverter
{
    protected override string GetGroupValue(IVisibilityGroup vg)
    {
        return vg.GroupUniform;
    }
}
