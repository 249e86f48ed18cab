namespace BriveVik.Maps.Providers.Creation
{
    public enum ExportUsages
    {
        User,
        LTInternal,
        Incapsulated,

        // Other names the callers use for the values above.
        Other = User,
        BriveVik = LTInternal,
        Producer = LTInternal,
        Heavyweight = LTInternal
    }
}
