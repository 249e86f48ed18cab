using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Net.Http;

namespace CYRINO.XServer.Client 
{
    /// <summary>Emission emission standard types</summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public enum EmissionStandardType
    {

        /// <remarks>Emission standard to be used with HBEFA 3.2</remarks>
        [System.Runtime.Serialization.EnumMember(Value = @"HBEFA_3_2")]
        HBEFA_3_2 = 0,

        /// <remarks>Emission standard to be used with HBEFA 4</remarks>
        [System.Runtime.Serialization.EnumMember(Value = @"HBEFA_4")]
        HBEFA_4 = 1,

        /// <remarks>Emission standard to be used with EMISIA_COPERT_AUSTRALIA_1_2</remarks>
        [System.Runtime.Serialization.EnumMember(Value = @"EMISIA_COPERT_AUSTRALIA_1_2")]
        EMISIA_COPERT_AUSTRALIA_1_2 = 2,

        /// <remarks>Emission standard to be used with EN16258_2012. Average distance-specific fuel consunsumption related.</remarks>
        [System.Runtime.Serialization.EnumMember(Value = @"EN16258_2012")]
        EN16258_2012 = 3,

        /// <remarks>Emission standard to be used with FRENCH_CO2_DECREE_2011_1336. Average distance-specific CO2 emissions related.</remarks>
        [System.Runtime.Serialization.EnumMember(Value = @"FRENCH_CO2_DECREE_2011_1336")]
        FRENCH_CO2_DECREE_2011_1336 = 4,

        /// <remarks>Emission standard to be used with EN16258_DEFRA_2014. It is using averages for distance specific CO2 emissions. Differs the amount and type of CO2 equivalents as well calculation specific rules from Standard EN16259_2012.</remarks>
        [System.Runtime.Serialization.EnumMember(Value = @"EN16258_DEFRA_2014")]
        EN16258_DEFRA_2014 = 5,

        /// <remarks>Emission standard to be used with AUSTRALIAN_NGA_FACTORS_2015. It is based on distance specific CO2 emissions.</remarks>
        [System.Runtime.Serialization.EnumMember(Value = @"AUSTRALIAN_NGA_FACTORS_2015")]
        AUSTRALIAN_NGA_FACTORS_2015 = 6,

        /// <remarks>Emission standard to be used with FRENCH_CO2E_DECREE_2017_639.</remarks>
        [System.Runtime.Serialization.EnumMember(Value = @"FRENCH_CO2E_DECREE_2017_639")]
        FRENCH_CO2E_DECREE_2017_639 = 7,

        /// <remarks>Emission standard to be used with ISO14083_2022. </remarks>
        [System.Runtime.Serialization.EnumMember(Value = @"ISO14083_2022")]
        ISO14083_2022 = 8,

        /// <remarks>Emission standard to be used with ISO14083_2023. </remarks>
        [System.Runtime.Serialization.EnumMember(Value = @"ISO14083_2023")]
        ISO14083_2023 = 9,
    }
}
