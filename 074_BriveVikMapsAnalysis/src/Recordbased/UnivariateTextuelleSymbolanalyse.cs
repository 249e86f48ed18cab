/*
 * Draws each record's label text as its symbol instead of a graphic. It plugs in a
 * TextuelleSymbolanalyseImplementation through CreateImplementation, removes the orthogonal-text
 * capability and supplies its own editor. DrawObject renders the object's label through that
 * implementation. DrawLabel draws nothing, because the label text has already been drawn as the
 * symbol.
 */
using BriveVik.Drawing;
using BriveVik.Drawing.Text;
using  BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.Recordbased.Datenschnittstellen;
using  BriveVik.Classify;
using  BriveVik.Maps.Analysis.Common.Editors;

namespace BriveVik.Maps.Analysis.Recordbased{
    public class UnivariateTextuelleSymbolanalyse:UnivariateSymbolanalyse{

        static UnivariateTextuelleSymbolanalyse(){
            BriveVik.Common.PropertyGrid.LtPropertySpecTypeDescriptionProvider.Register(typeof(UnivariateTextuelleSymbolanalyse));
        }

        public UnivariateTextuelleSymbolanalyse(){
            TextFormat = RecordbasedAnalysis_Resources.KeinTextAngegeben;
        }

        protected override Common.SymbolanalyseImplementation CreateImplementation(){
            // This runs inside the base constructor, which also sets Univariat afterwards, so both
            // paths agree.
            return new TextuelleSymbolanalyseImplementation(){Univariat=true};
        }

        /// <summary>
        /// Clears only the DesignedForOrthogonalText flag and keeps every other base capability.
        /// </summary>
        public override  Layers.LayerBoundPointAnalysisCapabilities PointAnalysisCapabilities => base.PointAnalysisCapabilities & ~Layers.LayerBoundPointAnalysisCapabilities.DesignedForOrthogonalText;

    	protected override AnalysisEditor InternalGetEditor(){
            return new Editors.UnivariateTextuelleSymbolanalyseEditor(this);
        }

        public override RectangleF DrawObject(BriveVik.Maps.Analysis.Layers.PointAnalysisPaintArgs papa){
            if(papa==null){
                throw new System.ArgumentNullException();
            }
            TextuelleSymbolanalyseImplementation impl=this.SymbolanalyseImplementation as TextuelleSymbolanalyseImplementation;

            if(impl==null){
                // Thrown when CreateImplementation has produced an implementation of another type.
                throw new System.InvalidOperationException("449543960");
            }

            // Only the textual aspects are checked here, not the general IsSomethingToDraw used by
            // the base class.
            if(!impl.IsSomethingTextualToDraw(papa.DrawAspects)){
                return RectangleF.Empty;
            }
            string txt=GetObjectLabel(papa.ObjectIndex);
            // Objects with null or empty label text draw nothing and report empty bounds.
            if(string.IsNullOrEmpty(txt)){
                return RectangleF.Empty;
            }
            else{
                // Values for the symbol come from the row at papa.ObjectIndex, and the label text
                // is drawn in place of a graphic.
                return impl.DrawTextualSymbol(papa,papa.Midpoint,new DrawObjectDataProvider(this,papa.ObjectIndex,0),txt,papa.DrawAspects);
            }
    	}

    	/// <summary>
    	/// Returns empty bounds because the label is already drawn as the symbol in DrawObject.
    	/// </summary>
    	public override RectangleF DrawLabel(DrawAnalysisLabelArgs labellingArgs){
            return RectangleF.Empty;
        }

        #region LTLayerAnalysis Members

        public override string TypeDescription{
            get{
                return RecordbasedAnalysis_Resources.TexteEinfach;
            }
        }

        #endregion

        protected override string GetXamlImageContent(){
            return Analysenicons_Resources.TexteXaml;
        }
    }
}
