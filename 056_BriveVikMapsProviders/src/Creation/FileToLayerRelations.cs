namespace BriveVik.Maps.Providers.Creation
{
    /// <summary>
    /// Tells whether a file holds one layer or several.
    /// </summary>
    public enum FileToLayerRelations
    {
        OneLayerInFile,
        MultipleLayersInFile
    }
}
