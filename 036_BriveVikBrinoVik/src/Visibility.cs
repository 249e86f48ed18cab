/*
 * Declares a ushort-backed visibility enum whose two named values sit at the top of its range.
 */
namespace BriveVik.BrinoVik {

    public enum Visibility : ushort {
        Invalid = ushort.MaxValue,
        /// <summary>
        /// One below Invalid, so this is 65534.
        /// </summary>
        Offen = ushort.MaxValue - 1
    }
}
