/*
 * Turns a list bound to a data table into a keyed list whose key is each row's position. The row
 * index is also published as the first item property, so key lookups and the listed properties
 * both use the same _IDX column.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using BriveVik.Common.List;
using BriveVik.Data;
using BriveVik.Data.List;

namespace BriveVik.Maps.Analysis.Recordbased
{
    public class IndexKeyDataTableBoundList : DataTableBoundList, IKeyList
    {
        public IndexKeyDataTableBoundList(IDataTable dt):base(dt)
        {

        }

        /// <summary>
        /// The key is converted to Int32 and used as the list position, so a key of 3 returns the
        /// row at index 3.
        /// </summary>
        public object GetValue(object key)
        {
            return this[Convert.ToInt32(key)];
        }

        /// <summary>
        /// Matches the name given to IndexPropertyDescriptor, which is added first in
        /// GetItemProperties.
        /// </summary>
        public string KeyColumnName { get { return "_IDX"; } }

        public override PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors)
        {
            List<PropertyDescriptor> desc = new List<PropertyDescriptor>();

            desc.Add(new IndexPropertyDescriptor());
           
            foreach(PropertyDescriptor d in base.GetItemProperties(listAccessors))
            {
                desc.Add(d);
            }

            // The second argument makes the returned collection read-only.
            return new PropertyDescriptorCollection(desc.ToArray(),true);
            
        }   
    }
}
