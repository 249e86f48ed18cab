using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using System.Net.Http;

namespace CYRINO.XServer.Client 
{
    /// <summary>Emission standards for HBEFA 3.2 and 4</summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public enum EmissionStandardEU
    {

        [System.Runtime.Serialization.EnumMember(Value = @"NONE")]
        NONE = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"EURO_0")]
        EURO_0 = 1,

        [System.Runtime.Serialization.EnumMember(Value = @"EURO_1")]
        EURO_1 = 2,

        [System.Runtime.Serialization.EnumMember(Value = @"EURO_2")]
        EURO_2 = 3,

        [System.Runtime.Serialization.EnumMember(Value = @"EURO_3")]
        EURO_3 = 4,

        [System.Runtime.Serialization.EnumMember(Value = @"EURO_4")]
        EURO_4 = 5,

        [System.Runtime.Serialization.EnumMember(Value = @"EURO_5")]
        EURO_5 = 6,

        [System.Runtime.Serialization.EnumMember(Value = @"EURO_EEV")]
        EURO_EEV = 7,

        [System.Runtime.Serialization.EnumMember(Value = @"EURO_6")]
        EURO_6 = 8,

        [System.Runtime.Serialization.EnumMember(Value = @"EURO_6c")]
        EURO_6c = 9,

        [System.Runtime.Serialization.EnumMember(Value = @"EURO_6d_TEMP")]
        EURO_6d_TEMP = 10,

        [System.Runtime.Serialization.EnumMember(Value = @"EURO_6d")]
        EURO_6d = 11,

        [System.Runtime.Serialization.EnumMember(Value = @"EURO_6e")]
        EURO_6e = 12,

        [System.Runtime.Serialization.EnumMember(Value = @"EURO_7")]
        EURO_7 = 13,
    }
}
