/*
 * Chart growth directions; the obsolete Horizontal and Vertical share the values of GrowRight and
 * GrowUp.
 */
namespace BriveVik.Charts
{
    public enum Orientation
    {
        GrowRight = 0,
        GrowUp = 1,
        GrowLeft = 2,
        GrowDown = 3,

        [System.ObsoleteAttribute]
        Horizontal = 0,

        [System.ObsoleteAttribute]
        Vertical = 1,
    }
}
