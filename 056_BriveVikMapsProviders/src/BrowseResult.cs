/*
 * Declares two delegate signatures for browse notifications: one receives the browsed map result
 * with its layer results, and the changed variant also receives a BrowseResultChanges value.
 */
using System;
using BriveVik.Maps.Providers;
using BriveVik.Geometry;
using BriveVik.Drawing;
using BriveVik.Common;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Maps.Providers.Browsing;
using BriveVik.Common.Logging;

using System.Collections.Generic;

namespace BriveVik.Maps.Providers
{
    public delegate void BrowseResultHandler(Object sender, BrowseResult map, List<BrowseResult> layers);
    public delegate void BrowseResultChangedHandler(object sender, BrowseResultChanges changes, BrowseResult map, List<BrowseResult> layers);
}
