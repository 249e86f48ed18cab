/*
 * Declares a keyed store of district data that can also be serialized to XML, be disposed and
 * report a ready state. Adding, key changes, deletion and metadata changes each get a pair of -ing
 * and -ed events. The modifying calls report success as bool, and a reason string is available
 * separately through GetLastErrorReason.
 */
using System;
using System.Xml.Serialization;

using BriveVik.Common.ComponentModel;
using BriveVik.Common.ComponentModel.ReadyStatePattern;

namespace BriveVik.Maps.Aggregation.AggregateData
{
    public interface IDistrictDataProvider : ILTComponent, IXmlSerializable, IDisposable, IReadyState
    {
        event DistrictAddedEventHandler DistrictAdding, DistrictAdded;
        event DistrictKeyChangeEventHandler DistrictKeyChanging, DistrictKeyChanged;
        event DistrictDeletionEventHandler DistrictDeleting, DistrictDeleted;

        event MetadataChangedEventHandler MetadataChanging, MetadataChanged;

        System.Collections.IEnumerable StoredKeys { get; }

        IDistrictData GetDistrictData(object key);
        bool AddDistrictData(IDistrictData dd);

        bool RemoveDistrict(object key);

        /// <summary>
        /// True, wenn zum Schlüssel ein Distrikt gespeichert ist.
        /// </summary>
        bool ContainsKey(object key);

        /// <summary>
        /// Schließt gesammelte Löschungen (RemoveDistrict) endgültig ab.
        /// </summary>
        void CommitRemove();

        bool ChangeDistrictKey(object keyOld, object keyNew);

        string GetLastErrorReason { get; }

        /// <summary>
        /// Rights are asked for per metadata category, so one category may be editable while
        /// another is not.
        /// </summary>
        bool CanModify(DistrictMetadataCategories mc);
    }

    public delegate void MetadataChangedEventHandler(object sender, MetadataChangedEventArgs e);
}
