/*
 * Gives a column's position in its owner's column list, or -1 when the column is null or has no
 * owner.
 */
using System;

namespace BriveVik.Data.Common
{
    public static class ColumnExtension
    {
        public static int Ordinal(this Column c)
        {
            if (c == null || c.DataSource == null)
            {
                return -1;
            }

            return c.DataSource.Columns.IndexOf(c);
        }
    }
}
