using System;
using System.Collections.Generic;

namespace BriveVik.Maps.Providers.Comparison
{
  /// <summary>
  /// Ein <see cref="IEqualityComparer{T}"/> für <see cref="ILogicalLayer"/> implementierende
  /// Objekte, der diese als gleich zueinander ansieht, wenn sie das selbe geographische Objekt (Fläche, Punkt, etc.) 
  /// dieser Ebene repräsentieren.
  /// </summary>
  public class LogicalLayerBaseTypeEqualityComparer : IEqualityComparer<ILogicalLayer>
  {
    /// <summary>
    /// GetHashCode returns the same hash for every listed kind, because a layer implementing
    /// several kinds is compatible with layers of each of them.
    /// </summary>
    static Type[] CheckedInterfaceTypes = new[] {
        typeof(ILogicalAreaLayer),
        typeof(ILogicalAreasymbolLayer),
        typeof(ILogicalAreatextLayer),
        typeof(ILogicalBorderLayer),
        typeof(ILogicalBordertextLayer),
        typeof(ILogicalDeadBorderLayer),
        typeof(ILogicalDecorationLayer),
        typeof(ILogicalPointLayer),
        typeof(ILogicalTopoBorderLayer)
      };

    public static LogicalLayerBaseTypeEqualityComparer Instance { get; private set; } = new LogicalLayerBaseTypeEqualityComparer();

    public LogicalLayerBaseTypeEqualityComparer()
    {
    }

    /// <summary>
    /// True when both layers match at least one shared layer kind; null on either side is never
    /// compatible, so Equals(null, null) is false.
    /// </summary>
    public static bool IsCompatibleLayerType(ILogicalLayer ll1, ILogicalLayer ll2)
    {
      if (ll1 == null || ll2 == null) { return false; }

      foreach (var layerType in CheckedInterfaceTypes)
      {
        if (Common.ComponentModel.LTComponentHelper.MatchType(ll1.GetType(), layerType) &&
          Common.ComponentModel.LTComponentHelper.MatchType(ll2.GetType(), layerType))
        { return true; }
      }

      return false;
    }

    public bool Equals(ILogicalLayer x, ILogicalLayer y)
    {
      return IsCompatibleLayerType(x, y);
    }

    /// <summary>
    /// Layers of no listed kind all hash to 0. A null argument throws on GetType.
    /// </summary>
    public int GetHashCode(ILogicalLayer ll)
    {
      foreach (var layerType in CheckedInterfaceTypes)
      {
        if (Common.ComponentModel.LTComponentHelper.MatchType(ll.GetType(), layerType))
        {
          return 0;
        }
      }

      return 0;
    }
  }

}
