/*
 * Holds the starting values and upper limits for isoline ranges: air-line radius, road distance
 * and travel time. It also derives spread values from them and clamps range inputs to the limits.
 * A single shared instance is created lazily through Current. GetAdapted instead builds a fresh
 * instance whose maxima come from the given limits, and its other values stay at the static
 * defaults. The static constructor runs AssemblyGlobalProperties.Initialize once, before the type
 * is first used.
 */
using System;
using BriveVik.GeocoderService.Models.Common.Transportation;
using BriveVik.Maps.Analysis.Common.Editors;
using static BriveVik.Maps.Services.IsolineCalculation;

namespace BriveVik.Maps.Analysis.Common;

public class IsolinienanalyseDefaults
{
    /// <summary>
    /// These static fields are mutable, and the property initializers read them at construction, so
    /// changing one affects only instances created afterwards.
    /// </summary>
    public static CalculationModes _DefaultInitialCalculationMode = CalculationModes.Luftlinie;
    public const double _DefaultInitialRadiusLuftlinieM = 25000d;
    public static RangeTypes _DefaultInitialRangetype = RangeTypes.Distance;
    public static string _DefaultInitialTransportMode = "Car";
    public const double _DefaultInitialRangeTimeSec = 3600d;
    public const double _DefaultInitialRangeDistanceM = 50000d;
    public const double _DefaultMaxRangeTimeSec = 14400d;
    public const double _DefaultMaxRangeDistanceM = 240000d;

    static IsolinienanalyseDefaults()
    {
        AssemblyGlobalProperties.Initialize();
    }

    public CalculationModes InitialCalculationMode { get; set; } = _DefaultInitialCalculationMode;
    public double InitialRadiusLuftlinieM { get; set; } = _DefaultInitialRadiusLuftlinieM;
    /// <summary>
    /// Two fifths of the radius: the default 25000 m gives 10000 m.
    /// </summary>
    public double InitialRadiusLuftlinieMVarianz => InitialRadiusLuftlinieM * 2.0 / 5.0;
    public RangeTypes InitialRangeType { get; set; } = _DefaultInitialRangetype;
    public string InitialTransportMode { get; set; } = _DefaultInitialTransportMode;
    public double InitialRangeTimeSec { get; set; } = _DefaultInitialRangeTimeSec;
    /// <summary>
    /// Half the time: the default 3600 s gives 1800 s.
    /// </summary>
    public double InitialRangeTimeSecVarianz => InitialRangeTimeSec / 2.0;
    public double InitialRangeDistanceM { get; set; } = _DefaultInitialRangeDistanceM;
    public double InitialRangeDistanceMVarianz => InitialRangeDistanceM * 2.0 / 5.0;
    public double MaxRangeTimeSec { get; set; } = _DefaultMaxRangeTimeSec;
    public double MaxRangeMeterDistance { get; set; } = _DefaultMaxRangeDistanceM;

    private IsolinienanalyseDefaults()
    {
    }

    /// <summary>
    /// Linear maps to the air-line radius, Shortest to the distance and Fastest to the time; any
    /// other mode throws.
    /// </summary>
    public double GetInitialValue(RoutingModes routingMode)
    {
        switch (routingMode)
        {
            case RoutingModes.Linear:
                return InitialRadiusLuftlinieM;
            case RoutingModes.Shortest:
                return InitialRangeDistanceM;
            case RoutingModes.Fastest:
                return InitialRangeTimeSec;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Uses the same mode mapping as GetInitialValue, but returns the derived spreads.
    /// </summary>
    public double GetInitialVariance(RoutingModes routingMode)
    {
        switch (routingMode)
        {
            case RoutingModes.Linear:
                return InitialRadiusLuftlinieMVarianz;
            case RoutingModes.Shortest:
                return InitialRangeDistanceMVarianz;
            case RoutingModes.Fastest:
                return InitialRangeTimeSecVarianz;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Valid only when clamping and rounding leave the value unchanged, so 100.4 is invalid because
    /// it rounds to 100.
    /// </summary>
    public bool IsRangeValid(RangeTypes type, double value)
    {
        return value == MakeRangeValid(type, value);
    }

    /// <summary>
    /// Negatives become 0, then the value is capped by the maximum for its type and rounded to a
    /// whole number. For Distance, 300000.7 becomes 240000 under the defaults. Any other type gets
    /// only the floor and rounding.
    /// </summary>
    public double MakeRangeValid(RangeTypes type, double value)
    {
        value = Math.Max(0, value);
        if (type == RangeTypes.Distance)
        {
            value = Math.Min(value, MaxRangeMeterDistance);
        }

        if (type == RangeTypes.Time)
        {
            value = Math.Min(value, MaxRangeTimeSec);
        }

        value = Math.Round(value);
        return value;
    }

    public static IsolinienanalyseDefaults Current => _current.Value;
    /// <summary>
    /// The Lazy factory runs on the first access only, and later calls get the same instance.
    /// </summary>
    private static Lazy<IsolinienanalyseDefaults> _current = new(() => { return new(); });

    /// <summary>
    /// Returns a new instance on every call and leaves Current untouched.
    /// </summary>
    public static IsolinienanalyseDefaults GetAdapted(RangeLimits rangeLimits)
    {
        var res = new IsolinienanalyseDefaults()
        {
            MaxRangeMeterDistance = rangeLimits.MaxDistanceInMeters,
            MaxRangeTimeSec = rangeLimits.MaxTimeInSeconds
        };
        return res;
    }
}
