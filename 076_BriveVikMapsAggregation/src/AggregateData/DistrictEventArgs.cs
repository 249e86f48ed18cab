using System;

namespace BriveVik.Maps.Aggregation.AggregateData
{
    /// <summary>
    /// Ein Distrikt wird angelegt (DistrictAdding: abbrechbar) bzw. wurde angelegt.
    /// </summary>
    public class DistrictAddedEventArgs : EventArgs
    {
        public DistrictAddedEventArgs(object key, IDistrictData districtData)
        {
            Key = key;
            DistrictData = districtData;
        }

        public object Key { get; private set; }

        /// <summary>
        /// Daten des neuen Distrikts; Handler von DistrictAdding dürfen sie vorbelegen.
        /// </summary>
        public IDistrictData DistrictData { get; private set; }

        public bool Cancel { get; set; }

        public string ReasonForCancellation { get; set; }
    }

    /// <summary>
    /// Ein Distrikt wird gelöscht (DistrictDeleting: abbrechbar) bzw. wurde gelöscht.
    /// </summary>
    public class DistrictDeletionEventArgs : EventArgs
    {
        public DistrictDeletionEventArgs(object key)
        {
            Key = key;
        }

        public object Key { get; private set; }

        public bool Cancel { get; set; }

        public string ReasonForCancellation { get; set; }
    }

    /// <summary>
    /// Der Schlüssel eines Distrikts wird geändert (DistrictKeyChanging: abbrechbar) bzw. wurde geändert.
    /// </summary>
    public class DistrictKeyChangeEventArgs : EventArgs
    {
        public DistrictKeyChangeEventArgs(object oldKey, object newKey)
        {
            OldKey = oldKey;
            NewKey = newKey;
        }

        public object OldKey { get; private set; }

        public object NewKey { get; private set; }

        public bool Cancel { get; set; }

        public string ReasonForCancellation { get; set; }
    }

    /// <summary>
    /// Metadaten (Name, Füllung, Sperre, Gewicht, Position) eines Distrikts ändern sich.
    /// </summary>
    public class MetadataChangedEventArgs : EventArgs
    {
        public MetadataChangedEventArgs(object key, DistrictMetadataCategories category, object oldValue, object newValue)
        {
            Key = key;
            Category = category;
            OldValue = oldValue;
            NewValue = newValue;
        }

        public object Key { get; private set; }

        public DistrictMetadataCategories Category { get; private set; }

        public object OldValue { get; private set; }

        public object NewValue { get; set; }

        public bool Cancel { get; set; }

        public string ReasonForCancellation { get; set; }
    }
}
