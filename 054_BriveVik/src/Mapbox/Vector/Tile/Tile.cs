/*
 * protobuf-net contract classes for the vector tile message. A tile holds layers, and each layer
 * holds features plus shared key and value tables that features reference by index. Value keeps
 * each field in a nullable backing field with Has, ShouldSerialize and Reset members, so only set
 * fields are written and an unset field reads as its default. Each class keeps unknown fields in
 * extension data, so they survive a read and write.
 */
using System.Collections.Generic;
using System.ComponentModel;
using ProtoBuf;

namespace Mapbox.Vector.Tile
{
    /// <summary>
    /// Protobuf model of a Mapbox vector tile (vector_tile.proto, spec 2.1), for protobuf-net.
    /// </summary>
    [ProtoContract(Name = @"tile")]
    public sealed class Tile : IExtensible
    {
        /// <summary>
        /// Holds fields not in the contract; created lazily, only when createIfMissing is true.
        /// </summary>
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        /// <summary>
        /// Getter-only list; protobuf-net adds the layers it reads to this list.
        /// </summary>
        [ProtoMember(3, Name = @"layers")]
        public List<Layer> Layers { get; } = new List<Layer>();

        [ProtoContract(Name = @"GeomType")]
        public enum GeomType
        {
            /// <summary>
            /// Unknown is 0, so a feature with no type on the wire reads as Unknown.
            /// </summary>
            [ProtoEnum(Name = @"UNKNOWN")]
            Unknown = 0,
            [ProtoEnum(Name = @"POINT")]
            Point = 1,
            [ProtoEnum(Name = @"LINESTRING")]
            LineString = 2,
            [ProtoEnum(Name = @"POLYGON")]
            Polygon = 3,
        }

        /// <summary>
        /// Exactly one of the values is set; Has... tells which.
        /// </summary>
        [ProtoContract(Name = @"value")]
        public sealed class Value : IExtensible
        {
            private IExtension __pbn__extensionData;
            IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            {
                return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
            }

            [ProtoMember(1, Name = @"string_value")]
            [DefaultValue("")]
            public string StringValue
            {
                // An unset string reads as "" while HasStringValue stays false; setting "" counts
                // as set and is written.
                get { return __pbn__StringValue ?? ""; }
                set { __pbn__StringValue = value; }
            }
            public bool HasStringValue { get { return __pbn__StringValue != null; } }
            /// <summary>
            /// protobuf-net calls ShouldSerialize plus the property name to skip unset fields; a
            /// field set to 0 or false is still written, since only null counts as unset.
            /// </summary>
            public bool ShouldSerializeStringValue() { return HasStringValue; }
            public void ResetStringValue() { __pbn__StringValue = null; }
            private string __pbn__StringValue;

            [ProtoMember(2, Name = @"float_value")]
            public float FloatValue
            {
                // Unset reads as 0; HasFloatValue tells an unset value from a stored 0.
                get { return __pbn__FloatValue.GetValueOrDefault(); }
                set { __pbn__FloatValue = value; }
            }
            public bool HasFloatValue { get { return __pbn__FloatValue != null; } }
            public bool ShouldSerializeFloatValue() { return HasFloatValue; }
            public void ResetFloatValue() { __pbn__FloatValue = null; }
            private float? __pbn__FloatValue;

            [ProtoMember(3, Name = @"double_value")]
            public double DoubleValue
            {
                get { return __pbn__DoubleValue.GetValueOrDefault(); }
                set { __pbn__DoubleValue = value; }
            }
            public bool HasDoubleValue { get { return __pbn__DoubleValue != null; } }
            public bool ShouldSerializeDoubleValue() { return HasDoubleValue; }
            public void ResetDoubleValue() { __pbn__DoubleValue = null; }
            private double? __pbn__DoubleValue;

            /// <summary>
            /// A plain varint, so a negative value takes ten bytes on the wire; sint_value below is
            /// the compact signed form.
            /// </summary>
            [ProtoMember(4, Name = @"int_value")]
            public long IntValue
            {
                get { return __pbn__IntValue.GetValueOrDefault(); }
                set { __pbn__IntValue = value; }
            }
            public bool HasIntValue { get { return __pbn__IntValue != null; } }
            public bool ShouldSerializeIntValue() { return HasIntValue; }
            public void ResetIntValue() { __pbn__IntValue = null; }
            private long? __pbn__IntValue;

