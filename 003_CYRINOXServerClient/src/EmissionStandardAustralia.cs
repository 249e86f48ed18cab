using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using System.Net.Http;

namespace CYRINO.XServer.Client 
{
    /// <summary>Emission standard for EMISIA COPERT AUSTRALIA 1.2</summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public enum EmissionStandardAustralia
    {

        [System.Runtime.Serialization.EnumMember(Value = @"NONE")]
        NONE = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"ADR_30")]
        ADR_30 = 1,

        [System.Runtime.Serialization.EnumMember(Value = @"ADR_70_00")]
        ADR_70_00 = 2,

        [System.Runtime.Serialization.EnumMember(Value = @"ADR_80_00")]
        ADR_80_00 = 3,

        [System.Runtime.Serialization.EnumMember(Value = @"ADR_80_02")]
        ADR_80_02 = 4,

        [System.Runtime.Serialization.EnumMember(Value = @"ADR_80_03")]
        ADR_80_03 = 5,

        [System.Runtime.Serialization.EnumMember(Value = @"ADR_80_04")]
        ADR_80_04 = 6,

        [System.Runtime.Serialization.EnumMember(Value = @"ADR_80_05")]
        ADR_80_05 = 7,
    }
}
