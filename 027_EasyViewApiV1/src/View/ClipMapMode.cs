/*
 * Declares three modes, clear, replace and add, for data-contract serialization.
 */
using EasyView.WorkbookInfo;
using System.Runtime.Serialization;

namespace EasyView.Api.V1.View
{
    /// <summary>
    /// EnumMember makes serializers write each member under its lowercase name.
    /// </summary>
    [DataContract]
    public enum ClipMapMode { [EnumMember] clear, [EnumMember] replace, [EnumMember] add }
}
