using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using System.Net.Http;

namespace CYRINO.XServer.Client 
{
    /// <summary>Alignment of symbols relative to the coordinates</summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public enum Alignment
    {

        [System.Runtime.Serialization.EnumMember(Value = @"TOP_LEFT")]
        TOP_LEFT = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"TOP_CENTER")]
        TOP_CENTER = 1,

        [System.Runtime.Serialization.EnumMember(Value = @"TOP_RIGHT")]
        TOP_RIGHT = 2,

        [System.Runtime.Serialization.EnumMember(Value = @"LEFT_CENTER")]
        LEFT_CENTER = 3,

        [System.Runtime.Serialization.EnumMember(Value = @"CENTER")]
        CENTER = 4,

        [System.Runtime.Serialization.EnumMember(Value = @"RIGHT_CENTER")]
        RIGHT_CENTER = 5,

        [System.Runtime.Serialization.EnumMember(Value = @"BOTTOM_LEFT")]
        BOTTOM_LEFT = 6,

        [System.Runtime.Serialization.EnumMember(Value = @"BOTTOM_CENTER")]
        BOTTOM_CENTER = 7,

        [System.Runtime.Serialization.EnumMember(Value = @"BOTTOM_RIGHT")]
        BOTTOM_RIGHT = 8,
    }
}
