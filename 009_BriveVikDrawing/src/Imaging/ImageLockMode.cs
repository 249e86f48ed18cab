/*
 * Image lock access modes, where ReadWrite's 3 equals ReadOnly 1 plus WriteOnly 2.
 */
namespace BriveVik.Drawing.Imaging
{
    public enum ImageLockMode
    {
        ReadOnly = 1,
        WriteOnly = 2,
        ReadWrite = 3,
        UserInputBuffer = 4
    }
}
