namespace BriveVik.Common.ImpExp
{
    /// <summary>
    /// One assignment of an imported column to a destination usage, as returned by
    /// IStandardizedImport.Import.
    /// </summary>
    public class UsageAssign
    {
    }
}
