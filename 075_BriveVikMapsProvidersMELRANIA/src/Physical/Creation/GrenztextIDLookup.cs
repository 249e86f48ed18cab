/*
 * Maps text values to ushort IDs read from a configured lookup data source and builds the
 * dictionary lazily on the first query. Both public queries trigger the build, so
 * MelraniaProperties must be set first. Once built, the map is never rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Common.Conversion;

namespace BriveVik.Maps.Providers.MELRANIA.Physical.Creation;
internal class GrenztextIDLookup
{
    /// <summary>
    /// Stays null until FillLookup succeeds; a failed build leaves it null, so the next query tries
    /// again.
    /// </summary>
    private Dictionary<string, ushort>? _TextToIDMapping;

    public GrenztextIDLookup() { }

    public GrenztextIDLookup(MelraniaProperties melraniaProperties) => MelraniaProperties = melraniaProperties;

    public MelraniaProperties? MelraniaProperties { get; set; }

    /// <summary>
    /// Returns ushort.MaxValue for unknown text or when no map can be built.
    /// </summary>
    public ushort GetGrenztextID(string s)
    {
        if (_TextToIDMapping is null)
        {
            if (!FillLookup())
                return ushort.MaxValue;
            if (_TextToIDMapping is null)
                return ushort.MaxValue;
        }
        if (!_TextToIDMapping.TryGetValue(s, out var id))
            return ushort.MaxValue;
        return id;
    }

    /// <summary>
    /// Returns zero when no map can be built.
    /// </summary>
    public ushort GetMaxID()
    {
        if (_TextToIDMapping is null)
        {
            if (!FillLookup())
                return 0;
            if (_TextToIDMapping is null)
                return 0;
        }
        return _TextToIDMapping.Values.Max();
    }

    private bool FillLookup()
    {
        if (MelraniaProperties?.DataSourceGrenztextLookup is null)
            return false;
        var columnLookup = MelraniaProperties.DataSourceGrenztextLookup.Columns[MelraniaProperties.GrenztextNameLookupColumn];
        var columnLookupID = MelraniaProperties.DataSourceGrenztextLookup.Columns[MelraniaProperties.GrenztextIDLookupColumn];
        if (columnLookup is null || columnLookupID is null)
            return false;
        var lookupColumnPD = columnLookup.PropertyDescriptor;
        var lookupColumnIDPD = columnLookupID.PropertyDescriptor;
        _TextToIDMapping = new Dictionary<string, ushort>(MelraniaProperties.DataSourceGrenztextLookup.Count);
        foreach (var dataRow in MelraniaProperties.DataSourceGrenztextLookup)
        {
            var lookupValue = lookupColumnPD.GetValue(dataRow);
            var lookupIDValue = lookupColumnIDPD.GetValue(dataRow);
            // Rows with a null, DBNull or empty text or ID are skipped.
            if (lookupValue.IsNullOrDBNullOrEmptyString() || lookupIDValue.IsNullOrDBNullOrEmptyString())
                continue;
            var lookupString = lookupValue.ToString();
            var success = false;
            // An ID that does not convert to ushort, such as 70000, leaves success false and drops
            // the row.
            var lookupID = (ushort)LTConvert.TryChangeType(lookupIDValue, typeof(ushort), out success);
            if (success)
                _TextToIDMapping[lookupString] = lookupID;
        }
        return true;
    }
}
