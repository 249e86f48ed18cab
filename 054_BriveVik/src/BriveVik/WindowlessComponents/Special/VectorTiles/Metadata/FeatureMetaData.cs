/*
 * Serializes a single layer element as a data contract with a name, WGS bounds, a representative
 * location and a visibility flag. Every property is computed on read from the wrapped element and
 * projection, so nothing is cached between serializations.
 */
using System.Runtime.Serialization;
using BriveVik.Maps.Providers;
using BriveVik.Projection;

namespace BriveVik.WindowlessComponents.Special.VectorTiles.Metadata
{
    /// <summary>
    /// Only members marked DataMember are written, so Element, ToWgs and Key stay out of the
    /// output.
    /// </summary>
    [DataContract]
    class FeatureMetaData
    {
        FeatureMetaData()
        {
        }

        public FeatureMetaData( ILayerElement element, Projection.Projection toWgs )
        {
            Element=element;
            ToWgs=toWgs;
        }

        public ILayerElement Element { get; set; }

        public Projection.Projection ToWgs { get; set; }

        public string Key { get { return Element.Key.ToString(); } }

        [DataMember( Name="name" )]
        public string Name
        {
            get
            {
                var elem = Element as INameProperty;
                var name = elem != null ? elem.Name : null;
                // An element without a name, or one that does not implement INameProperty, falls
                // back to its ToString text.
                return name ?? Element.ToString();
            }
        }

        [DataMember( Name="bounds" )]
        public float[] Bounds
        {
            get
            {
                // The parent placement is reprojected on every read, and the result is flattened
                // as left, bottom, right, top.
                var rectangle = ToWgs.TransformBounds( Element.ParentPlacement );
                return Conversion.ToBoundsArray( rectangle );
            }
        }

        [DataMember( Name="location" )]
        public float[] Representative
        {
            get
            {
                var rp = ToWgs.Transform( Element.RepresentativePoint );
                return Conversion.ToPointArray( rp );
            }
        }

        [DataMember( Name="visible" )]
        public bool Visible { get { return Element.PartiallyVisible; } }
    }
}
