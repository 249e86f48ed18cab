/*
 * Defines a hidden, read-only Int32 property named _IDX that reads the Index of a row in a list
 * bound to a data table. It lets row positions be listed alongside the table's own columns. It
 * reports that its value can't be reset and should not be serialized.
 */
using System;
using System.ComponentModel;
using BriveVik.Data.Interfaces;
using BriveVik.Data.List;

namespace BriveVik.Maps.Analysis.Recordbased
{
    public class IndexPropertyDescriptor : PropertyDescriptor,IHidable
    {
        /// <summary>
        /// No attributes are passed. The name must stay equal to the key column name reported by
        /// IndexKeyDataTableBoundList.
        /// </summary>
        public IndexPropertyDescriptor():base("_IDX",null)
        {
        }

        public override string DisplayName
        {
            get
            {
                return "Index";
            }
        }

        public override object GetValue(object component)
        {
            // The cast throws InvalidCastException for any component that is not a
            // DataTableBoundListRow.
            DataTableBoundList.DataTableBoundListRow r = (DataTableBoundList.DataTableBoundListRow)(component);
            return r.Index;
        }

        public override void SetValue(object component, object value)
        {
            // Writing the index is refused with an exception, in line with IsReadOnly returning
            // true.
            throw new Exception("The method or operation is not implemented.");
        }

        public override Type PropertyType
        {
            get { return typeof(Int32); }
        }

        public override Type ComponentType
        {
            get
            {
                return typeof(DataTableBoundList.DataTableBoundListRow);
            }
        }

        public override bool CanResetValue(object component)
        {
            return false;
        }

        public override void ResetValue(object component)
        {
     
        }

        public override bool IsReadOnly
        {
            get
            {
                return true;
            }
        }

        public override bool ShouldSerializeValue(object component)
        {
            return false;
        }

        public bool Hidden
        {
            get { return true; }
        }
    }
}
