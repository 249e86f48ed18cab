/*
 * Carries a pair of geocoding columns and their data source as event data. The constructor sets
 * all three values, and each stays writable through its property.
 */
using BriveVik.Data.Common;
using System;

namespace BriveVik.Easymap.App.CalculatedData.Geocoding
{
    public class GeocodingColumnParamsChangedEventArgs : EventArgs
    {
        /// <summary>
        /// No argument is checked, so any of the three values may be null.
        /// </summary>
        public GeocodingColumnParamsChangedEventArgs(GeocodingColumn col1, GeocodingColumn col2, DataSourceBase ds)
        {
            m_column1 = col1;
            m_column2 = col2;
            m_ds = ds;
        }
        private DataSourceBase m_ds;

        public DataSourceBase Ds
        {
            get
            {
                return m_ds;
            }
            set
            {
                m_ds = value;
            }
        }

        private GeocodingColumn m_column1;

        public GeocodingColumn Column1
        {
            get
            {
                return m_column1;
            }
            set
            {
                m_column1 = value;
            }
        }

        private GeocodingColumn m_column2;

        public GeocodingColumn Column2
        {
            get
            {
                return m_column2;
            }
            set
            {
                m_column2 = value;
            }
        }
    }
}
