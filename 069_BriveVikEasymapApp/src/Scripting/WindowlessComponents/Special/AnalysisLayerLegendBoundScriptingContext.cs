/*
 * Gives scripts facts about the classification behind an analysis legend: the edited feature, the
 * data column caption, how the classes were generated and how many there are. The legend is
 * stored. Its analysis layer, reached through the legend's provider when that provider is an
 * Analysis, goes to the AnalysisLayerScriptingContext base. Each property reads the current legend
 * description again, maps it to an EditedFeature and uses the base's GetKlassifizierung to find
 * the classification for that feature. Each German-named property returns the same value as its
 * English counterpart. A static helper picks the default header macro for a legend.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using BriveVik.Classify;
using BriveVik.Common.PropertyGrid;
using BriveVik.Data.Common.Scripting;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Analysis.LegendComponents;
using BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;

namespace BriveVik.Easymap.App.Scripting.WindowlessComponents.Special
{
    [SuppressMessage("Minor Bug", "S3218:Inner class members should not shadow outer class \"static\" or type members", Justification = "ScriptingContext has no 'statics'")]
    [DefaultResourceClass("BriveVik.Easymap.App.Scripting.WindowlessComponents.Special.Scripting_Special_Resources")]
    internal class AnalysisLayerLegendBoundScriptingContext: AnalysisLayerScriptingContext
    {
        /// <summary>
        /// Registers this type with the property type-description provider; the static constructor
        /// runs once, before the type is first used.
        /// </summary>
        static AnalysisLayerLegendBoundScriptingContext()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(AnalysisLayerLegendBoundScriptingContext));
        }

        public static Analysis GetAnalysis(AnalysisLegendComponent blc) => blc.LegendProvider as Analysis;
        /// <summary>
        /// Returns null when the legend's provider is not an Analysis, and the base then wraps a
        /// null layer.
        /// </summary>
        public static WindowlessComponent GetAnalysisLayer(AnalysisLegendComponent blc)
        {
            Analysis analysis = GetAnalysis(blc);
            return analysis?.AnalyseLayer;
        }

        private AnalysisLegendComponent m_legende;

        /// <summary>
        /// The base constructor call, and with it GetAnalysisLayer, runs before the legend is
        /// stored in m_legende.
        /// </summary>
        public AnalysisLayerLegendBoundScriptingContext(IScriptingContext context, AnalysisLegendComponent legende) : base(context, GetAnalysisLayer(legende))
        {
            this.m_legende = legende;
        }

        /// <summary>
        /// Fetched again on every call, so script values follow the legend's current state; null
        /// when no legend is stored.
        /// </summary>
        private ILegendDescription GetLegendDescription() => this.m_legende?.GetCurrentLegendDescription(true);
        /// <summary>
        /// Falls back to EditedFeature.None when there is no legend description, so callers always
        /// get a feature value.
        /// </summary>
        public BriveVik.Classify.EditedFeature GetEditedFeature()
        {
            ILegendDescription description = GetLegendDescription();
            if (description == null)
                return EditedFeature.None;
            return description.GetEditedFeature();
        }

        [System.ComponentModel.Category("_")]
        [LTPropertyResAttribute("P_FeatureDescription" ,"P_FeatureDescriptionDesc")]
        [Syntax("Gestaltungsmerkmal")]
        [SyntaxEn("FeatureDescription")]
        public String FeatureDescription =>
            EditedFeatureConverter.Instance.ConvertToString(this.GetEditedFeature());

        public string Gestaltungsmerkmal => FeatureDescription;

        [System.ComponentModel.Category("_")]
        [LTPropertyResAttribute("P_ColumnCaption", "P_ColumnCaptionDesc")]
        [Syntax("Spaltenbezeichnung")]
        [SyntaxEn("ColumnCaption")]
        public string ColumnCaption =>
            (this.GetLegendDescription() as BaseClassificationDescription)?.DataDescription;

        public string Spaltenname => ColumnCaption;

        public string Spaltenbezeichnung => ColumnCaption;

        [System.ComponentModel.Category("_")]
        [LTPropertyResAttribute("P_ClassDistribution", "P_ClassDistributionDesc")]
        [Syntax("Klassenverteilung")]
        [SyntaxEn("ClassDistribution")]
        public string ClassDistribution
        {
            get
            {
                // Returns null when no classification matches the edited feature. Otherwise it
                // turns the classification's LastGenMode into text with the GenModes type
                // converter.
                Klassifizierung k = this.GetKlassifizierung(this.GetEditedFeature());
                if (k == null)
                    return null;
                GenModes mode = GenModes.None;
                if (k != null)
                    mode = k.LastGenMode;
                return BriveVik.Classify.GenModesTypeConverter.Instance.ConvertToString(mode);
            }
        }

        public String Klassenverteilung => this.ClassDistribution; 

        [System.ComponentModel.Category("_")]
        [LTPropertyResAttribute("P_ClassCount", "P_ClassCountDesc")]
        [Syntax("Klassenanzahl")]
        [SyntaxEn("ClassCount")]
        public int ClassCount
        {
            get
            {
                // Gives the number of classes in the matching classification, or 0 when no
                // classification is found.
                Klassifizierung k = this.GetKlassifizierung(this.GetEditedFeature());
                if (k != null)
                    return k.Klassen.Count;
                return 0;
            }
        }
        public Int32 Klassenanzahl => this.ClassCount;

        /// <summary>
        /// Asks the analysis's classified implementation for the aspect index of the feature.
        /// Returns -1 when the analysis is null, is not a classified provider, or has no
        /// implementation.
        /// </summary>
        private static Int32 GetDataColumnIndex(Analysis a, EditedFeature ef)
        {
            var impl = a as IKlassifizierteAnalyseImplementationProvider;
            Maps.Analysis.Common.IKlassifizierteAnalyseImplementation klassifizierung = impl?.AnalysisImplementation;
            if (klassifizierung != null)
            {
                return klassifizierung.GetAspectIndexByEditedFeature(ef);
            }
            return -1;
        }
        [SuppressMessage("Style", "IDE0060:Nicht verwendete Parameter entfernen", Justification = "Muss für Inheritance mitgegeben werden")]
        public static string GetDefaultLegendHeaderMakroText(Analysis a, EditedFeature ef, BriveVik.WindowlessComponents.Special.Predefined.HeaderedGrid blc)
        {
            // Uses the column-caption macro only when the index points at a non-null entry of
            // DataColumnNames and the analysis is a classified provider; otherwise it uses the
            // table-caption macro. Example: index 2 with three column names and a non-null third
            // name gives the column macro. Index -1, which a null analysis also produces, gives
            // the table macro without reading DataColumnNames.
            Int32 idx = GetDataColumnIndex(a, ef);
            Boolean hasEF = idx >= 0 && idx < a.DataColumnNames.Count && a.DataColumnNames[idx] != null;
            hasEF &= a is IKlassifizierteAnalyseImplementationProvider;
            // Each macro is the resource text wrapped in braces.
            if (hasEF)
                return "{" + Scripting_Special_Resources.MakroColumnCaption + "}";
            return "{" + Scripting_Special_Resources.MakroTableCaption + "}";
        }
    }
}
