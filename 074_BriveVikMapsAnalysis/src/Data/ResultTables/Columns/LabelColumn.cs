/*
 * Provides a read-only string column that shows each row's object label. The descriptor takes the
 * label from the column's analysis by row index, using the map-based or record-based
 * GetObjectLabel depending on the analysis type. Writing a value always throws.
 */
using BriveVik.Data.Common;
using BriveVik.Data.Common.Columns;
using static BriveVik.Data.Common.Columns.CalculatedColumn;
using System;
using System.ComponentModel;

namespace BriveVik.Maps.Analysis.Data.ResultTables.Columns
{
    class LabelColumn : CalculatedColumn
    {
        public static string DefaultName = "Label";

        public LabelColumn()
            : base(DefaultName, "Beschriftung", typeof(string))
        {
            this.HasSettings = true;
            this.HasIdentity = true;
            this.ReadOnly = true;
        }

        /// <summary>
        /// Has to be set before values are read; while it is null, every row yields DBNull.
        /// </summary>
        public ILabelledAnalysis Analyse { get; set; }

        protected override CalculatedColumnPropertyDescriptor CreateCalculatedColumnPropertyDescriptor()
        {
            return new LabelColumnPropertyDescriptor(this);
        }
    }

    public class LabelColumnPropertyDescriptor : CalculatedColumnPropertyDescriptor
    {

        public LabelColumnPropertyDescriptor(CalculatedColumn c)
            : base(c, typeof(string))
            {
            }

        private LabelColumn LabelColumn
        {
            get { return Column as LabelColumn; }
        }

        /// <summary>
        /// Only MapBasedAnalysis and RecordbasedAnalysis are handled. Any other ILabelledAnalysis,
        /// and any row that is not a DataSourceRow, gives DBNull.
        /// </summary>
        protected override object GetCalculatedValue(object row)
        {
            if (LabelColumn?.Analyse == null)
                return DBNull.Value;
            DataSourceRow r = row as DataSourceRow;
            if (r == null)
                return DBNull.Value;
            string s;
            Maps.Analysis.Mapbased.MapBasedAnalysis mba = LabelColumn?.Analyse as Maps.Analysis.Mapbased.MapBasedAnalysis;
            Maps.Analysis.Recordbased.RecordbasedAnalysis rba = LabelColumn?.Analyse as Maps.Analysis.Recordbased.RecordbasedAnalysis;
            if (mba != null)
                s = mba.GetObjectLabel(r.RowIndex);
            else if (rba != null)
                s = rba.GetObjectLabel(r.RowIndex);
            else
                return DBNull.Value;
            return s;
        }

        protected override void SetCalculatedValue(object row, object value)
        {
            throw new NotSupportedException();
        }
    }
}
