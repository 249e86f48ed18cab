/*
 * Upgrade step that visits each analysis, marks its current sizes valid, rescales the label font
 * of labelled analyses by the layout metric, and repairs stored column names whose case no longer
 * matches the data table. Column repair first looks a name up exactly. Only when that fails does
 * it search the table's properties ignoring case and store the table's spelling; names with no
 * match at all stay as they are. Record-based analyses get their geocoder fields and data columns
 * repaired against their table, and map-based ones get their data columns repaired against the
 * base table.
 */
using System.Linq;
using System.Windows.Forms;

using BriveVik.Common.ComponentModel;
using BriveVik.Common.List;
using BriveVik.Data.Common;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Data;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Analysis.Recordbased;
using BriveVik.Maps.Analysis.Recordbased.Geocoder;

namespace BriveVik.Easymap.App.UpgradeWizard.UpgradeFixItems
{
    class UpgradeFix8 : UpgradeFixItem
    {
        public UpgradeFix8()
            : base(new System.Version(0, 0), new System.Version(10, 2, 2))
        {
        }

        protected override void Run(IWin32Window wnd, EMDocument doc, System.Xml.XmlReader reader)
        {
            foreach (var item in doc.AnalysisManager.FindByType<Analysis>(false))
            {
                item.SetCurrentSizesValid();
                TransformLabelSize(item);
                CorrectInvalidCaseColumns(item);
            }
        }

        private void TransformLabelSize(Analysis a)
        {
            ILabelledAnalysis la = a as ILabelledAnalysis;
            if (la is null) { return; }
            var metric = a.GetLayoutMetric();
            if (metric is object)
            {
                // The factor is the reciprocal of world units per pixel; for example, a metric
                // reporting 0.5 world units per pixel scales the font by 2. Analyses without a
                // layout metric keep their font.
                float fWPU = 1.0f / metric.WorldPerUnit(BriveVik.Common.Graphics.Metric.MetricUnit.Pixel);
                la.LabellingStyle.Font = System.FontHelper.Scale(la.LabellingStyle.Font, fWPU);
            }
        }

        private void CorrectInvalidCaseColumns(Analysis a)
        {
            // Errors are reported and swallowed, so a failing analysis does not stop the loop in
            // Run from processing the rest.
            try
            {
                if (a is MapBasedAnalysis mba)
                {
                    CorrectInvalidCaseColumnsMapBased(mba);
                }
                if (a is RecordbasedAnalysis rba)
                {
                    CorrectInvalidCaseColumnsRecordbased(rba);
                }
            }
            catch (System.Exception ex)
            {
                BriveVik.Common.Logging.TraceHelper.TraceAndReportError(ex);
            }
        }

        private static string GetCorrectColumnName(System.ComponentModel.ITypedList tl, string wrongName)
        {
            // Returns the first property whose name equals wrongName ignoring case under invariant
            // culture, in the table's spelling, or null; for example, a stored "name" against a
            // column "Name" yields "Name".
            return tl.GetItemProperties(null)
                    .Cast<System.ComponentModel.PropertyDescriptor>()
                    .Where(_pd => string.Equals(_pd.Name, wrongName, System.StringComparison.InvariantCultureIgnoreCase))
                    .Select(_pd => _pd.Name)
                    .FirstOrDefault();
        }

        private void CorrectDataColumnNames(Analysis a, IDataSource table)
        {
            if (table is null || a?.DataColumnNames is null)
            {
                return;
            }

            for (int i = 0; i < a.DataColumnNames.Count; i++)
            {
                string sCN = a.DataColumnNames[i];
                // Empty entries are skipped, and an entry is rewritten in place only when the
                // exact lookup fails and a case-insensitive match exists.
                if (string.IsNullOrEmpty(sCN))
                {
                    continue;
                }
                var pd = table.GetPropertyDescriptor(sCN);
                if (pd is null)
                {
                    var nsCN = GetCorrectColumnName(table, sCN);
                    if (nsCN is object)
                    {
                        a.DataColumnNames[i] = nsCN;
                    }
                }
            }
        }

        private void CorrectInvalidCaseColumnsRecordbased(RecordbasedAnalysis a)
        {
            // Geocoder fields are repaired before the data columns, and both are checked against
            // a.Table.
            CorrectInvalidCaseColumnsGeocoder(a);
            CorrectDataColumnNames(a, a.Table);
        }
        private void CorrectInvalidCaseColumnsGeocoder(RecordbasedAnalysis a)
        {
            // Without a geocoder or a table there is nothing to compare against.
            if (a.Geocoder is null || a.Table is null)
            {
                return;
            }

            var mapObjectGeocoder = a.Geocoder as MapObjectGeocoder;
            if (mapObjectGeocoder is object)
            {
                var oGeoPropertyDescriptor = a.Table.GetPropertyDescriptor(mapObjectGeocoder.m_FieldKey);
                if (oGeoPropertyDescriptor is null)
                {
                    var nsCN = GetCorrectColumnName(a.Table, mapObjectGeocoder.m_FieldKey);
                    if (nsCN is object)
                    {
                        mapObjectGeocoder.m_FieldKey = nsCN;
                    }
                }
            }

            var latLonGeocoder = a.Geocoder as LatLonGeocoder;
            if (latLonGeocoder is object)
            {
                // Latitude and longitude fields are checked independently, so one may be corrected
                // while the other is left unchanged.
                var oGeoPropertyDescriptor = a.Table.GetPropertyDescriptor(latLonGeocoder.m_FieldLat);
                if (oGeoPropertyDescriptor is null)
                {
                    var nsCN = GetCorrectColumnName(a.Table, latLonGeocoder.m_FieldLat);
                    if (nsCN is object)
                    {
                        latLonGeocoder.m_FieldLat = nsCN;
                    }
                }
                oGeoPropertyDescriptor = a.Table.GetPropertyDescriptor(latLonGeocoder.m_FieldLon);
                if (oGeoPropertyDescriptor is null)
                {
                    var nsCN = GetCorrectColumnName(a.Table, latLonGeocoder.m_FieldLon);
                    if (nsCN is object)
                    {
                        latLonGeocoder.m_FieldLon = nsCN;
                    }
                }
            }
        }

        private void CorrectInvalidCaseColumnsMapBased(MapBasedAnalysis a)
        {
            CorrectDataColumnNames(a, a.BaseTable);
        }

    }
}
