/*
 * Computes a read-only double column whose value for each row is the heatmap value at that row's
 * object position. The owning column's Heatmapanalyse supplies the position by row index and the
 * non-paint image arguments, and its HeatmapanalyseImplementation does the calculation. Writing a
 * value always throws.
 */
using BriveVik.Data.Common;
using BriveVik.Data.Common.Columns;
using static BriveVik.Data.Common.Columns.CalculatedColumn;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.Recordbased;
using BriveVik.Maps.Providers;
using System;

namespace BriveVik.Maps.Analysis.Data.ResultTables.Columns
{
    public class HeatmapKumulColumnPropertyDescriptor : CalculatedColumnPropertyDescriptor
    {
        /// <summary>
        /// Holds the implementation after the first successful lookup; from then on it is reused
        /// for the life of this descriptor.
        /// </summary>
        private HeatmapanalyseImplementation m_hmImpl;

        public HeatmapKumulColumnPropertyDescriptor(CalculatedColumn c)
            : base(c, typeof(double))
        {
        }

        private GraphanalyseDistanzColumn GraphanalyseDistanzColumn
        {
            get { return Column as GraphanalyseDistanzColumn; }
        }

        /// <summary>
        /// Returns the cached implementation if there is one, otherwise reads it from the column's
        /// analysis. Nothing is cached when the analysis is missing, so a later call tries again.
        /// </summary>
        private HeatmapanalyseImplementation GetHeatmapanalyseImplementation()
        {
            if (m_hmImpl != null)
                return m_hmImpl;
            Heatmapanalyse a = ((HeatmapKumulColumn)Column).Analyse;
            if (a == null)
                return null;
            m_hmImpl = a.HeatmapanalyseImplementation;
            return m_hmImpl;
        }

        /// <summary>
        /// Returns DBNull when the row is not a DataSourceRow or the analysis or its implementation
        /// is missing. Otherwise the row index is turned into a geo position, and the
        /// implementation evaluates it using the same image arguments the analysis gives for
        /// non-paint use.
        /// </summary>
        protected override object GetCalculatedValue(object row)
        {
            DataSourceRow r = row as DataSourceRow;
            if (r == null)
                return DBNull.Value;
            Heatmapanalyse a = ((HeatmapKumulColumn)Column).Analyse;
            if (a == null)
                return DBNull.Value;
            HeatmapanalyseImplementation hmi = GetHeatmapanalyseImplementation();
            if (hmi == null)
                return DBNull.Value;
            IGeoCoordinate p = a.ObjectPosition(r.RowIndex);
            HeatmapImageArgs args = a.GetImageArgsForNonPaint();
            double d = hmi.CalcValueAt(args, p, true);
            return d;
        }

        protected override void SetCalculatedValue(object row, object value)
        {
            throw new NotSupportedException();
        }

    }
}
