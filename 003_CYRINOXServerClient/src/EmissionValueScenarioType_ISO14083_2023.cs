using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.ComponentModel.DataAnnotations;
using System.Net.Http;

namespace CYRINO.XServer.Client 
{
    /// <summary>Type of the emission values scenario for ISO14083_2023 standard. ISO 14083 standard is introduced to fill the gap with regard to harmonised and transparent GHG quantification and reporting in transport chains. It includes standardized calculation method analogous to ISO9001, ISO14001 (calculation standards) and ISO 14064-1(organizational reporting standard) over CO2, CH4 and N2O. Related information is found under https://en.wikipedia.org/wiki/ISO_14083</summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public enum EmissionValueScenarioType_ISO14083_2023
    {

        [System.Runtime.Serialization.EnumMember(Value = @"VEHICLE_SPECIFIC_AVERAGE_CONSUMPTION")]
        VEHICLE_SPECIFIC_AVERAGE_CONSUMPTION = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"FLEET_SPECIFIC_AVERAGE_CONSUMPTION")]
        FLEET_SPECIFIC_AVERAGE_CONSUMPTION = 1,

        [System.Runtime.Serialization.EnumMember(Value = @"ROUTE_SPECIFIC_AVERAGE_CONSUMPTION")]
        ROUTE_SPECIFIC_AVERAGE_CONSUMPTION = 2,

        [System.Runtime.Serialization.EnumMember(Value = @"ACTUAL_CONSUMPTION")]
        ACTUAL_CONSUMPTION = 3,

        [System.Runtime.Serialization.EnumMember(Value = @"HBEFA_BASED_CONSUMPTION")]
        HBEFA_BASED_CONSUMPTION = 4,
    }
}
