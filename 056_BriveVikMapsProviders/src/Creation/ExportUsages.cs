namespace BriveVik.Maps.Providers.Creation
{
    public enum ExportUsages
    {
        User,
        LTInternal
    }
}
