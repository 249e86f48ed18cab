using BriveVik.Easymap.App.DataManager.FormatSettings;
using BriveVik.Data;
using BriveVik.Data.Aggregation;
using BriveVik.Data.AbstractTables;
using BriveVik.Data.AbstractTables.JoinedTable;

using BriveVik.Data.FormatSettings;
using System;
using System.Data;

namespace BriveVik.Easymap.App.Analysen.Formatting
{
  /// <summary>
  /// Sets column formats from the aggregation mode after AggregatedTable creates each column;
  /// counts become whole numbers, sums gain one decimal place.
  /// </summary>
  public static class DefaultAggregationFormatting
  {
    /// <summary>
    /// Registriert CheckFormatting als Delegate AggregatedTable.AfterCreateColumn.
    /// </summary>
		public static void Register()
		{
			// Der Methode CheckFormatting als Delegate zuweisen, wenn die Tabelle AfterCreateColumn stattfindet.
			AggregatedTable.AfterCreateColumn = CheckFormatting;
		}

    /// <summary>
    /// Prüft die Zellenformatierung anhand der in DataColumns gespeicherten AggregationMode bzw. ColumnRole.
    /// </summary>
    /// <param name="table"></param>
    /// <param name="dcNew"></param>
    /// <param name="dcOriginal"></param>
    public static void CheckFormatting(AggregatedTable table, DataColumn dcNew, DataColumn dcOriginal)
    {
      // Hat die neue Spalte ein DataColumnProperty AggregationMode?
      AggregationMode am = table.GetAggregationMode(dcNew.Ordinal);
      // Modes other than Count and Sum keep the format the new column already has.
      switch (am)
      {
        // Anzahl
        case AggregationMode.Count:
          // A count is always a whole number, whatever format the original column had.
          IFormatSetting fstCount = new GanzzahlFormatSetting(true);
          FormatSettingsProvider.Current.ToDataColumn(dcNew, fstCount);
          break;
        // Summe
        case AggregationMode.Sum:
          IFormatSetting fstNew = FormatSettingsProvider.Current.FromDataColumn(dcNew);
          IFormatSetting fstNewAsIFormatSetting = fstNew;
          // Only EMZahlFormatSetting has a decimal count; any other setting is written back
          // unchanged.
          EMZahlFormatSetting fstEMZahl = fstNew as EMZahlFormatSetting;
          if (fstEMZahl != null)
          {
            // A sum of values with 2 decimals is shown with 3.
            fstEMZahl.Dezimalstellen++;
            fstNewAsIFormatSetting = fstEMZahl;
          }
          FormatSettingsProvider.Current.ToDataColumn(dcNew, fstNewAsIFormatSetting);
          break;
      }

    }
  }
}
