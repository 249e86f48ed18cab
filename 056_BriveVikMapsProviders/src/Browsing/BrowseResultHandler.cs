/*
 * Declares a callback signature that passes one browse result map together with its list of
 * layers.
 */
namespace BriveVik.Maps.Providers.Browsing
{
    public delegate void BrowseResultHandler(object sender, BrowseResult map, System.Collections.Generic.List<BrowseResult> layers);
}
