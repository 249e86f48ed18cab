using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.WindowlessComponents;

namespace BriveVik.Easymap.App.Factories.WindowlessComponents;

/// <summary>
/// Helpers for inserting user-defined Mercator (tile) layers.
/// </summary>
internal static class UserDefinedMercatorRasterLayerFactory
{
  /// <summary>
  /// Runs the creation on the container and hands every user-defined Mercator layer it added
  /// (in the container or below it, e.g. in a new geographic area) to <paramref name="created"/>,
  /// in container order. The creation decides how many layers it inserts (one per geo type or
  /// a single one); nothing is handed over when it fails.
  /// </summary>
  public static bool CreateGeoTypeSplittedMultiLayer(WindowlessContainer ce, Func<WindowlessContainer, bool> create, Action<EMUserDefinedMercatorRasterLayer> created)
  {
    if (ce == null)
      throw new ArgumentNullException(nameof(ce));
    if (create == null)
      throw new ArgumentNullException(nameof(create));

    var before = new HashSet<EMUserDefinedMercatorRasterLayer>(LTComponentHelper.FindByType<EMUserDefinedMercatorRasterLayer>(ce));

    bool res = create(ce);
    if (!res)
      return false;

    if (created != null)
    {
      foreach (var layer in LTComponentHelper.FindByType<EMUserDefinedMercatorRasterLayer>(ce).Where(_l => !before.Contains(_l)))
        created(layer);
    }
    return res;
  }
}
