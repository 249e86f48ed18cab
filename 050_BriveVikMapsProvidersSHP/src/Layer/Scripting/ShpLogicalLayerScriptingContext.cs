/*
 * Supplies the values that compiled style expressions read for a ShpLogicalLayer: the layer name,
 * the scale, a zoom level derived from that scale, and the attributes of the current feature. A
 * context is made for one layer and scale; SetFeatureProperties switches it to another feature,
 * and Dispose drops the feature again. Expressions are delegates that take this context and run in
 * OnExecuteExpression, while column and typed-list lookups go through the layer's
 * FeatureDataTable.
 */
using System.ComponentModel;
using System;
using System.Collections.Generic;

using BriveVik.Data.Common;
using BriveVik.Maps.Layout.Styles.SLD.Scripting;
using BriveVik.OGRWrapper;
using BriveVik.Maps.Providers.SpecialSupports;
using FeatureProperties = BriveVik.Maps.Providers.SHP.Layer.Data.FeatureProperties;

namespace BriveVik.Maps.Providers.SHP.Layer.Scripting
{
    class ShpLogicalLayerScriptingContext : SLDConversionScriptingContext
    {
        private int? _zoomLevel;
        private FeatureInfos _featureInfos;
        private IReadOnlyDictionary<string, object> _data;

        public ShpLogicalLayerScriptingContext(ShpLogicalLayer layer, double currentScale)
        {
            if (layer == null)
                throw new ArgumentNullException("layer");

            this.LogicalLayer = layer;
            this.Scale = currentScale;
        }

        public ShpLogicalLayerScriptingContext(ShpLogicalLayer layer, FeatureInfos featureInfos, double currentScale)
           : this(layer, currentScale)
        {
            this.SetFeatureProperties(featureInfos);
        }

        public ShpLogicalLayer LogicalLayer { get; private set; }

        protected override T OnExecuteExpression<T>(Delegate lambdaExpressionDelegate)
        {
            // The delegate must take this context type; a delegate with any other signature fails
            // the cast.
            return ((Func<ShpLogicalLayerScriptingContext, T>)lambdaExpressionDelegate)(this);
        }

        public override string Layer
        {
            get { return this.LogicalLayer.GetEntityName(EntityNameArgs.Standard); }
        }

        public override double Scale { get; }

        public override float ZoomLevel
        {
            get {

                if (_zoomLevel != null)
                    return _zoomLevel.Value;

                // Computed once per context from the fixed Scale and rounded to a whole level:
                // 12.6 becomes 13, and 12.5 becomes 12 under Math.Round's default round-to-even.
                _zoomLevel = (int)Math.Round(MapScale.ScaleToMercatorTileZoomLevel(Scale, 0d));
                return _zoomLevel.Value;
            }
        }

        public override IReadOnlyDictionary<string, object> FeatureProperties
        {
            get
            {
                // Without a current feature there are no properties. The wrapper is built once per
                // feature and discarded by SetFeatureProperties and Dispose.
                if (_featureInfos == null)
                    return null;

                if (_data != null)
                    return _data;

                _data = new FeatureProperties(
                    this.LogicalLayer.OgrLayer,
                    this._featureInfos,
                    this.LogicalLayer
                );

                return _data;
            }
        }

        public void SetFeatureProperties(FeatureInfos featureInfos)
        {
            if (featureInfos == null)
                throw new ArgumentNullException("featureInfos");

            _featureInfos = featureInfos;
            _data = null;
        }

        /// <summary>
        /// Drops the feature the context refers to; the feature itself belongs to the caller that
        /// set it.
        /// </summary>
        public void Dispose()
        {
            _featureInfos = null;
            _data = null;
        }

        protected override ITypedList InternalGetTypedList()
        {
            return this.LogicalLayer.FeatureDataTable;
        }

        protected override Column InternalGetColumn(string columnName)
        {
            // The column name is resolved among the property descriptors that FeatureDataTable
            // offers through ITypedList.
            var property = TypedListHelper
                .GetProperty(this.LogicalLayer.FeatureDataTable, columnName);

            return new Column(property);
        }
    }
}
