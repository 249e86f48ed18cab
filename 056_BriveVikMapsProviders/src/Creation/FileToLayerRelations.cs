namespace BriveVik.Maps.Providers.Creation
{
    /// <summary>
    /// Tells whether a file holds one layer or several.
    /// </summary>
    public enum FileToLayerRelations
    {
        OneLayerInFile,
        MultipleLayersInFile,

        // Other names the callers use for the values above.
        SingleLayer = OneLayerInFile,
        MultiLayers = MultipleLayersInFile
    }
}
