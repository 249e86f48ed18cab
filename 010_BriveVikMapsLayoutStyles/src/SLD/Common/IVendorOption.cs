/*
 * A vendor-specific option exposed as a name and a string value.
 */
namespace BriveVik.Maps.Layout.Styles.SLD.Common {
    internal interface IVendorOption {
        string Name { get; }
        string Value { get; }
    }
}
