/*
 * Customer permission levels Read, Write and Admin, valued one to three, each with a German
 * Description attribute.
 */
using System.ComponentModel;

namespace BriveVik.Easymap.Publisher.Model.Login
{
    public enum CustomerPermission
    {
        [Description("Lesen")]
        Read = 1,

        [Description("Hochladen")]
        Write = 2,
        [Description("Administrator")]
        Admin = 3
    }
}
