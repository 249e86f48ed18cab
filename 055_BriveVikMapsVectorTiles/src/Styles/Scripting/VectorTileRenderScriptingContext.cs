/*
 * Supplies the values that style expressions read while a vector tile feature is rendered: layer
 * name, scale, display zoom, geometry type and the feature's attributes. Attributes come through a
 * getter set by SetFeatureProperties. Lookups by field name go through a one-entry cache, which is
 * cleared whenever a new getter is set. The extension class sets a feature's attributes and
 * geometry type in one call and turns geometry types into strings built once.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using BriveVik.Common.Logging;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Maps.Providers.OgcApi.Tiles.Provider;
using BriveVik.Maps.Providers.OgcApi.Tiles.VectorTiles;
using static BriveVik.Maps.VectorTiles.Styles.MapboxGL.JSONStyle.Converter;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;



namespace BriveVik.Maps.VectorTiles.Styles.Scripting
{
    public class VectorTileRenderScriptingContext : Layout.Styles.StyleSet.Scripting.BaseRenderScriptingContext
    {
        private string _layer;
        private readonly Zoom _zoom;
        private Func<IReadOnlyDictionary<string, object>> _getProps;

        private string _lastPropertyName;
        private object _lastPropertyValue;

        /// <summary>
        /// Rejects a tile zoom outside 0 to 30 and a scale of zero or below with
        /// ArgumentOutOfRangeException.
        /// </summary>
        public VectorTileRenderScriptingContext(Zoom zoom, double scale)
        {
            if (zoom.Tile < 0 || zoom.Tile > 30)
            {
                throw new ArgumentOutOfRangeException(nameof(zoom), zoom, "Zoom level must be in interval [0,30]");
            }
            _zoom = zoom;

            if (scale <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(scale), scale, "Scale must be greater than 0");
            }
            Scale = scale;
        }

        protected override T OnExecuteExpression<T>(Delegate lambdaExpressionDelegate)
        {
            // The delegate must take this context type and return T; any other delegate type
            // throws InvalidCastException here.
            return ((Func<VectorTileRenderScriptingContext, T>)lambdaExpressionDelegate)(this);
        }

        public override string Layer => _layer;

        public void SetLayer(string layer)
        {
            _layer = layer;
        }

        public override double Scale { get; }

        /// <summary>
        /// Display zoom (Mapbox scale, may be fractional) of the tile being rendered.
        /// </summary>
        public float ZoomLevel => _zoom.Display;

        public string GeometryType { get; set; }


        /// <summary>
        /// The getter runs on each read; with no getter set, a new empty dictionary is returned
        /// each time.
        /// </summary>
        public override IReadOnlyDictionary<string, object> FeatureProperties
        {
            get
            {
                if (_getProps == null)
                {
                    return new Dictionary<string, object>();
                }

                return _getProps();
            }
        }

        public void SetFeatureProperties(Func<IReadOnlyDictionary<string, object>> getProps)
        {
            _getProps = getProps;
            InvalidateLastProperty();
        }

        private void InvalidateLastProperty()
        {
            _lastPropertyName = null;
            _lastPropertyValue = null;
        }

        protected override object InternalGetValue(string fieldName)
        {
            // "$type" is answered from GeometryType and not cached, so it stays current when
            // GeometryType changes without new properties.
            if (fieldName == "$type")
            {
                return GeometryType;
            }

            // One-entry cache: repeated reads of the same field return the stored value without
            // the base lookup. Only SetFeatureProperties clears it, so it has to be called for
            // each new feature.
            if (fieldName == _lastPropertyName)
            {
                return _lastPropertyValue;
            }

            _lastPropertyName = fieldName;
            _lastPropertyValue = base.InternalGetValue(fieldName);
            return _lastPropertyValue;
        }

        /// <summary>
        /// The clone shares the property getter but starts with an empty field cache.
        /// </summary>
        public VectorTileRenderScriptingContext Clone()
        {
            var clone = new VectorTileRenderScriptingContext(_zoom, Scale);
            clone.SetLayer(Layer);
            clone.GeometryType = GeometryType;
            clone._getProps = _getProps;

            return clone;
        }
    }

    internal static class VectorTileRenderScriptingContextExtensions
    {
        /// <summary>
        /// Built once, so FastToString returns the same string instances without formatting the
        /// enum on each call.
        /// </summary>
        private static string GeomTypePoint = GeometryType.Point.ToString();
        private static string GeomTypePolygon = GeometryType.Polygon.ToString();
        private static string GeomTypeLineString = GeometryType.LineString.ToString();
        private static string GeomTypeUnknown = GeometryType.Unknown.ToString();

        public static void SetFeatureProperties(this VectorTileRenderScriptingContext scriptingContext, IReadOnlyDictionary<string, object> props)
        {
            scriptingContext.SetFeatureProperties(() => props);
        }

        public static void SetFeature(this VectorTileRenderScriptingContext scriptingContext, IVectorTileFeature feature)
        {
            if (feature == null)
            {
                // A null feature clears the properties but leaves GeometryType as it was.
                scriptingContext.SetFeatureProperties(new Dictionary<string, object>());
                return;
            }

            IReadOnlyDictionary<string, object> dict;
            if (feature.Attributes is IReadOnlyDictionary<string, object> normalDictionary)
            {
                dict = normalDictionary;
            }
            else
            {
                // Attributes that are not a read-only dictionary are traced as a failed assertion
                // and wrapped in a ReadOnlyDictionary view.
                TraceHelper.Assert(false, false);
                dict = new ReadOnlyDictionary<string, object>(feature.Attributes);
            }

            scriptingContext.SetFeatureProperties(dict);
            scriptingContext.GeometryType = feature.GeometryType.FastToString();
        }

        public static string FastToString(this GeometryType geomType)
        {
            switch (geomType)
            {
                case GeometryType.Point:
                    return GeomTypePoint;

                case GeometryType.Polygon:
                    return GeomTypePolygon;

                case GeometryType.LineString:
                    return GeomTypeLineString;

                default:
                    // Any geometry type other than these three maps to the Unknown string.
                    return GeomTypeUnknown;
            }
        }
    }
}
