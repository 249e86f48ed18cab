using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.ComponentModel.DataAnnotations;
using System.Net.Http;

namespace CYRINO.XServer.Client 
{
    /// <summary>Type of the emission values scenario for EN16258_2012 standard</summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public enum EmissionValueScenarioType_EN16258_2012
    {

        [System.Runtime.Serialization.EnumMember(Value = @"VEHICLE_SPECIFIC_AVERAGE_FUEL_CONSUMPTION")]
        VEHICLE_SPECIFIC_AVERAGE_FUEL_CONSUMPTION = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"FLEET_SPECIFIC_AVERAGE_FUEL_CONSUMPTION")]
        FLEET_SPECIFIC_AVERAGE_FUEL_CONSUMPTION = 1,

        [System.Runtime.Serialization.EnumMember(Value = @"ROUTE_SPECIFIC_AVERAGE_FUEL_CONSUMPTION")]
        ROUTE_SPECIFIC_AVERAGE_FUEL_CONSUMPTION = 2,

        [System.Runtime.Serialization.EnumMember(Value = @"ACTUAL_FUEL_CONSUMPTION")]
        ACTUAL_FUEL_CONSUMPTION = 3,

        [System.Runtime.Serialization.EnumMember(Value = @"HBEFA_BASED_FUEL_CONSUMPTION")]
        HBEFA_BASED_FUEL_CONSUMPTION = 4,
    }
}
