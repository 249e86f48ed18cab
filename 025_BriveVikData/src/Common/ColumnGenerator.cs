/*
 * Builds new Column objects that wrap the columns or properties of another source. Generate picks
 * the source kind at run time. A DataSourceBase gives one wrapper per non-deleted column, and a
 * DataTable gives one per DataColumn. Any other object is asked for an ITypedList, and that list's
 * item properties are wrapped one by one. Every wrapper comes from a virtual CreateColumn
 * overload, so a derived generator can return its own column type, and the public GenerateColumn
 * methods reach the same overloads for a single column. Results are produced lazily, so nothing is
 * created until the sequence is enumerated.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using System.ComponentModel;

namespace BriveVik.Data.Common
{
    public class ColumnGenerator
    {
        /// <summary>
        /// This overload has no default and throws NotSupportedException, so only a derived
        /// generator can supply it. Generate never calls it.
        /// </summary>
        protected virtual Column CreateColumn(DataSourceBase dataSource)
        {
            throw new NotSupportedException();
        }
        protected virtual Column CreateColumn(Column innerColumn)
        {
            return new Column(innerColumn);
        }
        protected virtual Column CreateColumn(DataColumn innerColumn)
        {
            return new Column(innerColumn);
        }
        protected virtual Column CreateColumn(PropertyDescriptor innerColumn)
        {
            return new Column(innerColumn);
        }

        public Column GenerateColumn(Column innerColumn)
        {
            return this.CreateColumn(innerColumn);
        }

        public Column GenerateColumn(PropertyDescriptor innerColumn)
        {
            return this.CreateColumn(innerColumn);
        }
        public Column GenerateColumn(DataColumn innerColumn)
        {
            return this.CreateColumn(innerColumn);
        }
        public virtual IEnumerable<Column> Generate(object dataSource)
        {

            if (dataSource is DataSourceBase)
            {
                foreach (Column item in ((DataSourceBase)dataSource).Columns)
                {
                    if (item.Deleted)
                    {
                        continue;
                    }
                    Column r = this.CreateColumn(item);
                    yield return r;
                }
                yield break;
            }

            if (dataSource is DataTable)
            {
                foreach (DataColumn item in ((DataTable)dataSource).Columns)
                {
                    yield return this.CreateColumn(item);
                }
                yield break;
            }


            if (dataSource is PropertyDescriptor)
            {
                yield return this.CreateColumn((PropertyDescriptor)dataSource);
            }
            // Objects that are neither a DataSourceBase nor a DataTable arrive here. Without a
            // typed list, no further columns are produced.
            ITypedList typedList = DataSourceBase.GetTypedListFromObject(dataSource);

            if (typedList == null)
            {
                yield break;
            }

            // Passing null requests the properties of the list's items themselves rather than
            // those of a nested list.
            PropertyDescriptorCollection pdc = typedList.GetItemProperties(null);
            foreach (PropertyDescriptor item in pdc)
            {
                yield return this.CreateColumn(item);
            }
            yield break;
        }

    }
}
