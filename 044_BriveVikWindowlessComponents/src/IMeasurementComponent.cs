using System;
using BriveVik.Geometry;
using BriveVik.WindowlessComponents;
using BriveVik.Common.Graphics.Metric;

namespace BriveVik.WindowlessComponents
{
	/// <summary>
	/// Sollte IWindowlessHost aus der Containerhierarchie ersetzen können
	/// </summary>
    public interface IMeasurementComponent
    {
		IMetric GetMetricFor( WindowlessComponent wc );
		event EventHandler MetricChanged;

		/// <summary>
		/// Transformation from the component's coordinates to the host's (as on WindowlessComponent).
		/// </summary>
		BriveVik.Drawing.Drawing2D.Matrix CompositeTransform { get; }
    }
}
