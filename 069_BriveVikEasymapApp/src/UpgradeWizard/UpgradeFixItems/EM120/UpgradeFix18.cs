/*
 * Upgrades documents up to version 11.2.9999 in three passes run by Run. The first halves the area
 * sizes in isoline analyses. The second fills a placeholder in area-legend class labels with a key
 * macro that suits the layer. The third switches analysis legends whose default builder is a
 * BostonGridBuilder to that builder type. Builder properties are saved before the command swaps
 * the builder and are restored onto the new gradient sub-builder afterwards, so that order has to
 * be kept.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using BriveVik.Classify;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Specialized;
using BriveVik.Easymap.App.ControlUI.CommonCommands.LegendComponentCommands;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.Easymap.App.Factories.WindowlessComponents.LegendElements;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.Data.ResultTables.TypeConverters;
using BriveVik.Maps.Analysis.LegendComponents;
using BriveVik.Maps.Analysis.LegendComponents.LegendBuilders;
using BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Aggregation.Layer;
using BriveVik.Maps.Aggregation.Layer.PointStructures;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Providers.MELRANIA.Layer;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.DefaultImplementations;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.MapLegends.LegendBuilders;

namespace BriveVik.Easymap.App.UpgradeWizard.UpgradeFixItems.EM120
{
    internal class UpgradeFix18 : UpgradeFixItem
    {
        public UpgradeFix18()
            : base(new System.Version(0, 0), new System.Version(11, 2, 9999))
        { }

        protected override void Run(IWin32Window wnd, Doc.EMDocument doc, XmlReader reader)
        {
            ConvertUmkreisGroesse(doc);
            UpdateContextDependentAreaLegendMacros(doc);
            ConvertLegendenZuKontAnalysen(doc);
        }

        private static void ConvertUmkreisGroesse(Doc.EMDocument doc)
        {
            foreach (Maps.Analysis.Recordbased.Isolinienanalyse al in
            doc.AnalysisManager.FindByType<Maps.Analysis.Recordbased.Isolinienanalyse>(false))
            {
                ConvertUmkreisGroesse(al);
            }
        }

        /// <summary>
        /// Only the classification for the area feature is touched; an analysis without one is left
        /// as is, and the rest scale their sizes by the factor 0.5.
        /// </summary>
        private static void ConvertUmkreisGroesse(Maps.Analysis.Recordbased.Isolinienanalyse a)
        {
            Classify.Klassifizierung classify = a.AnalyseImplementation.GetKlassifizierungByEditedFeature(EditedFeature.Flaeche);
            if (classify == null)
                return;
            classify.ScaleSizes(0.5);
        }

        private static void ConvertLegendenZuKontAnalysen(Doc.EMDocument doc)
        {
            foreach (EMAnalysisLegendComponent al in
            doc.NodeManager.FindByType<EMAnalysisLegendComponent>(false))
            {
                ConvertLegendeZuKontAnalyse(doc, al);
            }
        }

        /// <summary>
        /// Gives up quietly at each guard: the provider is not an Analysis, it is a
        /// BostonGridFlaechenfaerbung, the legend shows no known feature, or the default builder
        /// for the analysis and feature is not a BostonGridBuilder.
        /// </summary>
        private static void ConvertLegendeZuKontAnalyse(Doc.EMDocument doc, EMAnalysisLegendComponent legende)
        {
            Analysis analysis = legende?.LegendProvider as Analysis;
            if (analysis == null)
                return;

            if (analysis is BostonGridFlaechenfaerbung)
                return;                            

            // Bereich ermitteln der Legende angezeigt wird
            EditedFeature area = legende.GetCurrentLegendDescription()?.GetEditedFeature() ?? EditedFeature.Unknown;           
            if (area == EditedFeature.Unknown)
                return; // sollte eigentlich nicht passieren - wenn doch, müsste es einen Default geben und dieser eingesetzt werden

            // neues Layerspezifisches LegendenBuilder-Objekt anlegen
            var builder = DefaultBuilderFactory.CreateDefaultBuilder(analysis, area);
            // The factory-built instance is only used for its runtime type; the command below
            // installs its own builder of that type on the legend.
            var boxBuilder = builder as BostonGridBuilder;

            if (boxBuilder != null)
            {
                // Must run before the command, because once the builder is replaced its old
                // property values are no longer reachable.
                object orgBuilderProps = SampleValueProperties.SaveProperties(legende.LegendBuilder);

                // alten durch neuen BuilderTyp ersetzen (deshalb wichtig dass der alte bereits Eigenschaften gerettet hat)
                var changeBuilderCmd = new EMCommandChangeBuilder(legende, builder.GetType());
                changeBuilderCmd.Document = doc;
                changeBuilderCmd.InitBuilderDefaults = false;
                // Update refreshes Enabled; if the command stays disabled the old builder remains,
                // the cast below yields null and every later step is skipped.
                changeBuilderCmd.Update(null);
                if (changeBuilderCmd.Enabled)
                    changeBuilderCmd.ExecuteAsync(null).AssertCompleted();
                
                // auf den neuen BuilderTyp zugreifen
                boxBuilder = legende.LegendBuilder as BostonGridBuilder;
                // When the gradient sub-builder does not exist yet, the box label is cleared and
                // the control is laid out again, with an assert that this descriptor type does not
                // demand a full rebuild.
                if (boxBuilder != null && boxBuilder.ColorGradientBuilder == null && legende.Control != null)
                {
                    boxBuilder.BoxLabel = string.Empty;

                    DescriptionType descrType = (legende?.LegendDescriptionSource?.GetLegendDescriptionType() ?? DescriptionType.Invalid);
                    TraceHelper.Assert(boxBuilder.GetRebuildRequirements(descrType) != LegendDescriptionRequirements.Everything, false);
                    legende.Control.DoPerformLayout();
                }
                // Asserts rather than throws, so a missing gradient builder only reports and the
                // scale, sort and restore steps are skipped.
                TraceHelper.Assert(boxBuilder?.ColorGradientBuilder != null, false);
                if (boxBuilder?.ColorGradientBuilder != null)
                {
                    boxBuilder.ColorGradientBuilder.VerlaufBoxHeightScale = 0.9f;
                    boxBuilder.ColorGradientBuilder.VerlaufBoxWidthScale = 0.7f;
                    Grid grid = legende;
                    // Flips whatever order the grid has instead of setting a fixed one, so each
                    // execution reverses it again.
                    grid.SortOrder = grid.SortOrder.Invert();
                    // Restored last, onto the gradient sub-builder rather than the box builder, so
                    // saved values win over the scales set just above wherever the two overlap.
                    SampleValueProperties.RestoreProperties(boxBuilder.ColorGradientBuilder, orgBuilderProps);
                }
            } 
        }

        /// <summary>
        /// Labels that lack the placeholder pass through Replace unchanged. Labels are skipped when
        /// the provider is not a GeographicLayer or the builder is not an AreaLegendBuilder.
        /// </summary>
        private static void UpdateContextDependentAreaLegendMacros(Doc.EMDocument doc)
        {
            foreach (LegendComponent legLegend in doc.NodeManager.FindByType<LegendComponent>(false))
            {
                GeographicLayer gl = legLegend.LegendProvider as GeographicLayer;
                AreaLegendBuilder areaBuilder = legLegend.LegendBuilder as AreaLegendBuilder;

                if (areaBuilder != null && gl != null && areaBuilder.ClassLabel != null)
                {
                    const string macroKeyMacStc = @"Area.Data.Value(""Key"")";
                    string macroKeyMac = macroKeyMacStc;

                    // Aggregation and point-structure layers get the shorter macro. For example
                    // "Key: {ResolveKeyMacroInUpgradeFix}" becomes "Key: {Area.Key}" there and
                    // "Key: {Area.Data.Value("Key")}" on any other layer.
                    if (gl.LogicalLayer is AggregationBaseLayer || gl.LogicalLayer is PointStructureLogicalLayer)
                        macroKeyMac = @"Area.Key";

                    // im Macro den Platzhalter mit neuem Key-Macro ersetzen
                    areaBuilder.ClassLabel = areaBuilder.ClassLabel.Replace("{ResolveKeyMacroInUpgradeFix}", @"{" + macroKeyMac + @"}");
                }
            }
        }
    }
}
