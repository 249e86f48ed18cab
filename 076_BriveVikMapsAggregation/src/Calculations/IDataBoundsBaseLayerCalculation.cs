namespace BriveVik.Maps.Aggregation.Calculations
{
  public interface IDataBoundsBaseLayerCalculation : IBaseLayerCalculation
  {
    #region Properties
    // um an eine sonstige Datenquelle zu binden (Excel-Daten)
    object DataSource { get; set; }
    // Felder, auf die verwiesen wird
    string KeyColumnName { get; set; }
    string DataColumnName { get; set; }
    #endregion

    /// <summary>
    /// Check a column's type with this before assigning it to DataColumnName.
    /// </summary>
    bool CanUseAsDataColumn(System.Type tTypeOfColumn);
  }
}
