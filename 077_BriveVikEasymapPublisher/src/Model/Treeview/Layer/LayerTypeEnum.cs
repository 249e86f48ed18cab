namespace BriveVik.Easymap.Publisher.Model.Treeview.Layer
{
    /// <summary>
    /// Kind of a published layer: an analysis layer (Optional), a map layer of the document, an
    /// area shading / raster layer, or a vector tile layer.
    /// </summary>
    public enum LayerTypeEnum
    {
        Optional = 0,
        MapLayer = 1,
        AreaShading = 2,
        VectorLayer = 3,
    }
}
