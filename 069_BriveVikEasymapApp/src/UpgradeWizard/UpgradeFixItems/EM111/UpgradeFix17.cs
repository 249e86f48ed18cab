/*
 * Upgrade step that is given the version range 0.0 to 11.0.9999 and runs four passes in a fixed
 * order. It first converts legacy calculated columns in every data source. It then corrects
 * analyses: hatch widths, isoline circles, padding of the data column lists of univariate
 * map-based and record-based analyses, and removal of uniform "EINH" classifications. After that
 * it reapplies the master border and fill to magnifier elements. Finally, it sets each multi-line
 * legend builder's uniform aspect display mode from the feature its legend edits. Several steps
 * share SetKlassifizierungNotDataBound, which marks a classification as no longer bound to a data
 * column.
 */
using BriveVik.Classify;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics.Metric;
using BriveVik.Common.Graphics.TransparentImage;
using BriveVik.Common.Logging;
using BriveVik.Data.Aggregation;
using BriveVik.Data.Common;
using BriveVik.Drawing;
using BriveVik.Easymap.App.CalculatedData.LegacyColumns;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Factories.WindowlessComponents;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.LegendComponents;
using BriveVik.Maps.Analysis.LegendComponents.LegendBuilders;
using BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Analysis.Recordbased;
using BriveVik.Maps.Analysis.Recordbased.Geocoder;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;
using System;
using System.Windows.Forms;
using System.Xml;
using Analysis = BriveVik.Maps.Analysis.Analysis;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Easymap.App.UpgradeWizard.UpgradeFixItems.EM111
{
    internal class UpgradeFix17 : UpgradeFixItem
    {
        public UpgradeFix17()
            : base(new Version(0, 0), new Version(11, 0, 9999)) { }

        protected override void Run(IWin32Window wnd, EMDocument doc, XmlReader reader)
        {
            ConvertLegacyCalculatedColumns(doc);
            ConvertUnivariatAnalyses(doc);
            CorrectLupen(doc);
            CorrectLegendsUniformAspectDisplayModeProperty(doc);
        }

        private static void ConvertLegacyCalculatedColumns(EMDocument doc)
        {
            // One conversion object, bound to the document, is reused for all data sources.
            LegacyColumnConversion conversion = new LegacyColumnConversion();
            conversion.Document = doc;
            foreach (ILTComponent component in doc.DataSources)
            {
                // Only sources that resolve to DataSourceBase are converted; all others are
                // skipped.
                if (component.ToDataSource() is DataSourceBase ds)
                {
                    conversion.ConvertLegacyColumns(ds);
                }
            }
        }

        private static void ConvertUnivariatAnalyses(EMDocument doc)
        {
            // The hatch and circle corrections run before the column padding below, so any column
            // they set to null is already in place when the lists are padded.
            foreach (MultiFlaechenfarbung mff in doc.AnalysisManager.FindByType<MultiFlaechenfarbung>(false))
            {
                CorrectFlächenschraffur(mff);
            }
            foreach (Isolinienanalyse ua in doc.AnalysisManager.FindByType<Isolinienanalyse>(false))
            {
                CorrectUmkreise(ua);
            }
            foreach (MapBasedAnalysis mba in doc.AnalysisManager.FindByType<MapBasedAnalysis>(false))
            {
                CorrectUnivariatAnalyses(mba);
            }
            foreach (RecordbasedAnalysis rba in doc.AnalysisManager.FindByType<RecordbasedAnalysis>(false))
            {
                CorrectUnivariatAnalyses(rba);
            }
            foreach (Analysis analysis in doc.AnalysisManager.FindByType<Analysis>(false))
            {
                CorrectEinheitlicheKlassifizierungen(analysis);
            }
        }

        private static void CorrectUnivariatAnalyses(MapBasedAnalysis mba)
        {
            // Treats the analysis as univariate if its implementation says so, or if it is a
            // MultiFlaechenfarbung with fewer than two data columns.
            IKlassifizierteAnalyseImplementation impl = (mba as IKlassifizierteAnalyseImplementationProvider)?.AnalysisImplementation;
            bool univariat = impl is IUnivariatProperty univariatProperty && univariatProperty.Univariat;
            univariat |= mba is MultiFlaechenfarbung && mba.DataColumnNames.Count < 2;
            if (!univariat)
            {
                return;
            }

            TraceHelper.Assert(mba.DataColumnNames.Count < 3, false);
            string columnName = null;
            // Without data columns, the group-by column and Sum are used to fill the new slots.
            AggregationMode aggregationMode = AggregationMode.Sum;
            int count = impl.Count;
            if (mba.DataColumnNames.Count == 0)
            {
                columnName = mba.GroupByColumnName;
            }
            else
            {
                columnName = mba.DataColumnNames[0];
                // The aggregation mode list holds one more entry than the column list, so the mode
                // for data column 0 sits at index 1.
                aggregationMode = mba.AgrregationModes[1];
            }

            // The list edits are wrapped in Begin/EndSetDataSettings, and the aggregated table is
            // checked only afterwards.
            mba.BeginSetDataSettings();
            int modeCount = mba.DataColumnNames.Count + 1;
            // Trims the modes to columns + 1. Example: one column "A", modes [m0, m1, m2] and
            // impl.Count 3 becomes [m0, m1]. Two slots are then added, each null or "A", plus m1
            // each time, giving 3 columns and 4 modes.
            while (mba.AgrregationModes.Count > modeCount)
            {
                mba.AgrregationModes.RemoveAt(mba.AgrregationModes.Count - 1);
            }
            while (mba.DataColumnNames.Count < count)
            {
                int index = mba.DataColumnNames.Count;
                // Slots that may be null get null, and their classification is marked not
                // data-bound; all other slots repeat the first column.
                if (mba.AllowNullDataColumnNames(index))
                {
                    mba.DataColumnNames.Add(null);
                    SetKlassifizierungNotDataBound(impl.GetKlassifizierung(index));
                }
                else
                {
                    mba.DataColumnNames.Add(columnName);
                }
                mba.AgrregationModes.Add(aggregationMode);
            }
            mba.EndSetDataSettings();
            // Checks that the aggregated table now has a column for each classification plus one.
            TraceHelper.Assert(mba.AggregatedTable.Columns.Count >= count + 1, false);
        }

        private static void CorrectUnivariatAnalyses(RecordbasedAnalysis rba)
        {
            IKlassifizierteAnalyseImplementation impl = (rba as IKlassifizierteAnalyseImplementationProvider)?.AnalysisImplementation;
            if (!(impl is IUnivariatProperty univariatProperty) || !univariatProperty.Univariat)
            {
                return;
            }

            TraceHelper.Assert(rba.DataColumnNames.Count < 3, false);
            string columnName = null;
            int count = impl.Count;
            // With no data columns, the fallback comes from the geocoder: the key field for
            // MapObjectGeocoder or the latitude field for LatLonGeocoder. Any other geocoder
            // leaves it null.
            if (rba.DataColumnNames.Count == 0)
            {
                if (rba.Geocoder is MapObjectGeocoder mapObjectGeocoder)
                {
                    columnName = mapObjectGeocoder.m_FieldKey;
                }
                if (rba.Geocoder is LatLonGeocoder latLonGeocoder)
                {
                    columnName = latLonGeocoder.m_FieldLat;
                }
            }
            else
            {
                columnName = rba.DataColumnNames[0];
            }

            // Pads the list like the map-based overload, but record-based analyses have no
            // aggregation modes to keep in step.
            while (rba.DataColumnNames.Count < count)
            {
                int index = rba.DataColumnNames.Count;
                if (rba.AllowNullDataColumnNames(index))
                {
                    rba.DataColumnNames.Add(null);
                    SetKlassifizierungNotDataBound(impl.GetKlassifizierung(index));
                }
                else
                {
                    rba.DataColumnNames.Add(columnName);
                }
            }
        }

        private static void CorrectEinheitlicheKlassifizierungen(Analysis analysis)
        {
            IKlassifizierteAnalyseImplementation impl = (analysis as IKlassifizierteAnalyseImplementationProvider)?.AnalysisImplementation;
            if (impl == null)
            {
                return;
            }

            for (int i = 0; i < impl.Count; i++)
            {
                Klassifizierung klassifizierung = impl.GetKlassifizierung(i);
                // Handles only classifications that have classes, exactly one class and a UserMode
                // marker; other marker values stay as they are.
                if (klassifizierung != null && !klassifizierung.Klassenlos && klassifizierung.Count == 1 && klassifizierung.ExtendedProperties.ContainsKey("UserMode"))
                {
                    string userMode = klassifizierung.ExtendedProperties["UserMode"];
                    if (userMode == "EINH")
                    {
                        klassifizierung.ExtendedProperties.Remove("UserMode");
                        // The "EINH" marker is always removed. The matching data column is cleared
                        // only when the rest class equals class 0.
                        if (KlassifizierungHelper.IsRestklasseGleichKlasse0(klassifizierung, impl.GetEditedFeature(i)))
                        {
                            analysis.DataColumnNames[i] = null;
                        }
                    }
                }
            }
        }

        private static void CorrectFlächenschraffur(MultiFlaechenfarbung mff)
        {
            Klassifizierung hatchWidths = mff.KlassifizierungHatchWidths;
            // A single hatch class whose size equals the rest class carries no data, so column 1
            // is released and the classification is detached from data.
            if (hatchWidths.Klassen.Count == 1 && hatchWidths.Klassen[0].Symbolsize == hatchWidths.Restklasse.Symbolsize)
            {
                TraceHelper.Assert(mff.AllowNullDataColumnNames(1), false);
                mff.DataColumnNames[1] = null;
                SetKlassifizierungNotDataBound(hatchWidths);
            }
        }

        private static void CorrectUmkreise(Isolinienanalyse ua)
        {
            Klassifizierung klassifizierung = ua.AnalyseImplementation.GetKlassifizierungByEditedFeature(EditedFeature.Symbol, EditedFeatureMatchMode.Exact);
            TraceHelper.Assert(ua.AnalyseImplementation.Univariat, false);
            TraceHelper.Assert(klassifizierung.Klassen.Count == 1, false);
            // Returns without changes when there is no class, the classification is classless, or
            // the implementation is not univariate.
            if (klassifizierung.Klassen.Count < 1 || klassifizierung.Klassenlos)
            {
                return;
            }
            if (!ua.AnalyseImplementation.Univariat)
            {
                return;
            }

            ua.AnalyseImplementation.UniformFill = klassifizierung.Klassen[0].farbe;
            _ITransparentImageLineStyleUpgrade image = klassifizierung.Klassen[0].Tag as TransparentImage;
            if (image != null)
            {
                // The screen line width becomes the image line width divided by its DPI, in
                // inches. Example: width 2 at 96 DPI gives about 0.0208 in. A missing line style
                // gives width 0 and colour black.
                ua.AnalyseImplementation.UniformLineWidthScreen = new MetricFloat((image.LineStyle?.Width ?? 0f) / image.LineStyleDpI, MetricUnit.Inches);
                Color color = image.LineStyle?.Color ?? Color.Black;
                klassifizierung.Klassen[0].farbe = new SolidBrush(color);
                // After the class brush is replaced by a solid one, colour and size are applied
                // with the same value as both arguments.
                klassifizierung.ApplyColors(color, color);
                double size = klassifizierung.Klassen[0].Symbolsize;
                klassifizierung.ApplySizes(size, size);
            }
        }

        private static void SetKlassifizierungNotDataBound(Klassifizierung k)
        {
            if (k == null)
            {
                return;
            }

            // The rest class takes over the first class before the flag is stored as the string
            // "True".
            KlassifizierungHelper.CopyFirstKlass0ToRestklasse(k);
            k.ExtendedProperties["NotDataBound"] = true.ToString();
        }

        private static void CorrectLupe(Lupe lupe)
        {
            LupeFactory.ApplyMasterBorderAndFill(lupe);
        }

        private static void CorrectLupen(EMDocument doc)
        {
            foreach (Lupe lupe in doc.NodeManager.FindByType<Lupe>(false))
            {
                CorrectLupe(lupe);
            }
        }

        private static UniformAspectDisplayModes GetOldUniformAspectDisplayMode(EditedFeature ef)
        {
            // Color maps to Fill; every other edited feature maps to Symbol.
            if (ef == EditedFeature.Color)
            {
                return UniformAspectDisplayModes.Fill;
            }
            return UniformAspectDisplayModes.Symbol;
        }

        private static void CorrectLegendsUniformAspectDisplayModeProperty(EMDocument doc)
        {
            foreach (AnalysisLegendComponent legend in doc.NodeManager.FindByType<AnalysisLegendComponent>(false))
            {
                MultiLineLegendBuilder builder = legend?.LegendBuilder as MultiLineLegendBuilder;
                // Null legends and legends without an edited feature give None and are skipped
                // below.
                EditedFeature feature = legend?.GetCurrentLegendDescription(true, LegendDescriptionRequirements.None)?.GetEditedFeature(EditedFeature.None) ?? EditedFeature.None;
                if (builder != null && feature != EditedFeature.None)
                {
                    UniformAspectDisplayModes mode = GetOldUniformAspectDisplayMode(feature);
                    // A mode the builder does not support leaves the builder's current setting
                    // unchanged.
                    if (builder.IsUniformAspectDisplayModeSupported(mode))
                    {
                        builder.UniformAspectDisplayMode = mode;
                    }
                }
            }
        }
    }
}
