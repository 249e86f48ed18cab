/*
 * Stands for one feature of a FeatureDataTable by its FID alone. Each indexer call reads the
 * feature from the table's layer afresh and returns the requested field, with DBNull.Value when
 * the feature is missing or the field is null.
 */
using System;

using BriveVik.OGRWrapper;

namespace BriveVik.Maps.Providers.SHP.Layer.Data
{
    /// <summary>
    /// A row of a <see cref="FeatureDataTable"/>.
    /// </summary>
    public class FeatureDataRow
    {
        public FeatureDataTable FeatureDataTable { get; private set; }
        public FeatureID FeatureID { get; private set; }

        public FeatureDataRow(FeatureDataTable featureDataTable, FeatureID featureID)
        {
            this.FeatureDataTable = featureDataTable;
            this.FeatureID = featureID;
        }

        public Object this [int n]
        {
            get
            {
                FeatureInfos fi = FeatureDataTable.OgrLayer.GetFeatureInfos(FeatureID, RequiredFeatureInfos.FID);
                if (fi == null)
                    return DBNull.Value;

                Object obj = fi.GetData(n);

                if( obj == null )
                    return DBNull.Value;

                return obj;
            }
        }
    }
}
