namespace BriveVik.Common.MakroSupport
{
    /// <summary>
    /// A macro known to the MakroManager under its name.
    /// </summary>
    public interface IMakro
    {
    }
}
