/*
 * Provides a visible record-number column built on RowIndexColumn. InitDefaults overrides the base
 * defaults so the column is shown, it is not counted as an infrastructure column, and it reports
 * an increment of 0 to its base.
 */
using BriveVik.Data.Common;
using BriveVik.Data.Common.Columns;
using BriveVik.Data.Common.Extensions;
using System.ComponentModel;

namespace BriveVik.Maps.Analysis.Data.ResultTables.Columns
{
    class RecordNumberColumn : RowIndexColumn
    {
        public const string RecordNumberColumnName = "__Lfd__Nr_";

        public RecordNumberColumn()
        {
            Name = RecordNumberColumnName;
            Caption = "Datensatz-Nummer";
            HasSettings = true;
            HasIdentity = true;
            ReadOnly = true;
        }
        protected override void InitDefaults()
        {
            base.InitDefaults();
            // Runs after the base defaults, so these two settings take precedence over whatever
            // the base set.
            Hidden = false;
            Visible = true;
        }
        public override bool IsInfrastructureColumn
        {
            get { return false; }
        }

        protected override int GetIncrement()
        {
            return 0;
        }
    }
}
