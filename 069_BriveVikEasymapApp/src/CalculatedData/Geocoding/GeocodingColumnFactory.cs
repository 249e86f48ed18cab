/*
 * Creates geocoding columns as a latitude and longitude pair on one data source and opens the
 * geocoding editor for them. Subclasses supply the concrete column type through CreateColumn.
 */
using BriveVik.Common;
using BriveVik.Common.Controls;
using BriveVik.Common.Hierarchy;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Columns;
using BriveVik.Drawing;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Layout;
using BriveVik.Projection;
using BriveVik.Services;
using BriveVik.WindowlessComponents;

namespace BriveVik.Easymap.App.CalculatedData.Geocoding
{
    public abstract class GeocodingColumnFactory : EMCalculatedColumnFactory
    {
        protected abstract GeocodingColumn CreateColumn();

        public GeocodingColumnFactory()
        {
            Caption = "Geokodierung";
        }

        /// <summary>
        /// Order matters: Init treats element 0 as the edited column and element 1 as its partner.
        /// </summary>
        public override Column[] Create(DataSourceBase dataSource)
        {
            GeocodingColumn gc1 = CreateColumn();
            gc1.LatLon = LatLon.Lat;
            gc1.Caption = "Geokodierung (geogr. Breite)";
            GeocodingColumn gc2 = CreateColumn();
            gc2.LatLon = LatLon.Lon;
            gc2.Caption = "Geokodierung (geogr. Länge)";
            gc1.SetDataSourceCore(dataSource);
            gc2.SetDataSourceCore(dataSource);
            return new Column[] { gc1, gc2 };
        }

        /// <summary>
        /// Anything other than exactly two columns fails. A cancelled dialog returns false, and an
        /// accepted one returns true.
        /// </summary>
        public override bool Init(IDataSource dataSource, Column[] columns)
        {
            if (columns.Length != 2) return false;
            GeocodingColumn.GeocodingColumnEditor gce = new GeocodingColumn.GeocodingColumnEditor((GeocodingColumn)columns[0], (GeocodingColumn)columns[1]);
            if (gce != null && !gce.Edit(this.Document.Form))
            {
                return false;
            }
            return true;
        }
    }
}
