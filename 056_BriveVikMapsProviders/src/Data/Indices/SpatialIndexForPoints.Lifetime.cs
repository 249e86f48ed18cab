using BriveVik.Data.Common;
using System.ComponentModel;

namespace BriveVik.Maps.Providers.Data.Indices
{
    public abstract partial class SpatialIndexForPoints
    {
        /// <summary>
        /// Takes the data source and, when it reports detailed changes, follows them (see
        /// ExtendedSimpleIndex_ExtendedListChanged); Dispose ends that.
        /// </summary>
        private void InitDataSource(IBindingList dataSource)
        {
            DataSource = dataSource;

            if (DataSource is IExtendedBindingList extended)
            {
                extended.ExtendedListChanged += ExtendedSimpleIndex_ExtendedListChanged;
            }
        }

        public void Dispose()
        {
            if (DataSource is IExtendedBindingList extended)
            {
                extended.ExtendedListChanged -= ExtendedSimpleIndex_ExtendedListChanged;
            }
            PointTree?.Dispose();
            PointTree = null;
        }
    }
}
