/*
 * Wraps one layer element as a JSON data contract with the fields name, bounds, location and
 * visible. Each field is computed when it is read, and the geometry is converted through ToWgs, so
 * Element and ToWgs must be set before serializing. Key has no DataMember and so is not part of
 * the contract output.
 */
using System;
using System.Runtime.Serialization;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Drawing;
using BriveVik.Maps.Providers;
using BriveVik.Projection;

namespace BriveVik.WindowlessComponents.Special.ImportExport.Export.ImageFormat.Pbf.Metadata
{
    [DataContract]
    class FeatureMetaData
    {
        private FeatureMetaData()
        {
        }

        public FeatureMetaData(ILayerElement element, BriveVik.Projection.Projection toWgs)
        {
            Element = element;
            ToWgs = toWgs;
        }

        public ILayerElement Element { get; set; }

        public BriveVik.Projection.Projection ToWgs { get; set; }

        public String Key
        {
            get { return Element.Key.ToString(); }
        }


        [DataMember(Name = "name")]
        public string Name
        {
            get
            {
                var an = Element as INameProperty;
                // Uses the element's own name when the element implements INameProperty and that
                // name is non-null; otherwise it falls back to the element's ToString().
                return an?.Name ?? Element.ToString();
            }
        }


        [DataMember(Name = "bounds")]
        // West, South, East, North
        public float[] Bounds
        {
            get
            {
                // The element's placement is projected to WGS84 on every read and then flattened
                // in West, South, East, North order.
                RectangleF conv = ToWgs.TransformBounds(Element.ParentPlacement);
                return Conversion.ToBoundsArray(conv);
            }
        }


        [DataMember(Name = "location")]
        // [Lon, Lat]
        public float[] Representative
        {
            get
            {
                PointF conv = ToWgs.Transform(Element.RepresentativePoint);
                return Conversion.ToPointArray(conv);
            }
        }

        [DataMember(Name = "visible")]
        public bool Visible
        {
            get
            {
                return Element.PartiallyVisible;
            }
        }
    }
}
