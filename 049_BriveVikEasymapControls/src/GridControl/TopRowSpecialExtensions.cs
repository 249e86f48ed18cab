#region Using directives


#endregion

namespace BriveVik.Easymap.Controls.GridControl
{
    /// <summary>
    /// Provides some extension methods on TopRowSpecial.
    /// </summary>
    public static class TopRowSpecialExtensions
    {
        /// <summary>
        /// Checks wether the given enumeration calls for a total value.
        /// </summary>
        public static bool IsSum(this TopRowSpecial @enum) => @enum == TopRowSpecial.Sum;

        /// <summary>
        /// Converts an bool value into as TopRowSpecial.Average enumeration.
        /// </summary>
        /// <returns>TopRowSpecial.Average if value is true, otherwise TopRowSpecial.None.</returns>
        public static TopRowSpecial SetAverage(this bool value) => value ? TopRowSpecial.Average : TopRowSpecial.None;

        /// <summary>
        /// Checks wether the given enumeration calls for an average value.
        /// </summary>
        public static bool IsAverage(this TopRowSpecial @enum) => @enum == TopRowSpecial.Average;

        /// <summary>
        /// Converts a bool value into a TopRowSpecial.Sum enumeration.
        /// </summary>
        /// <returns>TopRowSpecial.Sum if value is true, otherwise TopRowSpecial.None.</returns>
        public static TopRowSpecial SetSum(this bool value) => value ? TopRowSpecial.Sum : TopRowSpecial.None;

        /// <summary>
        /// Checks wether the given enumeration calls for a sum, an average\... (any kind of value).
        /// </summary>
        public static bool IsAny(this TopRowSpecial @enum) => @enum != TopRowSpecial.None;
    }
}
