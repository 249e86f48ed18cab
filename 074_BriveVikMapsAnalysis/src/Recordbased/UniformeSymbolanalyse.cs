/*
 * Draws the same symbol at every record position, whatever the data values are. The constructor
 * puts the implementation into uniform mode and builds a one-class colour classification with
 * default sizes, red-to-yellow colours, double data type, the "EINH" user mode and
 * transparent-image tags. It then clears the data columns and turns off column serialisation.
 * Drawing feeds the constant value 0.0 to the shared implementation, and the icon is painted from
 * the shape and representative colour of class 0. ReadXml reapplies uniform mode and the user mode
 * after the base data is read.
 */
using BriveVik.Drawing;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.Recordbased.Datenschnittstellen;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Common.Graphics;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Analysis.Mapbased.Datenschnittstellen;
using BriveVik.Classify;
using BriveVik.Common.Graphics.TransparentImage;
using System.Xml;
using BriveVik.Common.Xml;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Maps.Analysis.Recordbased{
    public class UniformeSymbolanalyse:UnivariateSymbolanalyse{
        static UniformeSymbolanalyse() {
            BriveVik.Common.PropertyGrid.LtPropertySpecTypeDescriptionProvider.Register(typeof(UniformeSymbolanalyse));
        }

        public UniformeSymbolanalyse():base(){
            this.SymbolanalyseImplementation.Uniform = true;

            this.SymbolanalyseImplementation.KlassifizierungFarbe.GenAequidistant(1,0.0f,1.0f);
            // Sizes are spread between 0.0 and twice the configured default uniform size.
            this.SymbolanalyseImplementation.KlassifizierungFarbe.ApplySizes(0.0,2.0*BriveVik.Classify.KlassifizierungDefaults.Current.SizeCmUniform);
            this.SymbolanalyseImplementation.KlassifizierungFarbe.ApplyColors(Drawing.Color.Red,Drawing.Color.Yellow);
            this.SymbolanalyseImplementation.KlassifizierungFarbe.DataType=typeof(double);
            this.SymbolanalyseImplementation.KlassifizierungFarbe.ExtendedProperties["UserMode"]="EINH";
            KlassifizierungHelper.InitKlassifizierungTags(this.SymbolanalyseImplementation.KlassifizierungFarbe,typeof(TransparentImage),true);

            // The base constructor added one null column name. Clearing it leaves this analysis
            // without a data column.
            this.DataColumnNames.Clear();

            // With the column list empty, the inherited ReadXml and WriteXml must skip the Column
            // attribute, because it reads and writes DataColumnNames[0].
            this.m_bWriteDataColumn = false;

            this.Caption=this.TypeDescription;
        }


        #region LTLayerAnalysis Members

        public override string TypeDescription{
            get{
                return RecordbasedAnalysis_Resources.EinheitlicheSymbole;
            }
        }

        #endregion

        protected override string GetXamlImageContent(){
            return Analysenicons_Resources.SymboleEinheitlichXaml;
        }

        protected override AnalysisEditor InternalGetEditor(){
            return new Editors.UniformeSymbolanalyseEditor(this);
        }

        public override RectangleF DrawObject(BriveVik.Maps.Analysis.Layers.PointAnalysisPaintArgs papa){
            if(papa==null){
                throw new System.ArgumentNullException();
            }

            if(!this.SymbolanalyseImplementation.IsSomethingToDraw(papa.DrawAspects)){
                return RectangleF.Empty;
            }

            // Every object receives the same constant value 0.0, so all points fall into the
            // single class and draw alike.
            DrawObjectConstantProvider dcp=new DrawObjectConstantProvider(0.0);
            SizeScale f=this.SymbolanalyseImplementation.KlassifizierungGroesseUnit.GetFactorKlassifizierungToMeasurement(this.Map,papa.CoordinateMidpoint);

            return this.SymbolanalyseImplementation.DrawObject(papa,papa.Midpoint,dcp,papa.DrawAspects,f);
        }

        public override IImage GetIcon(BriveVik.Common.Graphics.IconProviderArgs iargs){
            try{
                SizeF size=iargs.Size;
                TransparentImage timp=this.SymbolanalyseImplementation.KlassifizierungFarbe[0].Tag as TransparentImage;
                Color color=CommonBrush.GetRepresentativeColor(this.SymbolanalyseImplementation.KlassifizierungFarbe[0].farbe);

                IBitmap bmp=iargs.DrawingFactory.CreateBitmap((int) size.Width,(int) size.Height);
                IGraphics g=iargs.DrawingFactory.CreateGraphics(bmp);
                g.SmoothingMode=SmoothingMode.AntiAlias;

                // Shrinking by one pixel keeps the drawing inside the bitmap's last row and
                // column. For example, a 16x16 icon draws within 15x15 centred at (7.5,7.5).
                size.Width--;
                size.Height--;

                TransparentImageDrawArgs drawargs=new TransparentImageDrawArgs(g,size,new PointF(size.Width/2,size.Height/2),color);
                TransparentImage.DrawImages(timp,drawargs);

                g.Dispose();

                return bmp;
            }
            catch{
                return null;
            }
        }

        public override void ReadXml(XmlReader reader){

            LTXmlReaderHelper r=new LTXmlReaderHelper(reader);

            r.ReadElements(base.ReadXml);

            this.SymbolanalyseImplementation.Uniform = true;
            // Reapplied after loading so that uniform mode and the user mode hold whatever the XML
            // contained.
            this.SymbolanalyseImplementation.KlassifizierungFarbe.ExtendedProperties["UserMode"]="EINH";
        }
    }
}
