/*
 * Represents one element of a shape-output logical layer, identified by an index, a key, or both.
 * Whichever identifier is missing is looked up from the layer's analysis on first read and then
 * cached. Center, bounds, visibility, shape and area are not stored: each read fetches the
 * analysis's IShapeOutputElement for the current Index and the layer's projection settings. When
 * that returns null, each read falls back to an empty value. InvalidateElement and RaiseChanged
 * let internal callers raise the element's two events.
 */
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls;
using BriveVik.Common.EventHandlers;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Geography;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Maps.Providers.SpecialSupports;
using System;
using System.ComponentModel;

namespace BriveVik.Maps.Analysis.Common.LogicalLayerModel
{
    [DefaultResourceClass(typeof(LogicalLayerModel_Resources))]
    class ShapeOutputElement : ILayerElement, IRectBound, IPolygonBound, IOutputBoundsSupport, IDisplaysSelectState
    {
        /// <summary>
        /// uint.MaxValue is the sentinel for an index that is not yet known; the Index getter
        /// replaces it with a value looked up from _key.
        /// </summary>
        private uint _index = uint.MaxValue;
        private object _key;
        /// <summary>
        /// Runs once, before the type is first used, to register ShapeOutputElement with the
        /// LtPropertySpecTypeDescriptionProvider.
        /// </summary>
        static ShapeOutputElement()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(ShapeOutputElement));
        }

        public ShapeOutputElement(ShapeOutputLogicalLayer layer, uint index)
        {
            Layer = layer;
            _index = index;
        }

        /// <summary>
        /// The index stays at the sentinel here, so the first read of Index resolves it through
        /// ObjectIndex(key).
        /// </summary>
        public ShapeOutputElement(ShapeOutputLogicalLayer layer, object key)
        {
            Layer = layer;
            _key = key;
        }

        /// <summary>
        /// Both identifiers are known, so neither Key nor Index needs a lookup.
        /// </summary>
        public ShapeOutputElement(ShapeOutputLogicalLayer layer, uint index, object key)
        {
            Layer = layer;
            _index = index;
            _key = key;
        }

        public IShapeOutputAnalysis VirtualGeoElementAnalysis => ShapeOutputLogicalLayer?.VirtualGeoElementAnalysis;
        public ShapeOutputLogicalLayer ShapeOutputLogicalLayer => Layer as ShapeOutputLogicalLayer;

        public event InvalidationHandler Invalidated;
        internal void InvalidateElement()
        {
            // The event args take the current ParentPlacement, which means the bounds are fetched
            // again each time the event is raised.
            if (Invalidated != null) Invalidated(this, new InvalidationEventArgs(ParentPlacement));
        }
        public event ComponentPropertyChangedEventHandler ComponentPropertyChanged;
        internal void RaiseChanged(object child, string property, object oldVal, object newVal)
        {
            if (ComponentPropertyChanged != null) ComponentPropertyChanged(child, property, oldVal, newVal);
        }

        private IShapeOutputElement GetIShapeOutputElement()
        {
            // Nothing is cached here: every call repeats the lookup with Index cast to int and the
            // layer's current projection settings.
            var ioe = VirtualGeoElementAnalysis.GetShapeOutputElement((int)Index, Layer.ProjectionSettings);
            return ioe;
        }

        [LTPropertyRes("Nummer", Order = 1)]
        [MergableProperty(false)]
        public object Key
        {
            get
            {
                // A non-null key is cached; if ObjectID returns null, the lookup runs again on the
                // next read.
                if (_key != null) return _key;
                _key = VirtualGeoElementAnalysis.ObjectID((int)_index);
                return _key;
            }
        }

        public uint Index
        {
            get
            {
                // Once resolved, the index is cached, unless the lookup returns uint.MaxValue
                // itself.
                if (_index != uint.MaxValue) return _index;
                _index = (uint)VirtualGeoElementAnalysis.ObjectIndex(_key);
                return _index;
            }
        }
        public ILogicalLayer Layer { get; private set; }

        public PointF RepresentativePoint => GetIShapeOutputElement()?.GetCenter() ?? PointF.Empty;

        public bool CanDelete => false;
        public bool Deleted { get => false; set { } }
        public bool PartiallyVisible
        {
            get
            {
                // When the layer has no mask, or an infinite one, this returns true without
                // looking at the element. A layer that is not a ShapeOutputLogicalLayer counts as
                // not visible.
                if (Layer?.Mask == null || Layer.Mask.IsInfinite) return true;
                if (ShapeOutputLogicalLayer == null) return false;
                var element = GetIShapeOutputElement();
                if (element == null) return false;
                var rv = ShapeOutputLogicalLayer.IsElementInMask(element);
                return rv;
            }
        }
        public RectangleF ParentPlacement => GetIShapeOutputElement()?.GetBounds() ?? RectangleF.Empty;
        public RectangleF GetOutputBounds(OutputBoundsArgs args) => GetIShapeOutputElement()?.GetOutputBounds(args) ?? RectangleF.Empty;

        private PolyPolygonF GetShapeRaw()
        {
            var shape = GetIShapeOutputElement()?.ToPolyPolygonF();
            return shape;
        }
        /// <summary>
        /// Hands out the CloneTyped result, or a new empty PolyPolygonF when there is no element,
        /// so callers never get null.
        /// </summary>
        public PolyPolygonF Shape
        {
            get
            {
                var shape = GetShapeRaw();
                if (shape == null) return new PolyPolygonF();
                return shape.CloneTyped();
            }
        }
        /// <summary>
        /// This is the override point for output-specific geometry; by default args is ignored and
        /// Shape is returned.
        /// </summary>
        protected virtual PolyPolygonF InternalGetOutputShape(OutputBoundsArgs args)
        {
            return Shape;
        }
        public PolyPolygonF GetOutputShape(OutputBoundsArgs args)
        {
            return InternalGetOutputShape(args);
        }

        public override string ToString()
        {
            // Returns an empty string when the analysis is not an ILTComponent. The catch covers
            // failures in Caption or in resolving Key, and then falls back to object.ToString,
            // which gives the type name.
            if (!(VirtualGeoElementAnalysis is ILTComponent c)) return string.Empty;
            try
            {
                return $"{c.Caption} ({Key})";
            }
            catch
            {
                return base.ToString();
            }
        }
        [TypeConverter(typeof(QuadratSizeFloatConverterQKm))]
        [LTPropertyRes("Fleache", Order = 4, CacheValues = true)]
        [MergableProperty(false)]
        public double Area
        {
            get
            {
                var shape = GetShapeRaw();
                // A missing or empty shape has area 0. The raw shape is used uncloned because it
                // is only read here.
                if (shape == null || shape.IsEmpty) return 0;
                var area = AreaCalculation.CalcAreaQKm(shape, Layer.ProjectionSettings);
                return area;
            }
        }
    }


}
