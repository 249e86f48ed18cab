/*
 * Describes one logical layer for JSON export. The constructor obtains a projection from the
 * layer's settings to WGS84 through ProjectionCache. Bounds, name, entity names and features are
 * derived from the layer each time they are read. Their setters throw NotSupportedException, so
 * this type only serializes and cannot be filled from JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using BriveVik.Drawing;
using BriveVik.Maps.Providers;
using BriveVik.Projection;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.WindowlessComponents.Special.ImportExport.Export.ImageFormat.Pbf.Metadata
{
    /// <summary>
    /// MetaData extracted from a geographic layer
    /// </summary>
    [DataContract]
    class LayerMetaData
    {
        /// <summary>
        /// The default of 19 applies only when no range is given; LayerCollectionMetaData sets both
        /// ZoomMin and ZoomMax on every instance it creates.
        /// </summary>
        [DataMember(Name = "zoomMax")]
        public int ZoomMax { get; set; } = 19;

        public LayerMetaData()
        {
        }

        /// <summary>
        /// Layer.ProjectionSettings must be non-null here; LayerCollectionMetaData only constructs
        /// this for layers that have such settings.
        /// </summary>
        public LayerMetaData(ILogicalLayer layer)
        {
            Layer = layer;
            ToWgs = ProjectionCache.Instance.Get(Layer.ProjectionSettings, SpatialReference.LatLonWGS84);

        }

        public ILogicalLayer Layer { get; set; }

        public BriveVik.Projection.Projection ToWgs { get; set; }



        [DataMember(Name = "bounds")]
        // West, South, East, North
        public float[] Bounds
        {
            get
            {
                RectangleF conv = ToWgs.TransformBounds(Layer.ParentPlacement);
                return Conversion.ToBoundsArray(conv);
            }
            set { throw new NotSupportedException();}
        }

        [DataMember(Name = "name")]
        public string Caption
        {
            get { return Layer.ToString(); }
            set { throw new NotSupportedException(); }
        }

        [DataMember(Name = "entityNameSingle")]
        public string EntityNameSingle
        {
            get { return Layer.GetEntityName(EntityNameArgs.Single); }
            set { throw new NotSupportedException(); }
        }

        [DataMember(Name = "entityNameMultiple")]
        public string EntityNameMultiple
        {
            get { return Layer.GetEntityName(EntityNameArgs.Multiple); }
            set { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Left at 0 unless it is set.
        /// </summary>
        [DataMember(Name = "zoomMin")]
        public int ZoomMin { get; set; }

        [DataMember(Name = "features")]
        // C# notation: Dictionary<string, FeatureMetaData>
        public FeatureCollection Features
        {
            // A new FeatureCollection is built on every read, and it shares this layer's ToWgs
            // with every feature it wraps.
            get { return new FeatureCollection(Layer.Elements, ToWgs); }
            set { throw new NotSupportedException(); }
        }
    }
}
