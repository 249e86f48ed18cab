/*
 * Base script context for an analysis layer. It follows a chain step by step, from the layer to
 * its analysis, to the classified implementation, to a classification for each edited feature. It
 * also offers the caption of the analysis's data source as the table caption under English and
 * German names. Any link in the chain may be null, and a null link makes every later step null.
 */
using System;
using BriveVik.Classify;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.PropertyGrid;
using BriveVik.Data.Common.Scripting;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.WindowlessComponents;

namespace BriveVik.Easymap.App.Scripting.WindowlessComponents.Special
{
    [DefaultResourceClass("BriveVik.Easymap.App.Scripting.WindowlessComponents.Special.Scripting_Special_Resources")]
    internal class AnalysisLayerScriptingContext : WindowlessComponentElementScriptingContext
    {
        static AnalysisLayerScriptingContext()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(AnalysisLayerScriptingContext));
        }

        public AnalysisLayerScriptingContext(IScriptingContext context, WindowlessComponent analysisLayer) 
            : base(context, analysisLayer)
        { }

        public IAnalysisLayer AnalysisLayer => this.Element as IAnalysisLayer;

        public Analysis Analyse => this.AnalysisLayer?.Analysis;
        public IKlassifizierteAnalyseImplementationProvider KlassifizierungProvider => this.Analyse as IKlassifizierteAnalyseImplementationProvider;

        /// <summary>
        /// Returns null if there is no classified implementation or the feature has no aspect (a
        /// negative index); otherwise returns the classification at that index.
        /// </summary>
        protected Klassifizierung GetKlassifizierung(EditedFeature ef)
        {
            IKlassifizierteAnalyseImplementation klassifizierung = this.KlassifizierungProvider?.AnalysisImplementation;
            if (klassifizierung == null)
                return null;
            Int32 idx = klassifizierung.GetAspectIndexByEditedFeature(ef);
            if (idx >= 0)
                return klassifizierung.GetKlassifizierung(idx);
            return null;
        }

        [System.ComponentModel.Category("_")]
        [LTPropertyResAttribute("P_TableCaption", "P_TableCaptionDesc")]
        [Syntax("Tabellenbezeichnung")]
        [SyntaxEn("TableCaption")]
        public string TableCaption => (this.Analyse?.DataSource as ILTComponent)?.Caption ?? string.Empty;

        public string Tabellenname => this.TableCaption;
        
        public string Tabellenbezeichnung => this.TableCaption;
    }
}