            [ProtoMember(5, Name = @"uint_value")]
            public ulong UintValue
            {
                get { return __pbn__UintValue.GetValueOrDefault(); }
                set { __pbn__UintValue = value; }
            }
            public bool HasUIntValue { get { return __pbn__UintValue != null; } }
            /// <summary>
            /// protobuf-net matches this method to the property name UintValue, not to
            /// HasUIntValue.
            /// </summary>
            public bool ShouldSerializeUintValue() { return HasUIntValue; }
            public void ResetUintValue() { __pbn__UintValue = null; }
            private ulong? __pbn__UintValue;

            /// <summary>
            /// ZigZag keeps small negative values short: -1 becomes 1, 1 becomes 2 and -2 becomes
            /// 3.
            /// </summary>
            [ProtoMember(6, Name = @"sint_value", DataFormat = DataFormat.ZigZag)]
            public long SintValue
            {
                get { return __pbn__SintValue.GetValueOrDefault(); }
                set { __pbn__SintValue = value; }
            }
            public bool HasSIntValue { get { return __pbn__SintValue != null; } }
            public bool ShouldSerializeSintValue() { return HasSIntValue; }
            public void ResetSintValue() { __pbn__SintValue = null; }
            private long? __pbn__SintValue;

            [ProtoMember(7, Name = @"bool_value")]
            public bool BoolValue
            {
                get { return __pbn__BoolValue.GetValueOrDefault(); }
                set { __pbn__BoolValue = value; }
            }
            public bool HasBoolValue { get { return __pbn__BoolValue != null; } }
            public bool ShouldSerializeBoolValue() { return HasBoolValue; }
            public void ResetBoolValue() { __pbn__BoolValue = null; }
            private bool? __pbn__BoolValue;
        }

        [ProtoContract(Name = @"feature")]
        public sealed class Feature : IExtensible
        {
            private IExtension __pbn__extensionData;
            IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            {
                return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
            }

            /// <summary>
            /// An id of 0 matches the default and is not written; it reads back as 0.
            /// </summary>
            [ProtoMember(1, Name = @"id")]
            [DefaultValue(0UL)]
            public ulong Id { get; set; }

            /// <summary>
            /// Pairs of indexes into the layer's Keys and Values.
            /// </summary>
            [ProtoMember(2, Name = @"tags", IsPacked = true)]
            public List<uint> Tags { get; } = new List<uint>();

            [ProtoMember(3, Name = @"type")]
            [DefaultValue(GeomType.Unknown)]
            public GeomType Type { get; set; } = GeomType.Unknown;

            /// <summary>
            /// Command integers and zigzag-encoded coordinate deltas.
            /// </summary>
            [ProtoMember(4, Name = @"geometry", IsPacked = true)]
            public List<uint> Geometry { get; } = new List<uint>();
        }

        [ProtoContract(Name = @"layer")]
        public sealed class Layer : IExtensible
        {
            private IExtension __pbn__extensionData;
            IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            {
                return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
            }

            /// <summary>
            /// Required, so it is always written even though it equals the initial value 1.
            /// </summary>
            [ProtoMember(15, Name = @"version", IsRequired = true)]
            public uint Version { get; set; } = 1;

            [ProtoMember(1, Name = @"name", IsRequired = true)]
            public string Name { get; set; }

            [ProtoMember(2, Name = @"features")]
            public List<Feature> Features { get; } = new List<Feature>();

            [ProtoMember(3, Name = @"keys")]
            public List<string> Keys { get; } = new List<string>();

            [ProtoMember(4, Name = @"values")]
            public List<Value> Values { get; } = new List<Value>();

            /// <summary>
            /// The initializer and DefaultValue agree, so an extent of 4096 is not written and an
            /// absent one reads back as 4096.
            /// </summary>
            [ProtoMember(5, Name = @"extent")]
            [DefaultValue(4096)]
            public uint Extent { get; set; } = 4096;
        }
    }
}
