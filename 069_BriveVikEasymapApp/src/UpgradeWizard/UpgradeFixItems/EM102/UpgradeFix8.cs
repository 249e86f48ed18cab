/*
 * Two upgrade fixes for documents saved by older versions, with upper bounds 10.2.2 (UpgradeFix8)
 * and 10.2.6 (UpgradeFix9). UpgradeFix8 visits every analysis in turn: it marks its current sizes
 * valid, rescales its label font by the layout metric, and repairs stored column names whose
 * letter case no longer matches the data source. Column repair looks the name up directly and,
 * only if that fails, falls back to a case-insensitive search in the source's item properties.
 * UpgradeFix9 moves chart and label fonts whose unit is neither World nor Pixel to World units.
 */
using C1.Win.C1FlexGrid;
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.Collections;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.List;
using BriveVik.Common.Logging;
using BriveVik.Common.Xml;
using BriveVik.Data.Common;
using BriveVik.Easymap.App.Doc;
using System.Xml;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Analysis.Recordbased;
using BriveVik.Maps.Analysis.Recordbased.Geocoder;
using System.ComponentModel;
using BriveVik.Maps.Aggregation.Components;
using BriveVik.Easymap.App.Diagnostics.Commands.Korrekturen;
using BriveVik.Common.Graphics.Metric;

namespace BriveVik.Easymap.App.UpgradeWizard.UpgradeFixItems.EM102
{
    /// <summary>
    /// Fixing configuration when updating from version 10.2.0
    /// </summary>
    internal class UpgradeFix8 : UpgradeFixItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UpgradeFix8"/> class.
        /// </summary>
        public UpgradeFix8()
            : base(new Version(0, 0), new Version(10, 2, 2))
        {
        }

        /// <summary>
        /// Löst den Fix aus.
        /// </summary>
        /// <param name="wnd">Das Fenster für die Anzeige einer MessageBox.</param>
        /// <param name="doc">Das zugehörige EM-Dokument.</param>
        /// <param name="reader">Der Fließkommafehlerleser.</param>
        protected override void Run(IWin32Window wnd, EMDocument doc, XmlReader reader)
        {
            // Alle Analysen durchgehen und im äußeren Block setzen, ob diese ny valide Größen hatten
            foreach (Analysis a in doc.AnalysisManager.FindByType<Analysis>(false))
            {
                // Runs before the font and column steps for each analysis.
                a.SetCurrentSizesValid();

                TransformLabelSize(a);

                CorrectInvalidCaseColumns(a);
            }
        }

        /// <summary>
        /// Only analyses that implement ILabelledAnalysis and return a layout metric are touched;
        /// for all others the font is left as it is.
        /// </summary>
        private void TransformLabelSize(Analysis a)
        {
            var ana = a as ILabelledAnalysis;
            if (ana == null)
            {
                return;
            }
            IMetric layoutMetric = a.GetLayoutMetric();
            if (layoutMetric != null)
            {
                // The factor is the reciprocal of the world size of one point. For example, if
                // WorldPerUnit(Point) returns 4, the factor is 0.25, so the font is scaled to a
                // quarter.
                float scaleBasedFactor = 1f / layoutMetric.WorldPerUnit(MetricUnit.Point);
                ana.LabellingStyle.Font = ana.LabellingStyle.Font.Scale(scaleBasedFactor);
            }
        }

