/*
 * Holds a primary key name and a list of Column descriptions, and can make a copy that shares no
 * Column objects with the original.
 */
using System;
using System.Collections.Generic;

namespace BriveVik.B2BSelect.Models
{
    public class Columns : System.ICloneable
    {
        public string primaryKey { get; set; }

        public List<Column> columns { get; set; }

        #region ICloneable Member

        /// <summary>
        /// Builds a new Columns with a fresh list and a new Column per entry, so editing the copy's
        /// columns leaves this instance unchanged; a null columns list throws in the loop.
        /// </summary>
        public Object Clone()
        {
            var tmp = new Columns { primaryKey = this.primaryKey, columns = new List<Column>() };
            foreach (var c in this.columns)
            {
                tmp.columns.Add(new Column() { caption = c.caption, datatype = c.datatype, descr = c.descr, name = c.name, size = c.size });
            }
            return tmp;
        }

        #endregion ICloneable Member

    }
}
