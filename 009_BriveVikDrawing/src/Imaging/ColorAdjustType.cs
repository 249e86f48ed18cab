namespace BriveVik.Drawing.Imaging
{
    /// <summary>
    /// Values as in System.Drawing, so the back ends can cast between both.
    /// </summary>
    public enum ColorAdjustType
    {
        Default = 0,
        Bitmap = 1,
        Brush = 2,
        Pen = 3,
        Text = 4,
        Count = 5,
        Any = 6,
    }
}
