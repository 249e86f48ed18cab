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
    }
}
