using System;

namespace BriveVik.GeocoderService.Models.Geocoder
{
    /// <summary>Bitwise enums for categories of results.</summary>
    [Flags]
    public enum AutoSuggestCategories
    {
        /// <summary>Categorize results as addresses.</summary>
        Address = 1,

        /// <summary>Categorize results as areas.</summary>
        Area = 2,

        /// <summary>Categorize results as pois.</summary>
        Poi = 4,

        /// <summary>Categorize results as streets.</summary>
        Street = 8,

        /// <summary>
        /// Default is the default categories, which is Address and Area.
        /// </summary>
        Default = Address | Area,

        /// <summary>Categorize results as unknown.</summary>
        Unknown = 1 << 24 | 1 << 25 | 1 << 26 | 1 << 27,
    }
}
