/*
 * Defines the base script context for headered grids and two legend-specific subclasses. The base
 * exposes the grid's header as Me when that header is a text element, and exposes the grid's sheet
 * as Sheet or Blatt. Each subclass adds an analysis or diagram context and disposes it after the
 * base. A static helper installs a factory on the grid's header text element, so the supplied
 * creator produces a script context on demand.
 */
using System.ComponentModel;
using BriveVik.Common.PropertyGrid;
using BriveVik.Data.Common.Scripting;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.Easymap.Controls.WindowlessComponents.GridHeaderElements;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using System.Diagnostics.CodeAnalysis;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;

namespace BriveVik.Easymap.App.Scripting.WindowlessComponents.Special
{  
    [DefaultResourceClass("BriveVik.Easymap.App.Scripting.WindowlessComponents.Special.Scripting_Special_Resources")]
    internal class HeaderedGridScriptingContext : DocumentScriptingContext
    {
        /// <summary>
        /// Each class in this file registers its own type in a static constructor, which runs once
        /// before the type is first used.
        /// </summary>
        static HeaderedGridScriptingContext()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(HeaderedGridScriptingContext));
        }

        public HeaderedGridScriptingContext(EMDocument doc, HeaderedGrid headeredGrid)
            : base(doc)
        {
            // Me stays null for any other header type, so Dispose checks it before disposing.
            if (headeredGrid.HeaderComponent as EMGridHeaderTextElement is EMGridHeaderTextElement hlb)
                this.Me = new TextElementScriptingContext(this, hlb);

            // Sheet wraps the grid's nearest EMPaper ancestor.
            EMPaper p = headeredGrid.FindTypedParent<EMPaper>();
            this.Sheet = new SheetElementScriptingContext(this, p);
        }

        public TextElementScriptingContext Me { get; private set; }

        [LTPropertyResAttribute("P_Sheet")]
        [Syntax("Blatt")]
        [SyntaxEn("Sheet")]
        [System.ComponentModel.Category("_")]
        public SheetElementScriptingContext Sheet { get; private set; }

        public SheetElementScriptingContext Blatt => this.Sheet;

        public override void Dispose()
        {
            base.Dispose();
            this.Me?.Dispose();
            this.Sheet.Dispose();
        }

        /// <summary>
        /// Returns without changing anything when the grid is null, its header is not an
        /// EMGridHeaderTextElement, or no creator is given. The creator is not called here; the
        /// lambda calls it each time the provider runs it.
        /// </summary>
        public static void AttachHeaderScripting(HeaderedGrid hg, EMDocument doc, GridScriptingContextCreator creator)
        {
            if (hg == null)
                return;
            if (!(hg.HeaderComponent is EMGridHeaderTextElement hlb))
                return;
            if (creator == null)
                return;
            hlb.ScriptingContextProvider = new DefaultScriptingContextProvider(() =>
            {
                return creator();
            });
        }

        /// <summary>
        /// Factory that builds the script context for a grid header.
        /// </summary>
        public delegate IScriptingContext GridScriptingContextCreator();
    }

    [DefaultResourceClass(typeof(Scripting_Special_Resources))]
    internal class LegendKlassifizierungScriptingContext : HeaderedGridScriptingContext
    {
        static LegendKlassifizierungScriptingContext()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(LegendKlassifizierungScriptingContext));
        }


        public LegendKlassifizierungScriptingContext(EMDocument doc, Maps.Analysis.LegendComponents.AnalysisLegendComponent blc) 
            : base(doc, blc)
        {
            // The analysis context is built from the same legend that was passed to the base.
            this.Analysis = new AnalysisLayerLegendBoundScriptingContext(this, blc);
        }

        [LTPropertyResAttribute("Analyse")]
        [System.ComponentModel.Category("_")]
        [Syntax("Analyse")]
        [SyntaxEn("Analysis")]
        public AnalysisLayerLegendBoundScriptingContext Analysis { get; private set; }

        public AnalysisLayerLegendBoundScriptingContext Analyse => this.Analysis;

        public override void Dispose()
        {
            base.Dispose();
            this.Analysis.Dispose();
        }
    }

    [DefaultResourceClass(typeof(Scripting_Special_Resources))]
    internal class DiagramLegendScriptingContext : HeaderedGridScriptingContext
    {
        static DiagramLegendScriptingContext()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(DiagramLegendScriptingContext));
        }


        public DiagramLegendScriptingContext(EMDocument doc, Maps.Analysis.LegendComponents.AnalysisLegendComponent blc)
            : base(doc, blc)
        {
            // Diagram is set only when the legend's provider is a WindowlessComponent; otherwise
            // it stays null and Dispose skips it.
            if (blc.LegendProvider is WindowlessComponent wc)
                this.Diagram = new WindowlessComponentElementScriptingContext(this, wc);
        }

        [LTPropertyResAttribute("Diagramm")]
        [System.ComponentModel.Category("_")]
        [Syntax("Diagramm")]
        [SyntaxEn("Diagram")]
        public WindowlessComponentElementScriptingContext Diagram { get; private set; }

        public WindowlessComponentElementScriptingContext Diagramm => this.Diagram;
        
        public override void Dispose()
        {
            base.Dispose();
            this.Diagram?.Dispose();
        }
    }
}
