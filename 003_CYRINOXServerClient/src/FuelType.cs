using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using System.Net.Http;

namespace CYRINO.XServer.Client 
{
    /// <summary>Fuel types</summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public enum FuelType
    {

        [System.Runtime.Serialization.EnumMember(Value = @"GASOLINE")]
        GASOLINE = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"DIESEL")]
        DIESEL = 1,

        [System.Runtime.Serialization.EnumMember(Value = @"COMPRESSED_NATURAL_GAS")]
        COMPRESSED_NATURAL_GAS = 2,

        [System.Runtime.Serialization.EnumMember(Value = @"LIQUEFIED_PETROLEUM_GAS")]
        LIQUEFIED_PETROLEUM_GAS = 3,

        [System.Runtime.Serialization.EnumMember(Value = @"LIQUEFIED_NATURAL_GAS")]
        LIQUEFIED_NATURAL_GAS = 4,

        [System.Runtime.Serialization.EnumMember(Value = @"CNG_GASOLINE")]
        CNG_GASOLINE = 5,

        [System.Runtime.Serialization.EnumMember(Value = @"LPG_GASOLINE")]
        LPG_GASOLINE = 6,

        [System.Runtime.Serialization.EnumMember(Value = @"ETHANOL")]
        ETHANOL = 7,

        [System.Runtime.Serialization.EnumMember(Value = @"NONE")]
        NONE = 8,
    }
}
