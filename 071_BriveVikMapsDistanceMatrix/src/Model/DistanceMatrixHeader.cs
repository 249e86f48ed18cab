/*
 * Describes a matrix file: how its points were picked, the range it covers, its content kind and
 * unit, its raster spacing, and the tool, data source and timestamps behind it. ToString builds
 * one "Name: value" line for each public property found through TypeDescriptor, so properties
 * added later show up in the output too.
 */
using System;
using System.ComponentModel;
using System.Text;

namespace BriveVik.Maps.DistanceMatrix.Model
{
    public class DistanceMatrixHeader
    {
        public PointSelectionModes PointSelectionMode { get; set; }
        public CoordinateRange Range { get; set; }

        public Content Content { get; set; }

        public MeasurementUnit MeasurementUnit { get; set; }

        public double RasterLat { get; set; }

        public double RasterLon { get; set; }

        public string PointSetDescription { get; set; }

        public string CreationTool { get; set; }

        public DateTime CreationTimestamp { get; set; }

        public string OsrmSource { get; set; }
        public string OsrmAlgorithm { get; set; }
        public string LicenseHint { get; set; }
        public DateTime DataTimestamp { get; set; }
        public string OsrmProfile { get; set; } = "car.lua";

        public override string ToString()
        {
            StringBuilder output = new StringBuilder();

            foreach (PropertyDescriptor prop in TypeDescriptor.GetProperties(this.GetType()))
            {
                output.AppendLine($"{prop.DisplayName}: {prop.GetValue(this)}");
            }

            return output.ToString();
        }
    }
}
