using BriveVik.Data.Common;

namespace BriveVik.Maps.Analysis.Data.ResultTables.Columns
{
    /// <summary>
    /// Eine Spalte, welche an die Stelle der zu visualisierenden Spalte in die Ergebnistabelle eingefügt wird.
    /// </summary>
    [PreventChangeSettings]
    public class WertColumn : Column
    {
        public WertColumn()
        {
        }

        public WertColumn(Column innerColumn)
            : base(innerColumn)
        {
        }

        /// <summary>
        /// While an inner column is set, the caption always comes from it, and an assigned value is
        /// only shown once there is none.
        /// </summary>
        public override string Caption
        {
            get
            {
                if (InnerColumn != null)
                    return InnerColumn.Caption;
                return base.Caption;
            }
            set
            {
                base.Caption = value;
            }
        }
    }
}
