/*
 * Bundles what a border drawing algorithm needs into one object: the border layer and the drawing
 * arguments, which the constructor requires, and an optional filter that stays null until it is
 * set after construction.
 */
namespace BriveVik.Maps.Aggregation.Layer.DrawingAlgorithms
{
    using System;
    using Providers;

    /// <summary>
    /// Argumente für das Zeichnen der Gebietsgrenzen.
    /// </summary>
    public class AggregationBorderDrawingAlgorithmArgs
    {
        /// <summary>Konstruktor.</summary>
        public AggregationBorderDrawingAlgorithmArgs(AggregationBorderLayer borderLayer, DrawArgs drawArgs)
        {
            if (borderLayer == null)
            {
                throw new ArgumentNullException("borderLayer");
            }

            // ReferenceEquals tests for null without calling any == operator that DrawArgs may
            // define.
            if (ReferenceEquals(drawArgs, null))
            {
                throw new ArgumentNullException("drawArgs");
            }

            this.BorderLayer = borderLayer;
            this.DrawArgs = drawArgs;
        }

        /// <summary>Gebietsschicht des zu zeichnenden Gebietsnetzes.</summary>
        public AggregationBorderLayer BorderLayer { get; set; }

        /// <summary>Zeichenargumente.</summary>
        public DrawArgs DrawArgs { get; set; }

        /// <summary>Filter.</summary>
        public IFilter Filter { get; set; }
    }
}
