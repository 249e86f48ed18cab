/*
 * Parses a string into a LayerUsage case-insensitively, falling back to DefaultUsage for null,
 * empty or unparsable input.
 */
using System;

namespace BriveVik.Maps.Providers.MapApi.PhysicalMap.Internal;

static internal class LayerUsageExtensions
{
    static private LayerUsage DefaultUsage;

    public static LayerUsage FromString(this string? str)
    {
        if (string.IsNullOrEmpty(str))
            return DefaultUsage;

        try
        {
            // Enum.Parse also accepts numeric strings, which map straight to the underlying value.
            return (LayerUsage)Enum.Parse(typeof(LayerUsage), str!, true);
        }
        catch (ArgumentException)
        {
        }

        return DefaultUsage;
    }
}
