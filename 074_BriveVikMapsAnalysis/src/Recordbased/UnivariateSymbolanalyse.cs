/*
 * Point symbol analysis driven by one data column. It owns a SymbolanalyseImplementation created
 * through the overridable CreateImplementation during construction. It turns that implementation's
 * classification and property changes into analysis change notifications plus layer invalidation.
 * Drawing, icons, size scaling and the performance hints delegate to the implementation. XML
 * persistence writes the column name, unless a subclass disables it, and the implementation as a
 * nested element.
 */
using System.Collections.Generic;
using System.ComponentModel;
using  BriveVik.Maps.Analysis.Common;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using System.Xml;
using BriveVik.Common.Hierarchy;
using BriveVik.Common.Xml;
using BriveVik.Common.Graphics;
using BriveVik.Drawing;
using  BriveVik.Maps.Analysis.Recordbased.Datenschnittstellen;
using BriveVik.Classify;

namespace BriveVik.Maps.Analysis.Recordbased{
    [HideChildNodes]
    public class UnivariateSymbolanalyse:BaseRecordbasedSymbolAnalysis,IIconProvider,IKlassifizierteAnalyseImplementationProvider,BriveVik.Maps.Analysis.Layers.ILayerBoundPointAnalysisPerformanceHints{

        /// <summary>
        /// Set once in the constructor and never replaced, so the event subscriptions made there
        /// stay attached to the instance that SymbolanalyseImplementation returns.
        /// </summary>
        private BriveVik.Maps.Analysis.Common.SymbolanalyseImplementation sa_impl;

        static UnivariateSymbolanalyse(){
            BriveVik.Common.PropertyGrid.LtPropertySpecTypeDescriptionProvider.Register(typeof(UnivariateSymbolanalyse));
        }

        /// <summary>
        /// Controls whether ReadXml and WriteXml handle the Column attribute. A subclass without a
        /// data column must clear it, because both methods index DataColumnNames[0].
        /// </summary>
        protected bool m_bWriteDataColumn=true;

        public UnivariateSymbolanalyse(){
            // CreateImplementation is virtual and is called from this base constructor, so an
            // override runs before the derived constructor body and must not rely on fields that
            // body sets.
            this.sa_impl=this.CreateImplementation();
            // Adds one null entry as the slot for the single data column.
            this.DataColumnNames.AddRange(new string[1]);
            this.Caption=this.TypeDescription;
            this.sa_impl.Univariat=true;
            this.sa_impl.KlassifizierungChanged+=new KlassifizierungEventHandler(SomeKlassifizierung_Changed);
            this.sa_impl.PropertyChanged+=new PropertyChangedEventHandler(this.Implementation_PropertyChanged);

        }

        /// <summary>
        /// erstellt die Impelmentation. Kann überschrieben werden, wenn eine derivative moderiert werden soll.
        /// </summary>
        /// <returns></returns>
        protected virtual SymbolanalyseImplementation CreateImplementation(){
            return new SymbolanalyseImplementation();
        }

        /// <summary>
        /// Every classification change is reported as a classification change of the analysis and
        /// triggers a layer redraw.
        /// </summary>
        protected void SomeKlassifizierung_Changed(BriveVik.Classify.Klassifizierung sender){
            RaiseChanged(AnalysisChangeType.KlassifizierungChanged,ChangeCategory.Any);
            InvalidateLayer();
        }


        /// <summary>
        /// Any implementation property change is reported as a details change of the analysis and
        /// also triggers a layer redraw.
        /// </summary>
        private void Implementation_PropertyChanged(object sender,PropertyChangedEventArgs e){
            RaiseChanged(AnalysisChangeType.DetailsChanged,ChangeCategory.Any);
            InvalidateLayer();
        }

        [BriveVik.Common.PropertyGrid.LtNestedObject()]
        public override SymbolanalyseImplementation SymbolanalyseImplementation{
            get{
                return this.sa_impl;
            }
        }


        public override RectangleF DrawObject(BriveVik.Maps.Analysis.Layers.PointAnalysisPaintArgs papa){
            if(papa==null){
                throw new System.ArgumentNullException();
            }

            if(!this.SymbolanalyseImplementation.IsSomethingToDraw(papa.DrawAspects)){
                return RectangleF.Empty;
            }

            // The size factor is computed for each object from its own coordinate on the map.
            SizeScale f=this.SymbolanalyseImplementation.KlassifizierungGroesseUnit.GetFactorKlassifizierungToMeasurement(this.Map,papa.CoordinateMidpoint);

            // Values are read from this analysis's row at papa.ObjectIndex.
            return this.SymbolanalyseImplementation.DrawObject(papa,papa.Midpoint,new DrawObjectDataProvider(this,papa.ObjectIndex,true),papa.DrawAspects,f);
        }


