using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.ComponentModel.DataAnnotations;
using System.Net.Http;

namespace CYRINO.XServer.Client 
{
    /// <summary>Type of external string geometry type representation.</summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public enum EncodedGeometryType
    {

        [System.Runtime.Serialization.EnumMember(Value = @"PLAIN")]
        PLAIN = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"WKB")]
        WKB = 1,

        [System.Runtime.Serialization.EnumMember(Value = @"WKT")]
        WKT = 2,

        [System.Runtime.Serialization.EnumMember(Value = @"KML")]
        KML = 3,

        [System.Runtime.Serialization.EnumMember(Value = @"GEOJSON")]
        GEOJSON = 4,
    }
}
