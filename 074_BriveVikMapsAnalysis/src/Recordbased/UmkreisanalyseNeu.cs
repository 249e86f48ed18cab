/*
 * Record-based analysis that draws one shape per record, built by an UmkreisanalyseImplementation.
 * CreateImplementation creates that implementation and keeps it in a property.
 * InternalCreateShape, GetFill and GetBorderWidth all delegate to it, so they depend on
 * CreateImplementation having run. DrawObject fetches a record's shape, returns its bounds, and
 * paints only when graphics are supplied.
 */
using BriveVik.Maps.Analysis.Common;
using BriveVik.Drawing;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Projection;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Analysis.Common.LogicalLayerModel;
using BriveVik.Maps.Analysis.Recordbased.Datenschnittstellen;

namespace BriveVik.Maps.Analysis.Recordbased
{
    public class UmkreisanalyseNeu : BaseRecordbasedShapeOutputAnalysis
    {
        static UmkreisanalyseNeu()
        {
            BriveVik.Common.PropertyGrid.LtPropertySpecTypeDescriptionProvider.Register(typeof(UmkreisanalyseNeu));
        }

        public UmkreisanalyseNeu()
        {
        }

        protected override ShapeOutputAnalysisImplementation CreateImplementation()
        {
            // Stored so that the shape, fill and line-width overrides can reach the same
            // implementation instance.
            this.UmkreisanalysImplementation = new UmkreisanalyseImplementation();
            return this.UmkreisanalysImplementation;
        }

        protected override AnalysisEditor InternalGetEditor()
        {
            return (new BriveVik.Maps.Analysis.Recordbased.Editors.ClassifiedAnalysisEditor(this));
        }

        public override string TypeDescription
        {
            get
            {
                return RecordbasedAnalysis_Resources.Umkreise;
            }
        }

        protected override string GetXamlImageContent()
        {
            return Analysenicons_Resources.UmkreiseXaml;
        }

        /// <summary>
        /// With no Graphics it only measures and returns the shape bounds. It returns an empty
        /// rectangle when there is no shape, or when display settings are missing even though the
        /// bounds are known.
        /// </summary>
        public override RectangleF DrawObject(PointAnalysisPaintArgs papa)
        {
            IShapeOutputAnalysis soa = this;
        
            IShapeOutputElement se = soa.GetShapeOutputElement(papa.ObjectIndex, this.Map.ProjectionSettings);
            if (se == null)
                return RectangleF.Empty;

            RectangleF ret = se.GetBounds();

            if (papa.Graphics == null)
                return ret;

            // The display settings are resolved per record with the same index and draw aspects as
            // the paint request.
            VirtualGeoElementPaintArgs vgepa = new VirtualGeoElementPaintArgs(papa.ObjectIndex, papa.Graphics, papa.DrawAspects);
            IShapeOutputDisplaySettings sods = soa.GetDisplaySettings(vgepa);
            if (sods == null)
                return RectangleF.Empty;
            
            se.Draw(papa.Graphics, sods);

            return ret;
        }

        private UmkreisanalyseImplementation UmkreisanalysImplementation
        {
            get;
            set;
        }

        /// <summary>
        /// Each shape is built from record n's geographic position and a data provider bound to
        /// that record and to the implementation's Univariat setting.
        /// </summary>
        protected override IShapeOutputElement InternalCreateShape(int n, SpatialReference spatialReference)
        {
            IGeoCoordinate geoPos = this.ObjectPosition(n);
            DrawObjectDataProvider doInfo = new DrawObjectDataProvider(this, n, this.UmkreisanalysImplementation.Univariat);

            return UmkreisanalysImplementation.CreateElement(spatialReference, geoPos, doInfo);
                
        }

        protected override Brush GetFill()
        {
            return this.UmkreisanalysImplementation.UniformFill;
        }

        protected override float GetBorderWidth(IGraphics g)
        {
            // The border width comes from the implementation, which converts it for the given
            // graphics.
            return this.UmkreisanalysImplementation.GetWorldLineWidth(g);
        }

    }
}
