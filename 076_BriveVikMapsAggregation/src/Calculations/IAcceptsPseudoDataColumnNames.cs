using System.Collections.Generic;


namespace BriveVik.Maps.Aggregation.Calculations
{
  /// <summary>
  /// Describes a BaseLayerCalculation that uses these names as PhysicalDataColumnName.
  /// Those pseudo names are translated to real field names when running the calculation.
  /// </summary>
  public interface IAcceptsPseudoDataColumnNames
    {
    /// <summary>
    /// Each returned name may appear as a column name until it is translated at calculation time.
    /// </summary>
    IEnumerable<PseudoDataColumn> GetPseudoDataColumnNames();
  }
}
