using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using System.Net.Http;

namespace CYRINO.XServer.Client 
{
    /// <summary>Configurable legal working hours preset.</summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public enum ConfigurableWorkingHoursPreset
    {

        [System.Runtime.Serialization.EnumMember(Value = @"EU_DRIVING_TIME_REGULATION_FOR_SINGLE_DAY")]
        EU_DRIVING_TIME_REGULATION_FOR_SINGLE_DAY = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"EU_DRIVING_TIME_REGULATION_FOR_LONG_SINGLE_DAY")]
        EU_DRIVING_TIME_REGULATION_FOR_LONG_SINGLE_DAY = 1,

        [System.Runtime.Serialization.EnumMember(Value = @"EU_WORKING_TIME_DIRECTIVES_FOR_SINGLE_DAY")]
        EU_WORKING_TIME_DIRECTIVES_FOR_SINGLE_DAY = 2,

        [System.Runtime.Serialization.EnumMember(Value = @"EU_WORKING_TIME_DIRECTIVES_FOR_LONG_SINGLE_DAY")]
        EU_WORKING_TIME_DIRECTIVES_FOR_LONG_SINGLE_DAY = 3,

        [System.Runtime.Serialization.EnumMember(Value = @"EU_DRIVING_TIME_REGULATION_FOR_MULTIPLE_DAYS")]
        EU_DRIVING_TIME_REGULATION_FOR_MULTIPLE_DAYS = 4,

        [System.Runtime.Serialization.EnumMember(Value = @"EU_DRIVING_TIME_REGULATION_FOR_MULTIPLE_SINGLE_DAYS")]
        EU_DRIVING_TIME_REGULATION_FOR_MULTIPLE_SINGLE_DAYS = 5,

        [System.Runtime.Serialization.EnumMember(Value = @"EU_DRIVING_TIME_REGULATION_FOR_TEAM_AND_MULTIPLE_DAYS")]
        EU_DRIVING_TIME_REGULATION_FOR_TEAM_AND_MULTIPLE_DAYS = 6,

        [System.Runtime.Serialization.EnumMember(Value = @"US_HOURS_OF_SERVICE_REGULATIONS_FOR_SINGLE_DAY")]
        US_HOURS_OF_SERVICE_REGULATIONS_FOR_SINGLE_DAY = 7,

        [System.Runtime.Serialization.EnumMember(Value = @"US_HOURS_OF_SERVICE_REGULATIONS_FOR_SHORT_HAUL_AND_SINGLE_DAY")]
        US_HOURS_OF_SERVICE_REGULATIONS_FOR_SHORT_HAUL_AND_SINGLE_DAY = 8,

        [System.Runtime.Serialization.EnumMember(Value = @"US_HOURS_OF_SERVICE_REGULATIONS_FOR_MULTIPLE_DAYS")]
        US_HOURS_OF_SERVICE_REGULATIONS_FOR_MULTIPLE_DAYS = 9,

        [System.Runtime.Serialization.EnumMember(Value = @"US_HOURS_OF_SERVICE_REGULATIONS_FOR_MULTIPLE_SINGLE_DAYS")]
        US_HOURS_OF_SERVICE_REGULATIONS_FOR_MULTIPLE_SINGLE_DAYS = 10,

        [System.Runtime.Serialization.EnumMember(Value = @"US_HOURS_OF_SERVICE_REGULATIONS_FOR_SHORT_HAUL_AND_MULTIPLE_SINGLE_DAYS")]
        US_HOURS_OF_SERVICE_REGULATIONS_FOR_SHORT_HAUL_AND_MULTIPLE_SINGLE_DAYS = 11,
    }
}
