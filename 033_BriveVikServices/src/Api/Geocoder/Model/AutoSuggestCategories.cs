/*
 * Combinable search categories; Default combines Address and Area into value 3.
 */
using System;

namespace BriveVik.Services.Api.Geocoder.Model;

[Flags]
public enum AutoSuggestCategories
{
    Address = 1,
    Area = 2,
    Poi = 4,
    Unknown = 251658240, // 0x0F000000
    Default = Area | Address,
}
