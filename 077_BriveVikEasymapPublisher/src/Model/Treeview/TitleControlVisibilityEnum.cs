/*
 * What the title shows: nothing, text only, logo only, or both, valued zero to three.
 */
namespace BriveVik.Easymap.Publisher.Model.Treeview
{
    public enum TitleControlVisibilityEnum
    {
        None = 0,
        TextOnly = 1,
        LogoOnly = 2,
        TextAndLogo = 3,
    }
}
