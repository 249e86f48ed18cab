/*
 * Patches a loaded document in three passes. Each Umkreisanalyse's UmkreisSize classification is
 * scaled by 0.5, and a placeholder in area legend class labels is replaced by a key expression.
 * Analysis legends whose default builder for their edited feature is a BostonGridBuilder are
 * switched to that builder. The switch first saves the old builder's sample-value properties, then
 * runs EMCommandChangeBuilder and waits for it. The resulting builder is adjusted depending on
 * whether it has a colour gradient builder.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using BriveVik.Classify;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Drawing;
using BriveVik.Easymap.App.ControlUI.CommonCommands.LegendComponentCommands;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Factories.WindowlessComponents;
using BriveVik.Easymap.App.Factories.WindowlessComponents.LegendElements;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.LegendComponents;
using BriveVik.Maps.Analysis.LegendComponents.LegendBuilders;
using BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Analysis.Recordbased;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.DefaultImplementations;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.MapLegends.LegendBuilders;

namespace BriveVik.Easymap.App.UpgradeWizard.UpgradeFixItems {
    class UpgradeFix18: UpgradeFixItem {
        public UpgradeFix18()
            : base(new Version(0, 0), new Version(11, 2, 9999)) {
        }

        protected override void Run(IWin32Window wnd, EMDocument doc, XmlReader reader) {
            ConvertUmkreisGroesse(doc);
            UpdateContextDependentAreaLegendMacros(doc);
            ConvertLegendenZuKontAnalysen(doc);
        }

        private static void ConvertUmkreisGroesse(EMDocument doc) {
            foreach (Umkreisanalyse ua in doc.AnalysisManager.FindByType<Umkreisanalyse>(false)) {
                ConvertUmkreisGroesse(ua);
            }
        }
        private static void ConvertUmkreisGroesse(Umkreisanalyse a) {
            // Analyses without an UmkreisSize classification are left alone. Otherwise every size
            // in that classification is scaled by 0.5.
            Klassifizierung k = a.AnalyseImplementation.GetKlassifizierungByEditedFeature(EditedFeature.UmkreisSize);
            if (k == null) {
                return;
            }
            k.ScaleSizes(0.5);
        }
        private static void ConvertLegendenZuKontAnalysen(EMDocument doc) {
            foreach (EMAnalysisLegendComponent alc in doc.NodeManager.FindByType<EMAnalysisLegendComponent>(false)) {
                ConvertLegendeZuKontAnalyse(doc, alc);
            }
        }

        private static void ConvertLegendeZuKontAnalyse(EMDocument doc, EMAnalysisLegendComponent legende) {
            // Only legends whose provider is an Analysis proceed. The edited feature from the
            // title description must be something other than Klasseneinordnung, which is also the
            // fallback when no description exists.
            Analysis a = legende?.LegendProvider as Analysis;
            if(a == null) {
                return;
            }
            if(a is BostonGridFlaechenfaerbung ) {
                // wird erst beim Öffnen der Datei verändert
                return;
            }
            EditedFeature eft = legende.GetCurrentLegendDescription(true, LegendDescriptionRequirements.TitleText)?.GetEditedFeature() ?? EditedFeature.Klasseneinordnung;
            if(eft == EditedFeature.Klasseneinordnung) {
                return;
            }

            // Erst mal prüfen ob auch tatsächlich der "falsche" Legendenbuilder benutzt wird
            ILegendBuilder defaultBuilder = DefaultBuilderFactory.CreateDefaultBuilder(a, eft);
            // The default builder is created only to test its type. The actual change is made by
            // the command below, using that type.
            BostonGridBuilder bgb = defaultBuilder as BostonGridBuilder;
            if(bgb != null) {
                // Builderspezifische Einstellungen sichern
                object oPropertiesOld = SampleValueProperties.SaveProperties(legende.LegendBuilder);

                // Builder ändern
                EMCommandChangeBuilder ecb = new EMCommandChangeBuilder(legende, defaultBuilder.GetType());
                // InitBuilderDefaults is set to false before Update. If Update leaves the command
                // disabled, the builder is not changed, and the re-read below decides what happens
                // next.
                ecb.Document = doc;
                ecb.InitBuilderDefaults = false;
                ecb.Update();
                if(ecb.Enabled) {
                    ecb.ExecuteAsync().AssertCompleted();
                }
                // prüfen, ob der Legendenbuilder jetzt entspricht:
                bgb = legende.LegendBuilder as BostonGridBuilder;
                // A BostonGridBuilder without a gradient builder gets an empty box label, and its
                // control is laid out again.
                if(bgb != null && bgb.ColorGradientBuilder == null) {
                    bgb.BoxLabel = string.Empty;
                    legende.Control?.DoPerformLayout();
                }
                if(bgb?.ColorGradientBuilder != null) {
                    // anpassungen für einen schöneren Gradienten (hör schönheitsfanatiker)
                    bgb.ColorGradientBuilder.VerlaufBoxHeightScale = 0.9f;
                    bgb.ColorGradientBuilder.VerlaufBoxWidthScale = 0.7f;
                    // With a gradient builder present, the sort order is inverted. The saved
                    // properties are then restored onto the gradient builder rather than onto the
                    // grid builder itself.
                    legende.SortOrder = legende.SortOrder.Invert();

                    // fange alle ursprünglichen builderspezifischen properties ein
                    SampleValueProperties.RestoreProperties(bgb.ColorGradientBuilder, oPropertiesOld);
                }
            }
        }

        private static void UpdateContextDependentAreaLegendMacros(EMDocument doc) {
            foreach (LegendComponent lc in doc.NodeManager.FindByType<LegendComponent>(false)) {
                GeographicLayer gl = lc.LegendProvider as GeographicLayer;
                // Only legends of a geographic layer that use an AreaLegendBuilder with a class
                // label are touched, and every {ResolveKeyMacroInUpgradeFix} token is replaced.
                // Example: "Region {ResolveKeyMacroInUpgradeFix}" becomes "Region {Area.Key}" for
                // an aggregation or point-structure layer, and "Region {Area.Data.Value("Key")}"
                // for any other layer.
                BriveVik.WindowlessComponents.Special.Predefined.Legends.MapLegends.LegendBuilders.AreaLegendBuilder alb = lc.LegendBuilder as BriveVik.WindowlessComponents.Special.Predefined.Legends.MapLegends.LegendBuilders.AreaLegendBuilder;
                if(alb != null && gl != null && alb.ClassLabel != null) {
                    string sExpression = @"Area.Data.Value(""Key"")";
                    if(gl.LogicalLayer is BriveVik.Maps.Aggregation.Layer.AggregationBaseLayer || gl.LogicalLayer is BriveVik.Maps.Aggregation.Layer.PointStructures.PointStructureLogicalLayer) {
                        sExpression = "Area.Key";
                    }
                    alb.ClassLabel = alb.ClassLabel.Replace("{ResolveKeyMacroInUpgradeFix}", "{" + sExpression + "}");
                }
            }
        }
    }
}
