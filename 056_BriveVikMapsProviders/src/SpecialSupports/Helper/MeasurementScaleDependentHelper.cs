/*
 * Pushes one scale value to every object in a sequence that implements IMeasurementScaleDependent
 * and silently skips all others. The Control overload adapts its sequence to the object overload
 * through an iterator. The property-provider overload takes its objects from
 * PropertyHelper.GetPropertyOwners.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace BriveVik.Maps.Providers.SpecialSupports.Helper {
    public static class MeasurementScaleDependentHelper {
        public static void SetMeasurement(IEnumerable<object> objects, float f) {
            foreach (var o in objects) {
                var msd = o as IMeasurementScaleDependent;
                if (msd != null) {
                    msd.MeasurementScale = f;
                }
            }
        }

        /// <summary>
        /// Yields each control typed as object. The sequence is lazy, so controls are visited only
        /// while SetMeasurement enumerates it.
        /// </summary>
        private static IEnumerable<object> __Cast(IEnumerable<Control> controls) {
            foreach (var control in controls) {
                yield return control;
            }
        }

        public static void SetMeasurement(IEnumerable<Control> controls, float f) {
            SetMeasurement(__Cast(controls), f);
        }

        public static void SetMeasurementForPropertyProviders(object obj, float f) {
            // The explicit cast throws InvalidCastException if the returned owners are not an
            // IList<object>.
            SetMeasurement((IList<object>)BriveVik.Common.PropertyGrid.PropertyHelper.GetPropertyOwners(obj), f);
        }
    }
}
