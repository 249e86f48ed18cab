/*
 * Exposes a table's layer as positional rows. Count comes from the layer's feature count, while
 * row n is resolved through the table's EvolvingIndex, which may scan the layer to reach n. Each
 * access creates a new row that holds only the table and the FID.
 */
using BriveVik.OGRWrapper;

namespace BriveVik.Maps.Providers.SHP.Layer.Data
{
    /// <summary>
    /// The rows of a <see cref="FeatureDataTable"/>.
    /// </summary>
    public class FeatureDataRowCollection
    {
        public FeatureDataTable FeatureDataTable { get; private set; }

        private EvolvingIndex EvolvingIndex { get { return this.FeatureDataTable ?. EvolvingIndex; } }

        public FeatureDataRowCollection(FeatureDataTable featureDataTable)
        {
            this.FeatureDataTable = featureDataTable;
        }

        public int Count
        {
            get
            {
                // Re-read from the layer on every call, independent of how far the index has been
                // filled.
                return (int)this.FeatureDataTable.OgrLayer.GetFeatureCount();
            }
        }
        public FeatureDataRow this[int n]
        {
            get
            {
                FeatureID fid = this.EvolvingIndex.IndexToFID((System.UInt32)n);
                return this.GetRowForFid(fid);
            }
        }

        public FeatureDataRow GetRowForFid(FeatureID fid)
        {
            if (fid.IsEmpty)
                return null;

            return new FeatureDataRow(this.FeatureDataTable, fid);
        }
    }
}
