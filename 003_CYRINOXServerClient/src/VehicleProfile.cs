using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;

namespace CYRINO.XServer.Client
{
    /// <summary>Defines the characteristics of a particular type of vehicle.</summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class VehicleProfile
    {
        /// <summary>Contains the engine specification that is relevant for vehicle routing.</summary>
        [Newtonsoft.Json.JsonProperty("engine", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public Engine Engine { get; set; }
    
        /// <summary>Contains the weight aspects of the vehicle that is relevant for vehicle routing.</summary>
        [Newtonsoft.Json.JsonProperty("weight", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public Weight Weight { get; set; }
    
        /// <summary>Contains the dimensions of the vehicle itself and its trailers (cars, trucks, buses), if there are any.\nEach vehicle dimension measurement is given in meters and rounded to two decimal places.</summary>
        [Newtonsoft.Json.JsonProperty("dimensions", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public Dimensions Dimensions { get; set; }
    
        /// <summary>Contains an axle specification that is relevant for vehicle routing.</summary>
        [Newtonsoft.Json.JsonProperty("axle", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public Axle Axle { get; set; }
    
        /// <summary>Contains the legal conditions within which the vehicle is operating.</summary>
        [Newtonsoft.Json.JsonProperty("legalCondition", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public LegalCondition LegalCondition { get; set; }
    
        /// <summary>Contains the load or the effective load limitation given by the product on the vehicle that is relevant for vehicle routing.</summary>
        [Newtonsoft.Json.JsonProperty("load", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public Load Load { get; set; }
    
        /// <summary>Contains the speed profile of the vehicle that is relevant for vehicle routing.</summary>
        [Newtonsoft.Json.JsonProperty("speeds", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public Speeds Speeds { get; set; }
    
        /// <summary>Specifies which drive type is assigned to the axle of the traction unit. This parameter only\nworks with a combination of all axle-driven tires.\n- Axle configuration 4x2 = TWO_WHEEL_DRIVE\n- Axle configuration 6x2 = TWO_WHEEL_DRIVE\n- Axle configuration 6x4 = FOUR_WHEEL_DRIVE</summary>
        [Newtonsoft.Json.JsonProperty("driveType", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public DriveType? DriveType { get; set; }
    
        /// <summary>The year of manufacture is used to determine whether the vehicle is a classic or an electro vehicle.</summary>
        [Newtonsoft.Json.JsonProperty("yearOfManufacture", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? YearOfManufacture { get; set; }
    
        /// <summary>The number of passengers that can be transported by the vehicle.</summary>
        [Newtonsoft.Json.JsonProperty("numberOfPassengers", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? NumberOfPassengers { get; set; }
    
        /// <summary>Number of trailers that will be attached. This parameter is solely provided for the use at highway border crossings, since some countries charge extra fees for trailers.</summary>
        [Newtonsoft.Json.JsonProperty("numberOfTrailers", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? NumberOfTrailers { get; set; }
    
        /// <summary>The route types the driver prefers for this vehicle profile.\nPreferred road segments will be placed on fast-to-medium-fast driving streets.\nThe input value must be a comma separated list without whitespace of the following\nroad classifications:\n- MOTORWAY\n- TRUNK_ROAD\n- B_ROAD\n- MAIN_ROAD\n- LOCAL_ROAD\nIf this information is omitted, appropriate default values will be presumed for this\nvehicle profile. The default values might differ depending on the type of the profile.</summary>
        [Newtonsoft.Json.JsonProperty("preferredRouteTypes", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string PreferredRouteTypes { get; set; }
    
        /// <summary>The route types the driver can use with this vehicle profile without any limitation.\nRoad segments that are allowed but not preferred as well as highly-restricted should\nnot be placed on fast-to-medium-fast driving streets.\nThe input value must be a comma separated list without whitespace of the following\nroad classifications:\n- MOTORWAY\n- TRUNK_ROAD\n- B_ROAD\n- MAIN_ROAD\n- LOCAL_ROAD\nIf this information is omitted, appropriate default values will be presumed for this\nvehicle profile. The default values might differ depending on the type of the profile.</summary>
        [Newtonsoft.Json.JsonProperty("unrestrictedRouteTypes", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string UnrestrictedRouteTypes { get; set; }
    
        /// <summary>The route types the driver can use with this vehicle profile if it is necessary.\nRestricted roads should not be placed on fast-to-medium-fast driving streets.\nThe input value must be a comma separated list without whitespace of the following\nroad classifications:\n- MOTORWAY\n- TRUNK_ROAD\n- B_ROAD\n- MAIN_ROAD\n- LOCAL_ROAD\nIf this information is omitted, appropriate default values will be presumed for this\nvehicle profile. The default values might differ depending on the type of the profile.</summary>
        [Newtonsoft.Json.JsonProperty("restrictedRouteTypes", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string RestrictedRouteTypes { get; set; }
    
        /// <summary>The route types the driver should only use in a highly-restricted case with this vehicle profile.\nHighly-restricted roads should not be placed on fast-to-medium-fast driving streets.\nThe input value must be a comma separated list without whitespace of the following\nroad classifications:\n- MOTORWAY\n- TRUNK_ROAD\n- B_ROAD\n- MAIN_ROAD\n- LOCAL_ROAD\nIf this information is omitted, appropriate default values will be presumed for this\nvehicle profile. The default values might differ depending on the type of the profile.</summary>
        [Newtonsoft.Json.JsonProperty("highlyRestrictedRouteTypes", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string HighlyRestrictedRouteTypes { get; set; }
    
        /// <summary>The route types the driver can not use with this vehicle profile.\nProhibited roads should not be placed on a fast-to-medium-fast driving streets.\nThe input value must be a comma separated list without whitespace of the following\nroad classifications:\n- MOTORWAY\n- TRUNK_ROAD\n- B_ROAD\n- MAIN_ROAD\n- LOCAL_ROAD\nIf this information is omitted, appropriate default values will be presumed for this\nvehicle profile. The default values might differ depending on the type of the profile.</summary>
        [Newtonsoft.Json.JsonProperty("prohibitedRouteTypes", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string ProhibitedRouteTypes { get; set; }
    
        /// <summary>An open specification of electronic toll collection subscriptions\navailable for the vehicle. The subscriptions as a comma separated list without\nwhitespace.\n- FR_INTL\n- BE_LEZ\n- BE_MYW\n- BE_LEZSD\nFor example, 'BE_MYW', 'FR_INTL,BE_LEZSD'.</summary>
        [Newtonsoft.Json.JsonProperty("electronicTollCollectionSubscriptions", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string ElectronicTollCollectionSubscriptions { get; set; }
    }

}
