/*
 * Declares the delegates for district added, deleted and key-changed events, and the
 * DistrictMetadataCategories flags that name kinds of district metadata.
 */
using BriveVik.Common;
using BriveVik.Common.Interfaces;
using BriveVik.Drawing;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.References;
using BriveVik.Maps.Providers;
using System;

namespace BriveVik.Maps.Aggregation.AggregateData
{
    public delegate void DistrictAddedEventHandler(object sender, DistrictAddedEventArgs e);

    public delegate void DistrictDeletionEventHandler(object sender, DistrictDeletionEventArgs e);

    public delegate void DistrictKeyChangeEventHandler(object sender, DistrictKeyChangeEventArgs e);

    [Flags]
    public enum DistrictMetadataCategories
    {
        None = 0,
        Key = 0x10000000,
        Name = 0x00000001,
        Fill = 0x00000002,
        LockState = 0x00000004,
        Weight = 0x00000008,
        /// <summary>
        /// LocationPosition contains the Name bit 0x1, so the test (value &amp; Name) == Name also
        /// matches LocationPosition.
        /// </summary>
        LocationPosition = 0x00001001,
        /// <summary>
        /// Schlüsselformat (Schema) des Datenspeichers.
        /// </summary>
        KeySchema = 0x20000000,

        // Names used by the callers for the same values.
        DistrictKeys = Key,
        /// <summary>
        /// Properties is KeySchema under another name, while Standard, Default, NonHierachical and
        /// AssignmentAllowed all equal None, so none of these can be told apart from None at
        /// runtime.
        /// </summary>
        Properties = KeySchema,
        Standard = None,
        Default = None,
        NonHierachical = None,
        AssignmentAllowed = None,

    }
}
