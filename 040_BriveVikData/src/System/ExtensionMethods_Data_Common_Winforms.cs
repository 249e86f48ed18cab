using BriveVik.Data.Common;
using BriveVik.Data.Common.Indexing;
using BriveVik.Data.Common.Views;
using System.Linq;
using System.ComponentModel;
using BriveVik.Common.Spatial;

namespace System
{
    /// <summary>
    /// Erweiterungsmethoden für Datenquellenklassen
    /// </summary>
    public static class ExtensionMethods_Data_Common_Winforms
    {
        /// <summary>
        /// Liefert die entsprechende Spaltenbreite in Pixel für den aktuellen Monitor unter Berücksichtigung von
        /// DPI-Aware-Faktoren.
        /// </summary>
        /// <param name="column"></param>
        /// <returns></returns>
        public static int GetDisplayWidth(this Column column, int defaultValue = -1)
        {
            // The scale factor is read on every call, so the result follows the DPI in effect at
            // that moment. Only the horizontal factor is used, because this is a width.
            var af = Windows.Forms.HighDPIExtensionMethods.GetAutoScaleFactor(IntPtr.Zero);
            return column.GetDisplayWidth(af.Width, defaultValue);
        }

        /// <summary>
        /// Same as the Column overload, for property descriptors such as those that DataGridViewEx
        /// turns into columns.
        /// </summary>
        public static int GetDisplayWidth(this PropertyDescriptor pd, int defaultValue = -1)
        {
            var af = Windows.Forms.HighDPIExtensionMethods.GetAutoScaleFactor(IntPtr.Zero);
            return pd.GetDisplayWidth(af.Width, defaultValue);
        }

        /// <summary>
        /// The width is handed over together with the current horizontal scale factor, so
        /// GetDisplayWidth can later return it for the DPI in use then.
        /// </summary>
        public static void SetDisplayWidth(this Column column, int width)
        {
            var af = Windows.Forms.HighDPIExtensionMethods.GetAutoScaleFactor(IntPtr.Zero);
            column.SetDisplayWidth(af.Width, width);
        }

        /// <summary>
        /// Erweiterungsmethode: Gibt an, ob für eine Datenquelle ein räumlicher Index
        /// unterstützt und gefunden wird.
        /// </summary>
        /// <param name="ds"></param>
        /// <returns></returns>
        public static bool SupportsSpatialIndex(this IDataSource ds)
        {
            // Only DataSourceBase can be asked about indexes. Any other IDataSource implementation
            // counts as having no spatial index.
            if (ds is DataSourceBase dsr)
                return dsr.SupportsIndex(null, typeof(SpatialIndex));
            return false;
        }

        /// <summary>
        /// Erweiterungsmethode: Gibt an, ob für eine Datenquelle ein räumlicher Index
        /// unterstützt und gefunden wird.
        /// </summary>
        /// <param name="src"></param>
        /// <returns></returns>
        public static bool SupportsSpatialIndex(this SourceItem src)
        {
            // A null item and an item without a data source both give false.
            var ds = src?.GetIDataSource();
            if (ds != null)
                return ds.SupportsSpatialIndex();
            return false;
        }


        /// <summary>
        /// Erweiterungsmethode: Gibt an, ob für eine Datenquelle ein räumlicher Index
        /// unterstützt und gefunden wird, oder ob LatLng-Spalten zur Verfügung stehen.
        /// </summary>
        /// <param name="ds"></param>
        /// <returns></returns>
        public static bool SupportsSpatialIndexOrLatLngColumn(this IDataSource ds)
        {
            // A null source gives false rather than throwing.
            if (ds == null)
                return false;
            // The index check comes first, so the column scan only runs when no spatial index is
            // available.
            if (ds.SupportsSpatialIndex())
                return true;

            // Only visible columns count. A hidden LatLng column does not make the source qualify.
            return ds.Columns.ColumnsNotHidden
                .Where(c => c.DataType.OfType<LatLng>())
                .FirstOrDefault() != null;
        }

        /// <summary>
        /// Erweiterungsmethode: Gibt an, ob für eine Datenquelle ein räumlicher Index
        /// unterstützt und gefunden wird, oder ob LatLng-Spalten zur Verfügung stehen.
        /// </summary>
        /// <param name="src"></param>
        /// <returns></returns>
        public static bool SupportsSpatialIndexOrLatLngColumn(this SourceItem src)
        {
            // A null item and an item without a data source both give false.
            var ds = src?.GetIDataSource();
            if (ds != null)
                return ds.SupportsSpatialIndexOrLatLngColumn();
            return false;
        }
    }
}
