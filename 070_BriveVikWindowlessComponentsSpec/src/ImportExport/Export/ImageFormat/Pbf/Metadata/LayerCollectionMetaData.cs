/*
 * Builds the root JSON object for the PBF layer metadata. The constructor keeps only the visible
 * layers whose logical layer has projection settings, and gives each kept layer the same zoom
 * range. MainLayer is taken from the unfiltered input, while CommonBounds and Layers use only the
 * kept layers. The input sequence is enumerated again each time MainLayer is read.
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
    /// This class is serialised into JSON to serve layer information in our PBF format
    /// </summary>
    [DataContract(Name = "layers")]
    class LayerCollectionMetaData
    {
        /// <summary>
        /// Kept unfiltered, so MainLayer can report the caption of the first input layer even when
        /// that layer was skipped in the constructor.
        /// </summary>
        private IEnumerable<GeographicLayer> layers;

        private LayerCollection lc = new LayerCollection();

        public LayerCollectionMetaData(IEnumerable<GeographicLayer> layers, int zoomMin, int zoomMax)
        {
            this.layers = layers;
            foreach (var gl in layers)
            {
                // The direct cast throws if a logical layer does not implement
                // IGeographicStructure. Layers without projection settings are skipped because
                // LayerMetaData needs those settings to obtain its WGS84 projection.
                if (gl.Visible && ((IGeographicStructure)gl.LogicalLayer).ProjectionSettings != null)
                    lc.Add(new LayerMetaData(gl.LogicalLayer) { ZoomMin = zoomMin, ZoomMax = zoomMax });
            }

        }

        [DataMember(Name = "mainLayer")]
        public String MainLayer
        {
            get
            {
                // Returns null when the sequence is empty.
                return layers.Select(_gl => _gl.Caption).FirstOrDefault();
            }
        }

        [DataMember(Name = "commonBounds")]
        // West, South, East, North
        public float[] CommonBounds
        {
            get
            {
                // Starts from EmptyGstv, and each kept layer's bounds, converted to WGS84, are
                // added through Insert.
                RectangleF comb = RectangleF.EmptyGstv;
                foreach (var l in Layers)
                {
                    RectangleF conv = l.ToWgs.TransformBounds(l.Layer.ParentPlacement);
                    comb.Insert(conv);
                }
                return Conversion.ToBoundsArray(comb);
            }
            set { throw new NotSupportedException(); }
        }

        [DataMember(Name = "layers")]
        // C# notation: LayerMetaData[] Layers
        public LayerCollection Layers
        {
            get { return lc; }
        }
    }
}
