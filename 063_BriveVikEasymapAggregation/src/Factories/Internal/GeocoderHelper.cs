/*
 * Fills latitude and longitude columns of a structure table from geocoders, and adds
 * geocoder-driven lat/lon columns to a table. GeocodeKeysToLatLon and GeocodeAdressesToLatLon
 * attach temporary reference columns to the structure table, which fetch values from the init
 * table by matching keys. They then geocode each structure row, write the WGS84 Y into the
 * latitude column and X into the longitude column, and remove the temporary columns. The address
 * variant first asks for every init row's position and runs its row pass inside a ForcedGeocoding
 * progress run. AppendGeocoderBasedLatLonColumns returns the column names that
 * InsertBindingsForGeocoderBasedLatLonColumns needs.
 */
using BriveVik.Common.Logging;
using BriveVik.Data.Aggregation;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Columns.Reference;
using BriveVik.Drawing;
using BriveVik.Easymap.Aggregation.Data.CalculatedData;
using BriveVik.Easymap.App.CalculatedData;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Geocoder;
using BriveVik.Maps.Analysis.Recordbased.Geocoder;
using BriveVik.Maps.Services.Geocoding;
using BriveVik.Projection;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Easymap.Aggregation.Factories.Internal
{
    internal static class GeocoderHelper
    {
        /// <summary>
        /// Map-object geocoders use the projection of their layer's geographic area, and lat/lon
        /// and address geocoders give WGS84. Any other geocoder gives null.
        /// </summary>
        public static SpatialReference GetSpatialReference(IGeocoderBase geocoder)
        {
            if (geocoder is MapObjectGeocoder)
                return ((MapObjectGeocoder)geocoder).Layer.GeographicArea.ProjectionSettings;
            if (geocoder is LatLonGeocoder)
                return SpatialReference.LatLonWGS84;
            if (geocoder is App.Geocoder.AnalysisGeocoder.AdressGeocoder)
                return SpatialReference.LatLonWGS84;

            return null;
        }

        public static void GeocodeKeysToLatLon(DataSource dsStruktur, IDataSource dsInit, MapObjectGeocoder mogc,
            String strukturKeyColumnName, String initKeyColumnName, String strukturLatColumnName, String strukturLonColumnName)
        {
            // For each structure row this column takes the first init row whose initKeyColumnName
            // matches the row's strukturKeyColumnName, ignoring case. It returns that init row's
            // value of the geocoder's key field, and a missing match raises no error.
            TmpReferenceColumn tmpKeyLookup = new TmpReferenceColumn(dsInit);
            tmpKeyLookup.Name = "Tmp_Key_Lookup";
            tmpKeyLookup.LocalKeyColumnName = strukturKeyColumnName;
            TraceHelper.Assert(tmpKeyLookup.ForeignTableName == dsInit.Name, false);
            tmpKeyLookup.ForeignKeyColumnName = initKeyColumnName; 
            tmpKeyLookup.ForeignValueColumnName = mogc.m_FieldKey; 
            tmpKeyLookup.AggregationMode = AggregationMode.First;
            tmpKeyLookup.MatchType = ReferenceMatchType.EqualStringIgnoreCase; 
            tmpKeyLookup.LookupDBNull = true; 
            tmpKeyLookup.SetErrorIfMismatch = false;
            dsStruktur.Columns.Add(tmpKeyLookup);

            ColumnPropertyDescriptor pdKeyLookup = tmpKeyLookup.PropertyDescriptor;
            // Redirects the geocoder to read its key from the temporary lookup column; m_FieldKey
            // is restored after the loop.
            var origFieldKey = mogc.m_FieldKey;
            mogc.m_FieldKey = tmpKeyLookup.Name;
            ColumnPropertyDescriptor pdLat = dsStruktur.Columns[strukturLatColumnName].PropertyDescriptor;
            ColumnPropertyDescriptor pdLon = dsStruktur.Columns[strukturLonColumnName].PropertyDescriptor;
            int rowNr = -1;

            // Rows with no matched key, and rows whose position is invalid, keep whatever lat/lon
            // values they already had.
            foreach (Object dr in dsStruktur.Rows)
            {
                Object keyValue = pdKeyLookup.GetValue(dr);

                rowNr++;

                if (keyValue == null)
                    continue;

                var pos = mogc.GetPosition(dsStruktur, dr);

                if (pos.IsValid() == false)
                    continue;

                // Positions are converted to WGS84 whatever the geocoder's own projection is; Y
                // goes to latitude and X to longitude.
                var pt = pos.ToPoint(SpatialReference.LatLonWGS84);

                pdLat.SetValue(dr, pt.Y);
                pdLon.SetValue(dr, pt.X);
            }

            // Removes the lookup column and puts back the key field saved before the loop.
            dsStruktur.Columns.Remove(tmpKeyLookup);
            mogc.m_FieldKey = origFieldKey;
        }

        /// <summary>
        /// Names of the two columns created by AppendGeocoderBasedLatLonColumns, which
        /// InsertBindingsForGeocoderBasedLatLonColumns needs later.
        /// </summary>
        public struct AppendGeocoderBasedLatLonColumnsResult
        {
            public String LatColumnName;
            public String LonColumnName;
        }

        /// <summary>
        /// Adds two calculated columns driven by the same geocoder, one giving latitude and one
        /// longitude. The returned names are read after each column has been added to ds.
        /// </summary>
        public static AppendGeocoderBasedLatLonColumnsResult AppendGeocoderBasedLatLonColumns(IDataSource ds, Maps.Analysis.Recordbased.Geocoder.IGeocoderComponent geocoder)
        {
            StandortPosGeocodedColumn cLat = new StandortPosGeocodedColumn();
            cLat.Caption = Factories_Resources.LatColumnCaption;
            cLat.Geocoder = geocoder;
            cLat.Output = Maps.Analysis.Data.CalculatedColumns.GeocoderResultColumn.OutputOptions.Lat;
            ds.Columns.Add(cLat);

            StandortPosGeocodedColumn cLon = new StandortPosGeocodedColumn();
            cLon.Caption = Factories_Resources.LonColumnCaption;
            cLon.Geocoder = geocoder;
            cLon.Output = Maps.Analysis.Data.CalculatedColumns.GeocoderResultColumn.OutputOptions.Lon;
            ds.Columns.Add(cLon);

            return new AppendGeocoderBasedLatLonColumnsResult() { LatColumnName = cLat.Name, LonColumnName = cLon.Name };
        }

        /// <summary>
        /// Looks each column up by its returned name. A missing or differently typed column is
        /// traced and skipped, so the other column still gets its binding.
        /// </summary>
        public static void InsertBindingsForGeocoderBasedLatLonColumns(EMDocument doc, IDataSource ds, AppendGeocoderBasedLatLonColumnsResult createdCols)
        {
            StandortPosGeocodedColumn col;

            col = ds.Columns[createdCols.LatColumnName] as StandortPosGeocodedColumn;
            TraceHelper.Assert(col != null);
            if (col != null)
                col.InsertBinding(doc);

            col = ds.Columns[createdCols.LonColumnName] as StandortPosGeocodedColumn;
            TraceHelper.Assert(col != null);
            if (col != null)
                col.InsertBinding(doc);
        }

        public static void GeocodeAdressesToLatLon(EMDocument document, String actionTitle, DataSource dsStruktur, IDataSource dsInit, App.Geocoder.AnalysisGeocoder.AdressGeocoder adrc,
            String strukturKeyColumnName, String initKeyColumnName, String strukturLatColumnName, String strukturLonColumnName)
        {
            // Runs before the forced geocoding so that the address geocoder is asked once for
            // every init row's position; the results are not kept here.
            RequestAllPositions(dsInit, adrc);

            ForcedGeocoding fg = new ForcedGeocoding(document);
            fg.ProgressDialogTitle = actionTitle;
            // The row pass runs as the callback of CompleteGeocodingTasks, with actionTitle as the
            // progress dialog title.
            fg.CompleteGeocodingTasks(_ctx =>
            {
                GeocodeAdressesToLatLon(dsStruktur, dsInit, adrc, strukturKeyColumnName, initKeyColumnName, strukturLatColumnName, strukturLonColumnName);
            }, null);
        }

        static void RequestAllPositions(IDataSource dsInit, App.Geocoder.AnalysisGeocoder.AdressGeocoder adrc)
        {
            foreach (Object dr in dsInit)
            {
                var pos = adrc.GetPosition(dsInit, dr);
            }
        }

        static void GeocodeAdressesToLatLon(DataSource dsStruktur, IDataSource dsInit, App.Geocoder.AnalysisGeocoder.AdressGeocoder adrc,
             String strukturKeyColumnName, String initKeyColumnName, String strukturLatColumnName, String strukturLonColumnName)
        {
            ColumnPropertyDescriptor pdLat = dsStruktur.Columns[strukturLatColumnName].PropertyDescriptor;
            ColumnPropertyDescriptor pdLon = dsStruktur.Columns[strukturLonColumnName].PropertyDescriptor;
            var adrkom = adrc.GeocodeSettings;
            // These are the address parts the geocoder reads. Null entries are parts that are not
            // configured and are skipped.
            String[] refColumns = { adrkom.CountryCol, adrkom.DistrictCol, adrkom.HNrCol, adrkom.OrtCol, adrkom.PlzCol, adrkom.StreetCol };
            List<EMReferenceColumn> tmpCols = new List<EMReferenceColumn>();
            foreach (String refColName in refColumns)
            {
                if (refColName != null)
                {
                    // A temporary reference column is added only for parts missing from the
                    // structure table. It takes the init column's name so the geocoder finds it
                    // under that name, and existing structure columns are used as they are.
                    if (dsStruktur.Columns[refColName] == null)
                    {
                        TmpReferenceColumn tmpCol = new TmpReferenceColumn(dsInit);
                        tmpCol.Name = refColName;
                        tmpCol.LocalKeyColumnName = strukturKeyColumnName;
                        TraceHelper.Assert(tmpCol.ForeignTableName == dsInit.Name, false);
                        tmpCol.ForeignKeyColumnName = initKeyColumnName;
                        tmpCol.ForeignValueColumnName = refColName;
                        tmpCol.AggregationMode = AggregationMode.First;
                        tmpCol.MatchType = ReferenceMatchType.EqualStringIgnoreCase;
                        tmpCol.LookupDBNull = true;
                        tmpCol.SetErrorIfMismatch = false;
                        tmpCols.Add(tmpCol);
                        dsStruktur.Columns.Add(tmpCol);
                    }
                }
            }
            int rowNr = -1;
            // The batch update covers all lat/lon writes and is ended even if geocoding throws.
            dsStruktur.BeginDataBatchUpdate();
            try
            {
                foreach (Object dr in dsStruktur.Rows)
                {
                    rowNr++;

                    var pos = adrc.GetPosition(dsStruktur, dr);

                    if(pos.IsValid() == false)
                        continue;

                    var pt = pos.ToPoint(SpatialReference.LatLonWGS84);

                    pdLat.SetValue(dr, pt.Y);
                    pdLon.SetValue(dr, pt.X);
                }
            }
            finally
            {
                dsStruktur.EndDataBatchUpdate();
            }
            // Removes only the temporary columns added above; structure columns that existed
            // before are left in place.
            foreach (EMReferenceColumn tmpCol in tmpCols)
            {
                dsStruktur.Columns.Remove(tmpCol);
            }
        }
    }
}