        protected override void UpdateDynamicKlassifizierungen(){
            // Only the colour classification is refreshed from the data.
            this.UpdateDynamicKlassifizierung(this.SymbolanalyseImplementation.KlassifizierungFarbe,1);
        }

        protected override AnalysisEditor InternalGetEditor(){
            return new Editors.UnivariateSymbolanalyseEditor(this);
        }

        public override void ReadXml(XmlReader reader){
            LTXmlReaderHelper r=new LTXmlReaderHelper(reader);

            if(this.m_bWriteDataColumn){
                // Keeps the current column name when the attribute is absent.
                this.DataColumnNames[0]=r.GetAttribute("Column",this.DataColumnNames[0]);
            }
            // The nested SymbolanalyseImplementation element goes to the implementation's own
            // reader; all other elements go through base.ReadXml.
            r.AddCustomHandler("SymbolanalyseImplementation", sa_impl.ReadXml);

            r.ReadElements(base.ReadXml);
        }

        public override void WriteXml(XmlWriter writer){
            LTXmlWriterHelper w=new LTXmlWriterHelper(writer);
            if(this.m_bWriteDataColumn){
                // Attributes have to come before child content, so Column is written first, then
                // the base data, then the implementation element.
                w.WriteAttributeString("Column",this.DataColumnNames[0]);
            }
            w.WriteBaseClass(base.WriteXml);
            w.Write("SymbolanalyseImplementation",this.SymbolanalyseImplementation);
        }

        #region IIconProvider Members
        public virtual BriveVik.Drawing.IImage GetIcon(BriveVik.Common.Graphics.IconProviderArgs args){
            return this.SymbolanalyseImplementation.GetIcon(args);
        }
        #endregion


        #region LTLayerAnalysis Members

        public override string TypeDescription{
            get{
                return RecordbasedAnalysis_Resources.ProportionalsymboleEinfach;
            }
        }

        #endregion

        protected override string GetXamlImageContent(){
            return Analysenicons_Resources.SymboleXaml;
        }

        /// <summary>
        /// all symbol sizes will be muliplied by faktor.
        /// </summary>
        /// <param name="faktor"></param>
        public override void ScaleSizes(double faktor){
            base.ScaleSizes(faktor);
            // Scales both the base sizes and the implementation's symbol sizes by the same factor;
            // for example, 2.0 doubles them.
            this.SymbolanalyseImplementation.ScaleSizes(faktor);
        }

        IKlassifizierteAnalyseImplementation IKlassifizierteAnalyseImplementationProvider.AnalysisImplementation => SymbolanalyseImplementation;

        bool BriveVik.Maps.Analysis.Layers.ILayerBoundPointAnalysisPerformanceHints.DrawsLabels => !AllObjectLabelsAreEmpty;

        /// <summary>
        /// With no implementation this hint reports true, while SymbolsHaveEqualSize and
        /// UsesClassifiedSymbols report false.
        /// </summary>
        bool BriveVik.Maps.Analysis.Layers.ILayerBoundPointAnalysisPerformanceHints.DrawsShadows => SymbolanalyseImplementation==null || SymbolanalyseImplementation.IsSomethingToDraw(BriveVik.Maps.Analysis.Layers.DrawObjectAspects.DrawShadow);

        bool BriveVik.Maps.Analysis.Layers.ILayerBoundPointAnalysisPerformanceHints.SymbolsHaveEqualSize => SymbolanalyseImplementation!=null && SymbolanalyseImplementation.SymbolsHaveEqualSize;

        /// <summary>
        /// Always false for this analysis and its subclasses unless they override it.
        /// </summary>
        bool BriveVik.Maps.Analysis.Layers.ILayerBoundPointAnalysisPerformanceHints.SymbolsDifferInHeight => false;

        bool BriveVik.Maps.Analysis.Layers.ILayerBoundPointAnalysisPerformanceHints.UsesClassifiedSymbols => SymbolanalyseImplementation?.UsesClassifiedSymbols ?? false;
    }
}
