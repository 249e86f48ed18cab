/*
 * Upgrades documents up to version 12.0.9999 by repairing type converters on map-based analyses.
 * It looks for columns aggregated with ConcatenateDistinctValuesContentAsc, and wherever such a
 * column does not hold an ObjectListTypeConverter, it replaces the converter and invalidates the
 * analysis result table.
 */
using System.Windows.Forms;
using System.Xml;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;

namespace BriveVik.Easymap.App.UpgradeWizard.UpgradeFixItems.EM121
{
    /// <summary>
    /// Aktualisierung auf alle bis hier zutreffenden Upgradefixes
    /// </summary>
    internal class InitialUpgradeFixItem : UpgradeFixItem
    {
        public InitialUpgradeFixItem()
            : base(new System.Version(0, 0), new System.Version(12, 0, 9999))
        {
        }

        protected override void Run(IWin32Window wnd, Doc.EMDocument doc, System.Xml.XmlReader reader)
        { 
            FixObjectListTypeConverter(doc);
        }

        private void FixObjectListTypeConverter(Doc.EMDocument doc)
        {
            foreach (Maps.Analysis.Mapbased.MapBasedAnalysis mba in doc.AnalysisManager.FindByType<Maps.Analysis.Mapbased.MapBasedAnalysis>(false))
            {
                FixObjectListTypeConverter(mba);
            }
        }

        /// <summary>
        /// Aggregation mode i belongs to data column i - 1, which is why the loop starts at 1. For
        /// example, a matching mode at index 3 repairs column 2. DataColumnNames and
        /// GeoSelectedTable.Columns must have at least Count - 1 entries.
        /// </summary>
        private void FixObjectListTypeConverter(Maps.Analysis.Mapbased.MapBasedAnalysis mba)
        {
            // die Version für 12.0.1 lief vorher um eine Spalte zu spät - deshalb jetzt erneut mit 12.1.0!
            for (int i = 1; i < mba.AgrregationModes.Count; i++)
            {
                if (mba.AgrregationModes[i] == BriveVik.Data.Aggregation.AggregationMode.ConcatenateDistinctValuesContentAsc)
                {
                    int colIndex = i - 1;
               
                    // Columns without a name are not touched.
                    if (mba.DataColumnNames[colIndex] != null)
                    {
                        System.ComponentModel.TypeConverter converter = null;
                        try
                        {
                            converter = mba.GetTypeConverter(colIndex);
                        } 
                        catch (System.Exception ex)
                        {
                            TraceHelper.TraceAndReportError(ex, true, true);
                            // A converter that cannot be read is reported and only that column is
                            // skipped; the loop continues with the next mode.
                            continue;
                        }
                        
                        if (!(converter is Maps.Analysis.Data.ResultTables.TypeConverters.ObjectListTypeConverter))
                        {
                            // ACHTUNG: ich gehe davon aus, dass ein Converter, der nicht vom Typ Maps.Analysis.Data.ResultTables.TypeConverters.ObjectListTypeConverter ist, falsch ist,
                            // weil ConcatenateDistinctValuesContentAsc vorher nie zulässig war!
                            BriveVik.Data.Common.Column col = mba.GeoSelectedTable.Columns[colIndex];
                            BriveVik.Data.Common.Specialized.AggregatedColumn aggcol = col as BriveVik.Data.Common.Specialized.AggregatedColumn;
                            TraceHelper.Assert(aggcol != null && aggcol.GroupByMode == BriveVik.Data.Common.Specialized.GroupByMode.ConcatenateDistinctValuesContentAsc, false);
                            // Clearing the converter first and then writing the value read back
                            // afterwards stores it explicitly. The following assert expects that
                            // value to be an ObjectListTypeConverter.
                            mba.SetTypeConverter(colIndex, null);
                            converter = mba.GetTypeConverter(colIndex);
                            mba.SetTypeConverter(colIndex, converter);
                            TraceHelper.Assert(converter is Maps.Analysis.Data.ResultTables.TypeConverters.ObjectListTypeConverter, false);
                            // Invalidated per repaired column, so a result table with several such
                            // columns is invalidated more than once.
                            mba.InvalidateResultTable();
                        }
                    }
                }
            }
        }
    }
}
