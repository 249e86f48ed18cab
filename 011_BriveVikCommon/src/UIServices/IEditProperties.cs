/*
 * ShowPropertyDialog opens a dialog from EditPropertiesArgs and returns its DlgResult.
 */
using BriveVik.Common.UIElements;

namespace BriveVik.Common.UIServices
{
    public interface IEditProperties
    {
        DlgResult ShowPropertyDialog (EditPropertiesArgs e);
    }
}
