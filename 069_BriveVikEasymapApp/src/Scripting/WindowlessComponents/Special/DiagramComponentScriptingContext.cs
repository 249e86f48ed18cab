/*
 * Script context for a diagram component. Beyond the header and sheet from the base, it offers the
 * diagram's analysis layer and its table. Both child contexts are created on first access and
 * cached in fields, each with this context as parent. The German and English property names return
 * the same objects.
 */
using System;
using BriveVik.Common.PropertyGrid;
using BriveVik.Data.Common.Scripting;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Analysis.LegendComponents;
using BriveVik.Maps.Analysis.LegendComponents.Special.DiagramComponent;

namespace BriveVik.Easymap.App.Scripting.WindowlessComponents.Special
{
    [DefaultResourceClass("BriveVik.Easymap.App.Scripting.WindowlessComponents.Special.Scripting_Special_Resources")]
    internal class DiagramComponentScriptingContext : HeaderedGridScriptingContext
    {
        static DiagramComponentScriptingContext()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(DiagramComponentScriptingContext));
        }

        public DiagramComponentScriptingContext(EMDocument doc, BaseDiagramComponent bdc)
            : base(doc, bdc)
        {
            this.m_bdc = bdc;
        }

        private BaseDiagramComponent m_bdc;
        /// <summary>
        /// These stay null until Analyse or Tabelle is first read.
        /// </summary>
        AnalysisLayerScriptingContext m_analysisScriptingContext = null;
        LTComponentScriptingContext m_tableScriptingContext = null;

        [LTPropertyResAttribute("Analyse")]
        [System.ComponentModel.Category("_")]
        [Syntax("Analyse")]
        [SyntaxEn("Analysis")]
        public AnalysisLayerScriptingContext Analyse
        {
            get
            {
                if (this.m_analysisScriptingContext != null)
                    return this.m_analysisScriptingContext;
                // When the diagram is not analysis-bound, wc is null and the context wraps a null
                // layer. That context is still cached, so later reads return the same object.
                AnalysisBoundDiagramComponent abdc = this.m_bdc as AnalysisBoundDiagramComponent;
                var wc = abdc?.Analyse.AnalyseLayer;
                this.m_analysisScriptingContext = new AnalysisLayerScriptingContext(this, wc);
                return this.m_analysisScriptingContext;
            }
        }
        public AnalysisLayerScriptingContext Analysis => this.Analyse;
        
        [LTPropertyResAttribute("P_Table")]
        [System.ComponentModel.Category("_")]
        [Syntax("Tabelle")]
        [SyntaxEn("Table")]
        public LTComponentScriptingContext Tabelle
        {
            get
            {
                if (this.m_tableScriptingContext != null)
                    return this.m_tableScriptingContext;
                // Built on first read from the diagram's table, or from null if there is none, and
                // then cached.
                this.m_tableScriptingContext = new LTComponentScriptingContext(this, this.m_bdc?.Table);
                return this.m_tableScriptingContext;
            }
        }
        public LTComponentScriptingContext Table => this.Tabelle;

        /// <summary>
        /// Language-dependent macro whose spelling matches the Syntax and SyntaxEn names of the
        /// Tabelle property.
        /// </summary>
        public static String GetDefaultLegendHeaderMakroText(BaseDiagramComponent dc)
        {
            if (SyntaxAttribute.GetLanguage() == Language.De)
                return "{Tabelle.Bezeichnung}";
            return "{Table.Caption}";
        }
    }
}
