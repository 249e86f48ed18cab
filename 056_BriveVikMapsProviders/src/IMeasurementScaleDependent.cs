/*
 * Contract for objects whose measurements depend on a settable float scale.
 */
namespace BriveVik.Maps.Providers {
    public  interface IMeasurementScaleDependent {
        float MeasurementScale {
            get;set;
        }
    }
}
