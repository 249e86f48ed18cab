using System.Runtime.Serialization;

namespace BriveVik.GeocoderService.Models.Common.Transportation
{
    /// <summary>
    /// Range kinds; each member is serialized by name through EnumMember.
    /// </summary>
    [DataContract]
    public enum RangeTypes
    {
        [EnumMember]Distance, [EnumMember]Time, [EnumMember]Consumption,
        /// <summary>
        /// Cost ranges; no distance unit is mapped to them.
        /// </summary>
        [EnumMember]Cost
    }
}
