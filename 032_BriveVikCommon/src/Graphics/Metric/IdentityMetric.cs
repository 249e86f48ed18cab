using BriveVik.Common.Logging;
using BriveVik.Drawing;
using System.Drawing;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Common.Graphics.Metric
{
    /// <summary>
    /// A metric for viewing world coordinates.
    /// </summary>
    public class IdentityMetric : IMetric
    {
        /// <summary>
        /// Cannot be used. Always return 1 for any of this object.
        /// </summary>
        public float WorldPerUnit(MetricUnit metricUnit)
        {
            // The condition is constant false, so every call is reported; returning 1 still leaves
            // a stray caller with unscaled values.
            TraceHelper.Assert(false, "Sillte nicht verwendet werden.", false);
            return 1.0f;
        }

        /// <summary>
        /// <see cref="IdentityMetric"/> is a singleton.
        /// </summary>
        public static IdentityMetric Instance { get; private set; } = new IdentityMetric();
    }
}
