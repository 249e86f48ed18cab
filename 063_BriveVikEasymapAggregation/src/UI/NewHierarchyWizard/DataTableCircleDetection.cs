/*
 * Reports a dependency by letting the owning document's ExcludeSelf filter, in DependentOn mode,
 * decide whether the data source drops out.
 */
using System.Collections.Generic;
using System.Linq;

using BriveVik.Common.ComponentModel;

using BriveVik.Data.Common;

using BriveVik.Easymap.App.Factories;

using BriveVik.Easymap.Aggregation.References;

using BriveVik.Maps.Aggregation.Physical;
using System;

namespace BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard
{
  /// <summary>
  /// Erkennt, ob eine Tabelle von einer Struktur bzw. deren Referenzdaten abhängt.
  /// </summary>
  public static class DataTableCircleDetection
  {
    /// <summary>
    /// Checks the structure itself first, then the invariant data source behind an
    /// EMDataSourceReference.
    /// </summary>
    public static bool DependsOnCompleteBoundStructure(IDataSource ds, AggregationStructure ast)
    {
      if (DependsOn(ds, ast as ILTComponent))
        return true;

      if (ast.Reference is EMDataSourceReference reference && DependsOn(ds, reference.InvariantDataSource))
        return true;

      return false;
    }

    private static bool DependsOn(IDataSource ds, ILTComponent dsBase)
    {
      if (dsBase == null || ds == null)
        return false;

      if (!(ds is IEMDocumentProperty documentProperty))
        return false;

      ILTComponent[] candidates = new ILTComponent[] { ds };
      // An empty result means the filter removed ds, which is read as depending on dsBase.
      IEnumerable<ILTComponent> remaining = candidates.ExcludeSelf(documentProperty.Document, dsBase, ExcludeSelfTestModes.DependentOn);
      return remaining.FirstOrDefault() == null;
    }
  }
}
