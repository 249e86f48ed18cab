/*
 * A flag set of extra layer kinds, plus a delegate that scores browse results for preselection.
 */
using System;
using BriveVik.Maps.Providers.Browsing;

namespace BriveVik.Easymap.App.Factories.Dialogs {

    [Flags]
    public enum AdditionalLayerTypes {
        None = 0,
        Layer = 1,
        VectorTiles = 2,
        RasterTiles = 4
    }

    public delegate int BrowseResultPreselectionScoreDelegate(BrowseResult browseResult);
}
