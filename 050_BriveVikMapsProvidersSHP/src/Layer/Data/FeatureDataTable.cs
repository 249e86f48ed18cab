using System.ComponentModel;
using System.Data;
using System.Linq;

using BriveVik.OGRWrapper;

namespace BriveVik.Maps.Providers.SHP.Layer.Data
{
    /// <summary>
    /// Represents an <see cref="OGRWrapper.Layer"/> as a list of <see cref="FeatureDataRow"/> objects.
    /// Columns represent the logic columns.
    /// </summary>
    public class FeatureDataTable 
        : ITypedList
    {
        /// <summary>
        /// Exposes the layer's features as rows for data binding. Row order follows the shared
        /// evolving index.
        /// </summary>
        private DataColumnCollection _columns;
        private FeatureDataRowCollection _rows;

        public OGRWrapper.Layer OgrLayer { get; private set; }
        internal EvolvingIndex EvolvingIndex { get; set; }
        internal IFeatureColumnInitializer FeatureColumnInitializer { get; set; }

        internal FeatureDataTable( 
            OGRWrapper.Layer    ogrLayer            , 
            EvolvingIndex       evolvingIndex       , 
            IFeatureColumnInitializer featureColumnInitializer
        )
        {
            this.OgrLayer = ogrLayer;
            this.EvolvingIndex = evolvingIndex;
            this.FeatureColumnInitializer  = featureColumnInitializer;
        }

        public DataColumnCollection Columns
        {
            get
            {
                if( _columns == null )
                {
                    // Columns are read once from the layer and initialised on first access, after
                    // which they are cached.
                    _columns = this.OgrLayer.GetColumnDefinition();

                    FeatureColumnHelper.InitializeColumns(_columns, this.FeatureColumnInitializer);
                }
                return _columns;
            }
        }

        public FeatureDataRowCollection Rows
        {
            get
            {
                if( _rows == null )
                    _rows = new FeatureDataRowCollection(this);
                return _rows;
            }
        }

        /// <summary>
        /// Returns all column data of a certain attribute known by its index.
        /// </summary>
        /// <param name="columnIndex">The zero-based column index.</param>
        /// <param name="maxRows">Defaults to all rows in the feature class.</param>
        /// <returns></returns>
        public object[] GetColumnData (int columnIndex, int maxRows = int.MaxValue )
        {
            // With an explicit maxRows, the array has that length, capped at the row count.
            object[] ret = new object[System.Math.Min(maxRows, this.Rows.Count)];

            for (int n = 0; n < ret.Length; n++)
            {
                ret[n] = this.Rows[n][columnIndex];
            }
            return ret;
        }

        #region ITypedList Members

        string ITypedList.GetListName(PropertyDescriptor[] listAccessors)
        {
            return this.OgrLayer.Layername;
        }

        PropertyDescriptorCollection ITypedList.GetItemProperties(PropertyDescriptor[] listAccessors)
        {
            // Each descriptor is tied to a column by its position, not by its name.
            var all = this.Columns.Cast<DataColumn>().Select((DataColumn col, int n) =>
            new FeatureDataColumnPropertyDescriptor(this, n)).ToArray();
            return new System.ComponentModel.PropertyDescriptorCollection(all);
        }
        #endregion
    }
}
