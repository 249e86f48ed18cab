/*
 * Reworks classification data after loading, in the order Run calls the steps. Legacy calculated
 * columns in each data source are converted, and univariate and single-class classified analyses
 * are rewritten. Each Lupe then gets its factory master border and fill, and equation legends
 * receive a uniform aspect display mode. The analysis pass pads DataColumnNames (and
 * AgrregationModes for map-based analyses) up to the number of classifications. Slots that allow
 * it get null, and their classifications are marked not data bound through the shared
 * SetKlassifizierungNotDataBound.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

using BriveVik.Easymap.App.CalculatedData.LegacyColumns;
using BriveVik.Easymap.App.Doc;

using BriveVik.Classify;
using BriveVik.Maps.Analysis;

using BriveVik.Maps.Analysis.Common;

using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Analysis.Recordbased;

using BriveVik.Data;
using BriveVik.Data.Aggregation;
using BriveVik.Data.Common;

using BriveVik.Maps.Analysis.Recordbased.Geocoder;
using BriveVik.Common;
using BriveVik.Common.Graphics.Metric;
using BriveVik.Common.Graphics.TransparentImage;
using BriveVik.Easymap.App.ControlUI.CommonCommands.LegendComponentCommands;
using BriveVik.Easymap.App.Factories.WindowlessComponents.LegendElements;
using BriveVik.Maps.Analysis.LegendComponents;
using BriveVik.Maps.Analysis.LegendComponents.LegendBuilders;
using BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions;
using BriveVik.Maps.Aggregation.Layer;

using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Common.ComponentModel;

using BriveVik.WindowlessComponents.Special.Predefined.Legends;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.MapLegends.LegendBuilders;

namespace BriveVik.Easymap.App.UpgradeWizard.UpgradeFixItems {
    class UpgradeFix17 : UpgradeFixItem {
        public UpgradeFix17()
            : base(new Version(0, 0), new Version(11, 0, 9999)) {
        }

        protected override void Run(IWin32Window wnd, EMDocument doc, XmlReader reader) {
            ConvertLegacyCalculatedColumns(doc);
            ConvertUnivariatAnalyses(doc);
            CorrectLupen(doc);
            CorrectLegendsUniformAspectDisplayModeProperty(doc);
        }

        /// <summary>
        /// One LegacyColumnConversion tied to the document is reused for every data source. Sources
        /// whose ToDataSource result is not a DataSourceBase are skipped.
        /// </summary>
        private static void ConvertLegacyCalculatedColumns(EMDocument doc) {
            LegacyColumnConversion lcc = new LegacyColumnConversion();
            lcc.Document = doc;
            foreach(ILTComponent x in doc.DataSources) {
                DataSourceBase dsb = x.ToDataSource() as DataSourceBase;
                if(dsb != null) {
                    lcc.ConvertLegacyColumns(dsb);
                }
            }
        }

        private static void ConvertUnivariatAnalyses(EMDocument doc) {
            foreach(MultiFlaechenfarbung mff in doc.AnalysisManager.FindByType<MultiFlaechenfarbung>(false) ) {
                CorrectFlächenschraffur(mff);
            }

            foreach(Umkreisanalyse ua in doc.AnalysisManager.FindByType<Umkreisanalyse>(false) ) {
                CorrectUmkreise(ua);
            }

            foreach(MapBasedAnalysis mba in doc.AnalysisManager.FindByType<MapBasedAnalysis>(false) ) {
                CorrectUnivariatAnalyses(mba);
            }

            foreach(RecordbasedAnalysis rba in doc.AnalysisManager.FindByType<RecordbasedAnalysis>(false) ) {
                CorrectUnivariatAnalyses(rba);
            }

            // Runs after the padding loops above. For the analyses those loops touched,
            // DataColumnNames therefore has at least one entry per classification when it is
            // indexed by n.
            foreach(BriveVik.Maps.Analysis.Analysis a in doc.AnalysisManager.FindByType<BriveVik.Maps.Analysis.Analysis>(false) ) {
                CorrectEinheitlicheKlassifizierungen(a);
            }
        }

        private static void CorrectUnivariatAnalyses(MapBasedAnalysis mba) {
            IKlassifizierteAnalyseImplementationProvider provider = mba as IKlassifizierteAnalyseImplementationProvider;
            IKlassifizierteAnalyseImplementation impl = provider?.AnalysisImplementation;
            IUnivariatProperty uniVariat = impl as IUnivariatProperty;
            // A rewrite is needed for a univariate implementation. It is also needed for a
            // MultiFlaechenfarbung with fewer than two data columns, even when that analysis is
            // not univariate.
            bool bRewrite = uniVariat != null && uniVariat.Univariat;
            bRewrite |= mba is MultiFlaechenfarbung && mba.DataColumnNames.Count < 2;
            if(!bRewrite) {
                return;
            }

            // The fill column is the group-by column when no data column exists. Otherwise it is
            // the first data column, paired with the aggregation mode stored at index 1.
            string sSelfColumnName = null;
            AggregationMode am = AggregationMode.AggregateByAddingNumericValues;
            int n = impl.Count;
            if(mba.DataColumnNames.Count == 0) {
                sSelfColumnName = mba.GroupByColumnName;
            } else {
                sSelfColumnName = mba.DataColumnNames[0];
                am = mba.AgrregationModes[1];
            }

            mba.BeginSetDataSettings();
            // AgrregationModes is first cut to one entry more than DataColumnNames, and each added
            // column then appends one mode, which keeps that offset. Example: take columns [A],
            // five modes and three classifications, where slot 1 allows null and slot 2 does not.
            // The modes drop to 2, the columns become [A, null, A], and the modes grow back to 4.
            int nAggrModes = mba.DataColumnNames.Count + 1;
            while (mba.AgrregationModes.Count > nAggrModes) {                   
                mba.AgrregationModes.RemoveAt(mba.AgrregationModes.Count - 1);
            }
            while (mba.DataColumnNames.Count < n) {
                int iCur = mba.DataColumnNames.Count;
                // A slot that may be null gets null, and its classification is made not data
                // bound. Any other slot repeats the fill column.
                if (mba.AllowNullDataColumnNames(iCur)) {
                    mba.DataColumnNames.Add(null);
                    SetKlassifizierungNotDataBound(impl.GetKlassifizierung(iCur));
                } else {
                    mba.DataColumnNames.Add(sSelfColumnName);
                }
                mba.AgrregationModes.Add(am);
            }
            mba.EndSetDataSettings();
        }

        private static void CorrectUnivariatAnalyses(RecordbasedAnalysis rba) {
            IKlassifizierteAnalyseImplementationProvider provider = rba as IKlassifizierteAnalyseImplementationProvider;
            IKlassifizierteAnalyseImplementation impl = provider?.AnalysisImplementation;
            IUnivariatProperty uniVariat = impl as IUnivariatProperty;
            if (uniVariat == null || !uniVariat.Univariat) {
                return;
            }

            // Record-based analyses have no aggregation modes. With no data column, the fill
            // column comes from a MapObjectGeocoder's key field or a LatLonGeocoder's latitude
            // field, and it stays null for any other geocoder.
            string sSelfColumnName = null;
            int n = impl.Count;
            if(rba.DataColumnNames.Count == 0) {
                if(rba.Geocoder is MapObjectGeocoder) {
                    sSelfColumnName = (rba.Geocoder as MapObjectGeocoder).m_FieldKey;
                }
                if(rba.Geocoder is LatLonGeocoder) {
                    sSelfColumnName = (rba.Geocoder as LatLonGeocoder).m_FieldLat;
                }
            } else {
                sSelfColumnName = rba.DataColumnNames[0];
            }
            while (rba.DataColumnNames.Count < n) {
                int iCur = rba.DataColumnNames.Count;
                if (rba.AllowNullDataColumnNames(iCur)) {
                    rba.DataColumnNames.Add(null);
                    SetKlassifizierungNotDataBound(impl.GetKlassifizierung(iCur));
                } else {
                    rba.DataColumnNames.Add(sSelfColumnName);
                }
            }
        }

        /// <summary>
        /// Handles each classification that has classes, exactly one class and UserMode EINH. That
        /// marker is always removed. The data column is set to null only when the rest class equals
        /// class 0 for that edited feature.
        /// </summary>
        private static void CorrectEinheitlicheKlassifizierungen(BriveVik.Maps.Analysis.Analysis a) {
            IKlassifizierteAnalyseImplementationProvider provider = a as IKlassifizierteAnalyseImplementationProvider;
            IKlassifizierteAnalyseImplementation impl = provider?.AnalysisImplementation;
            if(impl == null) {
                return;
            }
            for(int n = 0; n < impl.Count; ++n) {
                Klassifizierung k = impl.GetKlassifizierung(n);
                if(k == null) {
                    continue;
                }
                if(k.Klassenlos) {
                    continue;
                }
                if(k.Count != 1) {
                    continue;
                }
                if(!k.ExtendedProperties.ContainsKey("UserMode")) {
                    continue;
                }
                string sUserMode = k.ExtendedProperties["UserMode"];
                if(sUserMode != "EINH") {
                    continue;
                }
                k.ExtendedProperties.Remove("UserMode");
                if(k.IsRestklasseGleichKlasse0(impl.GetEditedFeature(n))) {
                    a.DataColumnNames[n] = null;
                }
            }
        }

        /// <summary>
        /// Only a hatch-width classification with exactly one class, sized like the rest class, is
        /// converted. Its second data column, if present, is cleared, and the classification is
        /// made not data bound.
        /// </summary>
        private static void CorrectFlächenschraffur(MultiFlaechenfarbung mff) {
            Klassifizierung k = mff.KlassifizierungHatchWidths;
            if (k.Klassen.Count != 1) {
                return;
            }
            if (k.Klassen[0].Symbolsize != k.Restklasse.Symbolsize) {
                return;
            }
            if (mff.DataColumnNames.Count > 1) {
                mff.DataColumnNames[1] = null;
            }
            SetKlassifizierungNotDataBound(k);
        }

        private static void CorrectUmkreise(Umkreisanalyse ua) {
            // Requires at least one class, a classification that is not class-less, and a
            // univariate implementation. The first class then supplies the uniform fill.
            Klassifizierung k = ua.AnalyseImplementation.GetKlassifizierungByEditedFeature(BriveVik.Classify.EditedFeature.UmkreisWidth);
            if(k.Klassen.Count < 1 || k.Klassenlos) {
                return;
            }
            if(!ua.AnalyseImplementation.Univariat) {
                return;
            }
            ua.AnalyseImplementation.UniformFill = k.Klassen[0].farbe;
            // Applies when the first class's Tag holds a TransparentImage. Its line width divided
            // by LineStyleDpI becomes the uniform screen line width in points; for example, width
            // 6 with LineStyleDpI 3 gives 2 points. Its line colour, or black when there is no
            // line style, replaces the class colours. ApplyColors and ApplySizes each receive the
            // same value twice.
            _ITransparentImageLineStyleUpgrade tis = k.Klassen[0].Tag as TransparentImage;
            if(tis != null) {
                ua.AnalyseImplementation.UniformLineWidthScreen = new MetricFloat( (tis.LineStyle?.Width??0)/tis.LineStyleDpI, MetricUnit.Point);
                Drawing.Color clrBorder = ( tis.LineStyle?.Color ?? Drawing.Color.Black);
                k.Klassen[0].farbe = new Drawing.SolidBrush(clrBorder);
                k.ApplyColors(clrBorder, clrBorder);
                double d = k.Klassen[0].Symbolsize;
                k.ApplySizes(d, d);
            }
        }

        /// <summary>
        /// Shared by the padding and hatch steps. It copies the first class to the rest class and
        /// stores "True" (from bool.ToString) under NotDataBound. A null classification is ignored.
        /// </summary>
        private static void SetKlassifizierungNotDataBound(Klassifizierung k) {
            if(k == null) {
                return;
            }
            k.CopyFirstKlass0ToRestklasse();
            k.ExtendedProperties["NotDataBound"] = true.ToString();
        }

        private static void CorrectLupe(Lupe lupe) {
            BriveVik.Easymap.App.Factories.WindowlessComponents.LupeFactory.ApplyMasterBorderAndFill(lupe);
        }

        private static void CorrectLupen(EMDocument doc) {
            foreach(Lupe l in doc.NodeManager.FindByType<Lupe>(false) ) {
                CorrectLupe(l);
            }
        }

        /// <summary>
        /// UniformTendenz maps to DoNotShowSymbol, and every other edited feature maps to
        /// ShowUniformSymbol.
        /// </summary>
        private static UniformAspectDisplayModes GetOldUniformAspectDisplayMode(EditedFeature ef) {
            if(ef == EditedFeature.UniformTendenz) {
                return UniformAspectDisplayModes.DoNotShowSymbol;
            }
            return UniformAspectDisplayModes.ShowUniformSymbol;
        }

        private static void CorrectLegendsUniformAspectDisplayModeProperty(EMDocument doc) {
            foreach(EquatationLegendComponent lc in doc.NodeManager.FindByType<EquatationLegendComponent>(false) ) {
                MultiLineLegendBuilder mlb = lc?.LegendBuilder as MultiLineLegendBuilder;
                // A missing legend or description falls back to Klasseneinordnung, which the next
                // test skips. Only legends with a real edited feature and a MultiLineLegendBuilder
                // are changed, and the mode is set only where the builder supports it.
                EditedFeature ef = lc?.GetCurrentLegendDescription(true, LegendDescriptionRequirements.TitleText)?.GetEditedFeature() ?? EditedFeature.Klasseneinordnung;
                if(mlb != null && ef != EditedFeature.Klasseneinordnung) {
                    UniformAspectDisplayModes udam = GetOldUniformAspectDisplayMode(ef);
                    if(mlb.IsUniformAspectDisplayModeSupported(udam)) {
                        mlb.UniformAspectDisplayMode = udam;
                    }
                }
            }
        }
    }
}
