namespace BriveVik.WindowlessComponents 
{
    public enum DrawAction 
    {
        DrawNormal,
        Print,
        Grafikexport
    }
}
