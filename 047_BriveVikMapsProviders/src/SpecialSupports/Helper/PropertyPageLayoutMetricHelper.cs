/*
 * Assigns one metric to each object that implements ILayoutMetricDependent and skips the rest,
 * whether the objects arrive as a plain sequence, as Windows Forms controls, or as the property
 * owners PropertyHelper returns for one object.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using BriveVik.Common.Graphics.Metric;
using BriveVik.Common.PropertyGrid;

namespace BriveVik.Maps.Providers.SpecialSupports.Helper {
    public static class PropertyPageLayoutMetricHelper {
        public static void SetMeasurement(IEnumerable<object> objects, IMetric metric) {
            foreach (var it in objects) {
                if (it is ILayoutMetricDependent pp) {
                    pp.LayoutMetric = metric;
                }
            }
        }

        /// <summary>
        /// Passing controls straight through would bind to the Control overload again and recurse,
        /// so this iterator hands on a sequence typed as plain objects.
        /// </summary>
        private static IEnumerable<object> __Cast(IEnumerable<Control> controls) {
            foreach (var it in controls) {
                yield return it;
            }
        }
        public static void SetMeasurement(IEnumerable<Control> controls, IMetric metric) {
            SetMeasurement(__Cast(controls), metric);
        }
        public static void SetMeasurementForPropertyProviders(object obj, IMetric metric) {
            SetMeasurement(PropertyHelper.GetPropertyOwners(obj), metric);
        }
    }
}
