namespace BriveVik.Drawing
{
    /// <summary>
    /// Values as in System.Drawing, so the back ends can cast between both.
    /// </summary>
    public enum GraphicsUnit
    {
        World = 0,
        Display = 1,
        Pixel = 2,
        Point = 3,
        Inch = 4,
        Document = 5,
        Millimeter = 6,
    }
}
