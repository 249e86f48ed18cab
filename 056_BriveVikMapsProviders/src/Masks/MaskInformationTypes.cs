/*
 * Kinds of mask information, numbered 0 to 6 by position, with alias names that share those
 * values.
 */
namespace BriveVik.Maps.Providers.Masks
{
    public enum MaskInformationTypes
    {
        DefinedByCaption,
        SelectionCount,
        TotalCount,
        SelectionList,
        IsDynamic,
        GeneratingFileName,
        Malfunction,

        // Other names the callers use for the values above.
        SelectedElements = SelectionCount,
        CoveredElements = TotalCount,
        Tags = SelectionList,
        Name = GeneratingFileName,
        /// <summary>
        /// ContentsDescriptor is also SelectionCount (1), so it, SelectedElements and
        /// SelectionCount are one value.
        /// </summary>
        ContentsDescriptor = SelectionCount,
        ContentsCount = TotalCount,
        ContentTitle = SelectionList,
        Disabled = Malfunction
    }
}
