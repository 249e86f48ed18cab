namespace BriveVik.Maps.Providers.Masks
{
    /// <summary>
    /// Kinds of details that IMaskInformation can return.
    /// </summary>
    public enum MaskInformationTypes
    {
        DefinedByCaption,
        SelectionCount,
        TotalCount,
        SelectionList,
        IsDynamic
    }
}