        private void CorrectInvalidCaseColumns(Analysis a)
        {
            // Mapbased analyses are checked against their BaseTable and recordbased ones against
            // their Table. An analysis of neither type passes through without change.
            try
            {
                {
                    // Mapbased analyses
                    if (a is MapBasedAnalysis mba)
                    {
                        CorrectInvalidCaseColumnsMapBased(mba);
                    }
                }
                {
                    // Recordbased analyses
                    if (a is RecordbasedAnalysis rba)
                    {
                        CorrectInvalidCaseColumnsRecordbased(rba);
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is reported and then swallowed. The remaining corrections for this
                // analysis are lost, but Run carries on with the next analysis.
                ex.TraceAndReportError();
            }
        }

        private static string GetCorrectColumnName(ITypedList tl, string wrongName)
        {
            // Compares each property name with the invariant culture, ignoring case, and returns
            // the first match's real spelling. For example, "plz" gives "PLZ". It returns null
            // when no property matches.
            string correctName = tl.GetItemProperties(null).Cast<PropertyDescriptor>().Where(
                delegate(PropertyDescriptor _pd){return string.Equals(_pd.Name, wrongName, StringComparison.InvariantCultureIgnoreCase);}).Select((_pd) => _pd.Name).FirstOrDefault();
            return correctName;
        }

        private void CorrectDataColumnNames(Analysis a, IDataSource table)
        {
            // Prüfung, ob der Name der Datenfelder korrekt ist. In alten Dokumenten kann es vorkommen, dass der Name in der Mischung aus Groß- und Kleinschreibung nicht korrekt ist.
            if (table == null || a?.DataColumnNames == null)
            {
                return;
            }

            // Entries are replaced in place by index, so the order of the list stays the same.
            // Null or empty entries are skipped.
            for (int i = 0; i < a.DataColumnNames.Count; i++)
            {
                string s = a.DataColumnNames[i];
                if (!string.IsNullOrEmpty(s))
                {
                    PropertyDescriptor pd = table.GetPropertyDescriptor(s);
                    // A name is rewritten only when the direct lookup fails and a case-insensitive
                    // match exists. Otherwise the stored name stays as it was.
                    if (pd == null)
                    {
                        string newName = GetCorrectColumnName(table, s);
                        if (newName != null)
                        {
                            a.DataColumnNames[i] = newName;
                        }
                    }
                }
            }
        }

        private void CorrectInvalidCaseColumnsRecordbased(RecordbasedAnalysis a)
        {
            // The geocoder fields and the data column names are both checked against the same
            // a.Table.
            CorrectInvalidCaseColumnsGeocoder(a);
            CorrectDataColumnNames(a, a.Table);
        }

        private void CorrectInvalidCaseColumnsGeocoder(RecordbasedAnalysis a)
        {
            if (a.Geocoder == null || a.Table == null)
            {
                return;
            }

            // A geocoder that is neither a MapObjectGeocoder nor a LatLonGeocoder falls through
            // both type checks and is left unchanged.
            MapObjectGeocoder moGeo = a.Geocoder as MapObjectGeocoder;
            if (moGeo != null)
            {
                PropertyDescriptor pd = a.Table.GetPropertyDescriptor(moGeo.m_FieldKey);
                if (pd == null)
                {
                    string newName = GetCorrectColumnName(a.Table, moGeo.m_FieldKey);
                    if (newName != null)
                    {
                        moGeo.m_FieldKey = newName;
                    }
                }
            }

            LatLonGeocoder latLonGeo = a.Geocoder as LatLonGeocoder;
            if (latLonGeo != null)
            {
                // Latitude and longitude are checked separately, so one can be corrected while the
                // other stays as it is.
                PropertyDescriptor pdLat = a.Table.GetPropertyDescriptor(latLonGeo.m_FieldLat);
                if (pdLat == null)
                {
                    string newName = GetCorrectColumnName(a.Table, latLonGeo.m_FieldLat);
                    if (newName != null)
                    {
                        latLonGeo.m_FieldLat = newName;
                    }
                }
                PropertyDescriptor pdLon = a.Table.GetPropertyDescriptor(latLonGeo.m_FieldLon);
                if (pdLon == null)
                {
                    string newName = GetCorrectColumnName(a.Table, latLonGeo.m_FieldLon);
                    if (newName != null)
                    {
                        latLonGeo.m_FieldLon = newName;
                    }
                }
            }
        }

        private void CorrectInvalidCaseColumnsMapBased(MapBasedAnalysis a)
        {
            CorrectDataColumnNames(a, a.BaseTable);
        }
    }

    /// <summary>
    /// Repairs font units for documents up to version 10.2.6.
    /// </summary>
    internal class UpgradeFix9 : UpgradeFixItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UpgradeFix9"/> class.
        /// </summary>
        public UpgradeFix9()
            : base(new Version(0, 0), new Version(10, 2, 6))
        {
        }


        /// <summary>
        /// Löst den Fix aus.
        /// </summary>
        /// <param name="wnd">Das Fenster für die Anzeige einer MessageBox.</param>
        /// <param name="doc">Das zugehörige EM-Dokument.</param>
        /// <param name="reader">Der Fließkommafehlerleser.</param>
        protected override void Run(IWin32Window wnd, EMDocument doc, XmlReader reader)
        {
            // An analysis that implements both interfaces is found by both queries and passes
            // through both overloads.
            foreach (IDiagramAnalysis ana in doc.AnalysisManager.FindByType<IDiagramAnalysis>(false))
            {
                FixDiagramAnalysisFont(ana);
            }
            foreach (var l in doc.AnalysisManager.FindByType<ILabelledAnalysis>(false))
            {
                FixDiagramAnalysisFont(l);
            }
        }

        private static bool IsValidUnit(BriveVik.Drawing.GraphicsUnit gu)
        {
            // Fonts already in World or Pixel units are treated as correct and skipped by both
            // overloads.
            return gu == BriveVik.Drawing.GraphicsUnit.World || gu == BriveVik.Drawing.GraphicsUnit.Pixel;
        }

        private void FixDiagramAnalysisFont(IDiagramAnalysis da)
        {
            // Only BaseOneDimChart charts are handled; any other chart type keeps its font.
            if (!(da.Chart is BriveVik.Charts.BaseOneDimChart bc))
            {
                return;
            }

            BriveVik.Charts.BaseOneDimChart c = bc;
            if (c.Font == null)
            {
                return;
            }

            if (IsValidUnit(c.Font.Unit))
            {
                return;
            }

            Drawing.Font f = c.Font;

            float size = f.Size;
            // Only Point sizes are converted numerically. For example, 10 pt becomes 10 /
            // 0.2822222, which is about 35.43 World. Any other invalid unit keeps its number and
            // only has its unit changed to World.
            if (f.Unit == Drawing.GraphicsUnit.Point)
            {
                size /= 0.2822222f;
            }

            c.Font = new Drawing.Font(f.FontFamily, size, f.Style, Drawing.GraphicsUnit.World);
        }

        private void FixDiagramAnalysisFont(ILabelledAnalysis la)
        {
            if (la?.LabellingStyle?.Font == null)
            {
                return;
            }

            if (IsValidUnit(la.LabellingStyle.Font.Unit))
            {
                return;
            }

            Drawing.Font f = la.LabellingStyle.Font;
            // Unlike the chart font, the label font keeps its numeric size; only its unit is
            // switched to World.
            la.LabellingStyle.Font = new Drawing.Font(f.FontFamily, f.Size, f.Style, Drawing.GraphicsUnit.World);
        }

    }
}
