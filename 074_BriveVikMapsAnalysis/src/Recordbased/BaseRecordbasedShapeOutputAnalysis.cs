/*
 * Base for record-based analyses whose results are drawn as shapes on a ShapeOutputLayer.
 * Classification, drawing, icons and masking are delegated to a ShapeOutputAnalysisImplementation
 * that the derived class builds. The constructor creates the implementation and subscribes to its
 * classification and property change events; both handlers raise a change and invalidate the
 * layer, the hit-test quadtree and the result table. The quadtree used for lookup by coordinate is
 * built lazily and invalidated when classification, properties, the final table or temporary
 * objects change. XML persistence stores the implementation as a nested element next to the base
 * class data.
 */
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.Common.LogicalLayerModel;
using BriveVik.Maps.Analysis.Common.LogicalLayerModel.Internal;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Analysis.Layers.PendingUpdateSyncSupport;
using BriveVik.Classify;
using BriveVik.Common.Graphics;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Utilities;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Maps.Analysis.Recordbased.Datenschnittstellen;
using BriveVik.Maps.Layout;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Projection;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Xml;
using BriveVik.Common.ComponentModel;

namespace BriveVik.Maps.Analysis.Recordbased
{
    /// <summary>Abstrakte Implementierung einer recordbasierten Analyse, die einen Output vom Typ ShapeOutput erzeugt.</summary>
    public abstract class BaseRecordbasedShapeOutputAnalysis
        : RecordbasedAnalysis, IShapeOutputAnalysis, IIndexedOutputObjectsAnalysis, IGeometricDimensionProvider, IKlassifizierteAnalyseImplementationProvider, ISupportsElementsAt, IIconProvider
    {
        /// <summary>Besorge den Typ für den Layer. Der Layer wird für die Berechnung einer Analyse verwendet</summary>
        protected override Type LayerType
        {
            get
            {
                return typeof(ShapeOutputLayer);
            }
        }

        #region IKlassifizierteAnalyseImplementationProvider-Implementierung

        ///<summary>Gebe die interne Implementation zurück.</summary>
        IKlassifizierteAnalyseImplementation IKlassifizierteAnalyseImplementationProvider.AnalysisImplementation
        {
            get { return AnalyseImplementation; }
        }

        #endregion

        #region IIconProvider-Implementierung

        /// <summary>
        /// Besorge die Iconimplementierung
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public virtual IImage GetIcon(IconProviderArgs args)
        {
            // The implementation is the primary icon source; without one, the icon comes from the
            // type's icon provider, or is null if that provider is missing.
            IIconProvider oIcoProv = this.AnalyseImplementation;
            if (oIcoProv == null)
            {
                IIconProvider iprv = this.InternalGetTypeIconProvider();
                if (iprv != null)
                    return iprv.GetIcon(args);
                else
                    return null;
            }

            // The ignore section is ended in finally, so an exception thrown by GetIcon cannot
            // leave it open.
            this.BeginIgnoreKlassifizierungUpToDate();
            try
            {
                return oIcoProv.GetIcon(args);
            }
            finally
            {
                this.EndIgnoreKlassifizierungUpToDate();
            }
        }

        #endregion

        #region Konstruktoren/Destruktoren

        /// <summary>Default-Constructor.Initialisiert die "DataColumnNames"-Liste auf eine Anzahl von zwei Einträgen</summary>
        public BaseRecordbasedShapeOutputAnalysis()
        {
            // Adds two null entries so that DataColumnNames has two slots from the start.
            this.DataColumnNames.AddRange(new string[2]);
            this.Caption = this.TypeDescription;

            // The abstract CreateImplementation is called from this constructor, so it runs before
            // any derived constructor body and must not rely on fields set there.
            _impl = CreateImplementation();
            _impl.KlassifizierungChanged += new KlassifizierungEventHandler(SomeKlassifizierung_Changed);
            _impl.PropertyChanged += new PropertyChangedEventHandler(this.Implementation_PropertyChanged);
            _impl.PendingKlassifizierungAccessChecker = new PendingKlassifizierungAccessChecker(this);

            // The analysis itself serves as the implementation's service provider; Dispose resets
            // this to null.
            _impl.SetServiceProvider(this);
        }
        /// <summary>Gebe die Ressourcen frei. Implementiert IDisposable.</summary>
        public override void Dispose()
        {
            if (_impl != null)
            {
                // Unsubscribing with new delegate instances works because delegates compare equal
                // by target and method.
                _impl.KlassifizierungChanged -= new KlassifizierungEventHandler(SomeKlassifizierung_Changed);
                _impl.PropertyChanged -= new PropertyChangedEventHandler(this.Implementation_PropertyChanged);
                _impl.SetServiceProvider(null);
            }
            this.InvalidateQuadtree();
            _quadtree = null;

            base.Dispose();
        }

        #endregion



        /// <summary>
        /// Defaults to Area; derived analyses override this for other output geometries.
        /// </summary>
        protected virtual BriveVik.Maps.Providers.GeometricDimension InternalGetGeometricDimension()
        {
            return Providers.GeometricDimension.Area;
        }


        public GeometricDimension GetGeometricDimension()
        {
            return InternalGetGeometricDimension();
        }

        #region IShapeOutputAnalysis interface

        /// <summary>
        /// The implementation also serves as the mask behaviour.
        /// </summary>
        BriveVik.Maps.Analysis.Common.LogicalLayerModel.IMaskBehaviour BriveVik.Maps.Analysis.Common.LogicalLayerModel.IShapeOutputAnalysis.GetMaskBehaviour()
        {
            return this.AnalyseImplementation;
        }


        protected abstract BriveVik.Maps.Analysis.Common.ShapeOutputAnalysisImplementation CreateImplementation();

        /// <summary>Gebe die Implementierung einer auf Datensätzen basierenden Analyse zurück.</summary>
        [LtNestedObject]
        public BriveVik.Maps.Analysis.Common.ShapeOutputAnalysisImplementation AnalyseImplementation
        {
            get { return _impl; }
        }

        #endregion

        /// <summary>
        /// Width of the border pen built from the classification brush; defaults to 0.
        /// </summary>
        protected virtual float GetBorderWidth(IGraphics g)
        {
            return 0;
        }


        /// <summary>
        /// Stelle Parameter zum Zeichen des Features bereit.
        /// </summary>
        /// <param name="paintArgs">Angaben zum Zeichenvorgang</param>
        /// <returns>Zeichenangabe des Features</returns>
        IShapeOutputDisplaySettings IShapeOutputAnalysis.GetDisplaySettings(VirtualGeoElementPaintArgs paintArgs)
        {
            ShapeOutputDisplaySettings tmp = new ShapeOutputDisplaySettings();

            // The classification brush for the object at paintArgs.ObjectIndex becomes the border
            // pen, so by default each shape is outlined in its class colour. When no brush is
            // returned, no border is set, and the fill comes from GetFill, which is null by
            // default.
            DrawObjectDataProvider oProv = new DrawObjectDataProvider(this, paintArgs.ObjectIndex, this.AnalyseImplementation.Univariat);
            Brush oFillBrush = AnalyseImplementation.GetBrush(oProv);
            if (oFillBrush != null)
                tmp.Border = new Drawing.Pen(oFillBrush, GetBorderWidth(paintArgs.Graphics));

            tmp.Fill = GetFill();
            return tmp;
        }

        protected virtual Brush GetFill()
        {
            return null;
        }

        #region Quadtree
        /// <summary>
        /// Returning false makes lookup by coordinate return null instead of building a quadtree.
        /// </summary>
        protected virtual bool AllowQuadtree()
        {
            return true;
        }

        protected void InvalidateQuadtree()
        {
            if (_quadtree != null)
                _quadtree.Invalidate();
        }

        IEnumerable<int> ISupportsElementsAt.GetShapeOutputElementsAt(IGeoCoordinate pt)
        {
            if (!AllowQuadtree())
                return null;

            SpatialReference sr = (this.AnalyseLayer as ShapeOutputLayer)?.LogicalLayer?.ProjectionSettings;
            // The quadtree is rebuilt when the layer's projection differs from the one it was
            // built for; the static Equals also handles a null on either side.
            if (_quadtree == null || !Equals(sr, _quadtree.SpatialReference))
            {
                _quadtree = new ShapeOutputAnalysisQuadtree(this, sr);
            }
            // The query point is converted into the quadtree's spatial reference before the
            // lookup.
            return _quadtree.GetElementsIndicesAt(pt.ToPoint(_quadtree.SpatialReference));
        }

        private ShapeOutputAnalysisQuadtree _quadtree = null;
        #endregion

        #region protected Members

        protected abstract IShapeOutputElement InternalCreateShape(int n, SpatialReference spatialReference);
        /// <summary>
        /// Besorge eine zeichenbares Geometrieelement
        /// </summary>
        /// <param name="n">Index des Elementes in der Analyse.</param>
        /// <param name="spatialReference">Spatial Reference type und parameter, in dem die Koordinaten angegeben sind.</param>
        /// <returns>Geometrieelement mit passenden Dimensionen und Koordinaten.</returns>
        public IShapeOutputElement GetShapeOutputElement(int n, SpatialReference spatialReference)
        {
            return InternalCreateShape(n, spatialReference);
        }
        #endregion
        #region private/Event-Handler
        /// <summary>
        /// Aktualisiere die Einträge in Spalte TITLE, damit diese die eventuelle neuen Klassifizierung wiederspiegelt
        /// </summary>
        protected override void UpdateDynamicKlassifizierungen()
        {
            // Classification i is passed with the number i + 1, so the first classification is
            // numbered 1.
            for (int i = 0; i < AnalyseImplementation.Count; ++i)
            {
                UpdateDynamicKlassifizierung(AnalyseImplementation.GetKlassifizierung(i), i + 1);
            }
        }

        /// <summary>
        /// Runs when a classification of the implementation changes; it reports
        /// KlassifizierungChanged and drops everything derived from the old classes: the layer
        /// drawing, the quadtree and the result table.
        /// </summary>
        protected void SomeKlassifizierung_Changed(Klassifizierung sender)
        {
            RaiseChanged(AnalysisChangeType.KlassifizierungChanged, ChangeCategory.Classification);
            InvalidateLayer();
            InvalidateQuadtree();

            InvalidateResultTable();
        }

        /// <summary>
        /// Wird aufgerufen, wenn sich die Implementation änderte.
        /// </summary>
        private void Implementation_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Any other property change of the implementation is reported as DetailsChanged, but
            // it invalidates the same caches as a classification change.
            RaiseChanged(AnalysisChangeType.DetailsChanged, ChangeCategory.Classification);
            InvalidateLayer();
            InvalidateQuadtree();

            InvalidateResultTable();
        }
        #endregion
        #region ResultTable-Support
        /// <summary>Der ResultTable ist nun fertig (der User kann verschiedene virtuelle Zustände vor der Verarbeitung durch den Endanwender einnehmen).</summary>
        protected override void OnFinalTableChanged()
        {
            base.OnFinalTableChanged();
            // The quadtree indexes the analysis elements, so it is invalidated whenever the final
            // table changes.
            InvalidateQuadtree();
        }
        #endregion
        #region Pending-Support
        /// <summary>
        /// Prüfe auf temporäre Zustände, bei denen wir möglicherweise die letzte Referenz auf bestimmte große Objekte freigeben sollten.
        /// </summary>
        public override void CheckReleaseTemporaryObjects()
        {
            base.CheckReleaseTemporaryObjects();
            // The quadtree is invalidated here together with the base class's temporary objects.
            InvalidateQuadtree();
        }
        #endregion
        #region IXmlSerializable-Implementierung
        #region XML-Load/Save

        /// <summary>Lese die Daten der Instanz aus der XML-Datenquelle ein.</summary>
        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper oHlp = new LTXmlReaderHelper(reader);

            // The AnalyseImplementation element is read into the instance created in the
            // constructor; all other elements go to the base class reader.
            oHlp.AddCustomHandler("AnalyseImplementation", _impl.ReadXml);

            oHlp.ReadElements(new XmlReaderDelegate(base.ReadXml));
        }

        /// <summary>Schreibe die Instanzdaten in die XML-Datenquelle.</summary>
        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper oHlp = new LTXmlWriterHelper(writer);
            // Base class data is written first, then the implementation without type information,
            // because reading fills the existing instance instead of creating a new one.
            oHlp.WriteBaseClass(new XmlWriterDelegate(base.WriteXml));

            oHlp.Write("AnalyseImplementation", this.AnalyseImplementation, LTXmlWriterHelper.WriteOptions.OmitType());
        }
        #endregion
        #endregion

        #region Implementation Stuff
        /// <summary>Interne Auswertungsvorschrift</summary>
        private ShapeOutputAnalysisImplementation _impl = null;
        #endregion
    }
}
