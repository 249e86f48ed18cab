namespace BriveVik.Maps.Providers.Browsing
{
    /// <summary>
    /// Icon kind shown for a browse result.
    /// </summary>
    public enum BrowseResultImageTypes
    {
        Empty,
        Folder,
        Area,
        Line,
        Point,
        Mixed,
        TopoLinear,
        TopoAreal,
        MelraniaFree,
        Database,
        Databases,
        Server,
        InternetMap,
        RasterMap,
        LayerCollection,
        Style,
        VectorTile
    }
    public interface IBrowseResultImageProvider
    {
        #region Interface IBrowseResultImageProvider

        /// <summary>
        /// Returns the XAML drawing for the image key at the requested size.
        /// </summary>
        string GetBrowseResultXamlImageDef(string imageKey, BriveVik.Drawing.Size s);
               #endregion
    }
}
