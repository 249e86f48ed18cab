namespace CYRINO.XServer.Client
{

#pragma warning disable 108 // Disable "CS0108 '{derivedDto}.ToJson()' hides inherited member '{dtoBase}.ToJson()'. Use the new keyword if hiding was intended."
#pragma warning disable 114 // Disable "CS0114 '{derivedDto}.RaisePropertyChanged(String)' hides inherited member 'dtoBase.RaisePropertyChanged(String)'. To make the current member override that implementation, add the override keyword. Otherwise add the new keyword."
#pragma warning disable 472 // Disable "CS0472 The result of the expression is always 'false' since a value of type 'Int32' is never equal to 'null' of type 'Int32?'
#pragma warning disable 612 // Disable "CS0612 '...' is obsolete"
#pragma warning disable 1573 // Disable "CS1573 Parameter '...' has no matching param tag in the XML comment for ...
#pragma warning disable 1591 // Disable "CS1591 Missing XML comment for publicly visible type or member ..."

    using System = global::System;

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class EmissionValues_HBEFA_3_2 : EmissionValues
    {
        [Newtonsoft.Json.JsonProperty("valueScenarioType", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public CYRINO.XServer.Client.EmissionValueScenarioType_HBEFA_3_2 ValueScenarioType { get; set; }
        
        [Newtonsoft.Json.JsonProperty("fuelConsumption", Required = Newtonsoft.Json.Required.Always)]
        public double FuelConsumption { get; set; }
        
        [Newtonsoft.Json.JsonProperty("hydrocarbons", Required = Newtonsoft.Json.Required.Always)]
        public double Hydrocarbons { get; set; }
        
        [Newtonsoft.Json.JsonProperty("methane", Required = Newtonsoft.Json.Required.Always)]
        public double Methane { get; set; }
        
        [Newtonsoft.Json.JsonProperty("hydrocarbonsExceptMethane", Required = Newtonsoft.Json.Required.Always)]
        public double HydrocarbonsExceptMethane { get; set; }
        
        [Newtonsoft.Json.JsonProperty("carbonMonoxide", Required = Newtonsoft.Json.Required.Always)]
        public double CarbonMonoxide { get; set; }
        
        [Newtonsoft.Json.JsonProperty("carbonDioxide", Required = Newtonsoft.Json.Required.Always)]
        public double CarbonDioxide { get; set; }
        
        [Newtonsoft.Json.JsonProperty("fossilCarbonDioxide", Required = Newtonsoft.Json.Required.Always)]
        public double FossilCarbonDioxide { get; set; }
        
        [Newtonsoft.Json.JsonProperty("sulphurDioxide", Required = Newtonsoft.Json.Required.Always)]
        public double SulphurDioxide { get; set; }
        
        [Newtonsoft.Json.JsonProperty("nitrogenOxides", Required = Newtonsoft.Json.Required.Always)]
        public double NitrogenOxides { get; set; }
        
        [Newtonsoft.Json.JsonProperty("nitrogenDioxide", Required = Newtonsoft.Json.Required.Always)]
        public double NitrogenDioxide { get; set; }
        
        [Newtonsoft.Json.JsonProperty("nitrousOxide", Required = Newtonsoft.Json.Required.Always)]
        public double NitrousOxide { get; set; }
        
        [Newtonsoft.Json.JsonProperty("ammonia", Required = Newtonsoft.Json.Required.Always)]
        public double Ammonia { get; set; }
        
        [Newtonsoft.Json.JsonProperty("benzene", Required = Newtonsoft.Json.Required.Always)]
        public double Benzene { get; set; }
        
        [Newtonsoft.Json.JsonProperty("particles", Required = Newtonsoft.Json.Required.Always)]
        public double Particles { get; set; }
        
        [Newtonsoft.Json.JsonProperty("numberOfParticles", Required = Newtonsoft.Json.Required.Always)]
        public double NumberOfParticles { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class EmissionValues_HBEFA_4 : EmissionValues
    {
        [Newtonsoft.Json.JsonProperty("valueScenarioType", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public CYRINO.XServer.Client.EmissionValueScenarioType_HBEFA_4 ValueScenarioType { get; set; }
        
        [Newtonsoft.Json.JsonProperty("fuelConsumption", Required = Newtonsoft.Json.Required.Always)]
        public double FuelConsumption { get; set; }
        
        [Newtonsoft.Json.JsonProperty("energyConsumption", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public double? EnergyConsumption { get; set; }
        
        [Newtonsoft.Json.JsonProperty("hydrocarbons", Required = Newtonsoft.Json.Required.Always)]
        public double Hydrocarbons { get; set; }
        
        [Newtonsoft.Json.JsonProperty("methane", Required = Newtonsoft.Json.Required.Always)]
        public double Methane { get; set; }
        
        [Newtonsoft.Json.JsonProperty("hydrocarbonsExceptMethane", Required = Newtonsoft.Json.Required.Always)]
        public double HydrocarbonsExceptMethane { get; set; }
        
        [Newtonsoft.Json.JsonProperty("carbonMonoxide", Required = Newtonsoft.Json.Required.Always)]
        public double CarbonMonoxide { get; set; }
        
        [Newtonsoft.Json.JsonProperty("carbonDioxide", Required = Newtonsoft.Json.Required.Always)]
        public double CarbonDioxide { get; set; }
        
        [Newtonsoft.Json.JsonProperty("fossilCarbonDioxide", Required = Newtonsoft.Json.Required.Always)]
        public double FossilCarbonDioxide { get; set; }
        
        [Newtonsoft.Json.JsonProperty("sulphurDioxide", Required = Newtonsoft.Json.Required.Always)]
        public double SulphurDioxide { get; set; }
        
        [Newtonsoft.Json.JsonProperty("nitrogenOxides", Required = Newtonsoft.Json.Required.Always)]
        public double NitrogenOxides { get; set; }
        
        [Newtonsoft.Json.JsonProperty("nitrogenDioxide", Required = Newtonsoft.Json.Required.Always)]
        public double NitrogenDioxide { get; set; }
        
        [Newtonsoft.Json.JsonProperty("nitrousOxide", Required = Newtonsoft.Json.Required.Always)]
        public double NitrousOxide { get; set; }
        
        [Newtonsoft.Json.JsonProperty("ammonia", Required = Newtonsoft.Json.Required.Always)]
        public double Ammonia { get; set; }
        
        [Newtonsoft.Json.JsonProperty("benzene", Required = Newtonsoft.Json.Required.Always)]
        public double Benzene { get; set; }
        
        [Newtonsoft.Json.JsonProperty("particles", Required = Newtonsoft.Json.Required.Always)]
        public double Particles { get; set; }
        
        [Newtonsoft.Json.JsonProperty("numberOfParticles", Required = Newtonsoft.Json.Required.Always)]
        public double NumberOfParticles { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class EmissionValues_ISO14083_2022 : EmissionValues
    {
        [Newtonsoft.Json.JsonProperty("valueScenarioType", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public CYRINO.XServer.Client.EmissionValueScenarioType_ISO14083_2022 ValueScenarioType { get; set; }
        
        /// <summary>
        /// in litres
        /// </summary>
        [Newtonsoft.Json.JsonProperty("fuelConsumption", Required = Newtonsoft.Json.Required.Always)]
        public double FuelConsumption { get; set; }
        
        /// <summary>
        /// in kWh
        /// </summary>
        [Newtonsoft.Json.JsonProperty("electricityConsumption", Required = Newtonsoft.Json.Required.Always)]
        public double ElectricityConsumption { get; set; }
        
        /// <summary>
        /// in MJ
        /// </summary>
        [Newtonsoft.Json.JsonProperty("energyUseTankToWheel", Required = Newtonsoft.Json.Required.Always)]
        public double EnergyUseTankToWheel { get; set; }
        
        /// <summary>
        /// in MJ
        /// </summary>
        [Newtonsoft.Json.JsonProperty("energyUseWellToWheel", Required = Newtonsoft.Json.Required.Always)]
        public double EnergyUseWellToWheel { get; set; }
        
        /// <summary>
        /// in g
        /// </summary>
        [Newtonsoft.Json.JsonProperty("co2eTankToWheel", Required = Newtonsoft.Json.Required.Always)]
        public double Co2eTankToWheel { get; set; }
        
        /// <summary>
        /// in g
        /// </summary>
        [Newtonsoft.Json.JsonProperty("co2eWellToWheel", Required = Newtonsoft.Json.Required.Always)]
        public double Co2eWellToWheel { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class EmissionValues_ISO14083_2023 : EmissionValues
    {
        [Newtonsoft.Json.JsonProperty("valueScenarioType", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public CYRINO.XServer.Client.EmissionValueScenarioType_ISO14083_2023 ValueScenarioType { get; set; }
        
        /// <summary>
        /// in litres
        /// </summary>
        [Newtonsoft.Json.JsonProperty("fuelConsumption", Required = Newtonsoft.Json.Required.Always)]
        public double FuelConsumption { get; set; }
        
        /// <summary>
        /// in kWh
        /// </summary>
        [Newtonsoft.Json.JsonProperty("electricityConsumption", Required = Newtonsoft.Json.Required.Always)]
        public double ElectricityConsumption { get; set; }
        
        /// <summary>
        /// in MJ
        /// </summary>
        [Newtonsoft.Json.JsonProperty("energyUseTankToWheel", Required = Newtonsoft.Json.Required.Always)]
        public double EnergyUseTankToWheel { get; set; }
        
        /// <summary>
        /// in MJ
        /// </summary>
        [Newtonsoft.Json.JsonProperty("energyUseWellToWheel", Required = Newtonsoft.Json.Required.Always)]
        public double EnergyUseWellToWheel { get; set; }
        
        /// <summary>
        /// in g
        /// </summary>
        [Newtonsoft.Json.JsonProperty("co2eTankToWheel", Required = Newtonsoft.Json.Required.Always)]
        public double Co2eTankToWheel { get; set; }
        
        /// <summary>
        /// in g
        /// </summary>
        [Newtonsoft.Json.JsonProperty("co2eWellToWheel", Required = Newtonsoft.Json.Required.Always)]
        public double Co2eWellToWheel { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class EncodedGeometry
    {
        [Newtonsoft.Json.JsonProperty("plain", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public Geometry Plain { get; set; }
        
        [Newtonsoft.Json.JsonProperty("wkb", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public byte[] Wkb { get; set; }
        
        [Newtonsoft.Json.JsonProperty("wkt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public string Wkt { get; set; }
        
        [Newtonsoft.Json.JsonProperty("kml", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public CYRINO.XServer.Client.KML Kml { get; set; }
        
        [Newtonsoft.Json.JsonProperty("geoJSON", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public string GeoJSON { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class Engine
    {
        [Newtonsoft.Json.JsonProperty("engineType", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public CYRINO.XServer.Client.EngineType? EngineType { get; set; }
        
        [Newtonsoft.Json.JsonProperty("cylinderCapacity", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public int? CylinderCapacity { get; set; }
        
        [Newtonsoft.Json.JsonProperty("fuelType", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public CYRINO.XServer.Client.FuelType? FuelType { get; set; }
        
        [Newtonsoft.Json.JsonProperty("electricityType", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public CYRINO.XServer.Client.ElectricityType? ElectricityType { get; set; }
        
        [Newtonsoft.Json.JsonProperty("bioFuelRatio", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public double? BioFuelRatio { get; set; }
        
        [Newtonsoft.Json.JsonProperty("hybridRatio", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public double? HybridRatio { get; set; }
        
        [Newtonsoft.Json.JsonProperty("dualFuelRatio", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public double? DualFuelRatio { get; set; }
        
        [Newtonsoft.Json.JsonProperty("fuelConsumption", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public double? FuelConsumption { get; set; }
        
        [Newtonsoft.Json.JsonProperty("electricityConsumption", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public double? ElectricityConsumption { get; set; }
        
        [Newtonsoft.Json.JsonProperty("consumptionFactorsPerSpeed", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public System.Collections.Generic.ICollection<CYRINO.XServer.Client.ConsumptionFactorAtSpeed> ConsumptionFactorsPerSpeed { get; set; }
        
        [Newtonsoft.Json.JsonProperty("emissionTechnology", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public CYRINO.XServer.Client.EmissionTechnology? EmissionTechnology { get; set; }
        
        [Newtonsoft.Json.JsonProperty("particleFilterInstalled", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public bool? ParticleFilterInstalled { get; set; }
        
        [Newtonsoft.Json.JsonProperty("particleReductionClass", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public CYRINO.XServer.Client.ParticleReductionClass? ParticleReductionClass { get; set; }
        
        [Newtonsoft.Json.JsonProperty("emissionStandardEU", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public CYRINO.XServer.Client.EmissionStandardEU? EmissionStandardEU { get; set; }
        
        [Newtonsoft.Json.JsonProperty("emissionStandardAustralia", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public CYRINO.XServer.Client.EmissionStandardAustralia? EmissionStandardAustralia { get; set; }
        
        /// <summary>
        /// Defines the low emission zone types.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("lowEmissionZoneTypes", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public string LowEmissionZoneTypes { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class Environment
    {
        [Newtonsoft.Json.JsonProperty("operatingSystem", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        public string OperatingSystem { get; set; }
        
        [Newtonsoft.Json.JsonProperty("cpuArchitecture", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        public string CpuArchitecture { get; set; }
        
        [Newtonsoft.Json.JsonProperty("numberOfProcessors", Required = Newtonsoft.Json.Required.Always)]
        public int NumberOfProcessors { get; set; }
        
        [Newtonsoft.Json.JsonProperty("hostName", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        public string HostName { get; set; }
    }

    /// <summary>
    /// Estimates a DistanceMatrixResponse that was received from a different API XRouter Configuration call.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class EstimateByReferenceMatrix : DistanceMode
    {
        [Newtonsoft.Json.JsonProperty("id", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        public string Id { get; set; }
        
        [Newtonsoft.Json.JsonProperty("referenceLocationMappings", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public System.Collections.Generic.ICollection<CYRINO.XServer.Client.ReferenceLocationMapping> ReferenceLocationMappings { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class ExactTimeConsiderationAtArrival : TimeConsideration
    {
        [Newtonsoft.Json.JsonProperty("referenceTime", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public System.DateTimeOffset? ReferenceTime { get; set; }
        
        [Newtonsoft.Json.JsonProperty("simplifiedRouteCalculation", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public bool? SimplifiedRouteCalculation { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class ExactTimeConsiderationAtStart : TimeConsideration
    {
        [Newtonsoft.Json.JsonProperty("referenceTime", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public System.DateTimeOffset? ReferenceTime { get; set; }
        
        [Newtonsoft.Json.JsonProperty("simplifiedRouteCalculation", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public bool? SimplifiedRouteCalculation { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class ExchangeRates
    {
        [Newtonsoft.Json.JsonProperty("baseCurrency", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        public string BaseCurrency { get; set; }
        
        [Newtonsoft.Json.JsonProperty("rates", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public System.Collections.Generic.ICollection<CYRINO.XServer.Client.ExchangeRate> Rates { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class ExecutionState
    {
        [Newtonsoft.Json.JsonProperty("vehicleId", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        public string VehicleId { get; set; }
        
        [Newtonsoft.Json.JsonProperty("currentTime", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        public System.DateTimeOffset CurrentTime { get; set; }
        
        [Newtonsoft.Json.JsonProperty("workLogbookSummary", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public CYRINO.XServer.Client.WorkLogbookSummary WorkLogbookSummary { get; set; }
        
        [Newtonsoft.Json.JsonProperty("vehiclePosition", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required]
        public CYRINO.XServer.Client.VehiclePosition VehiclePosition { get; set; } = new CYRINO.XServer.Client.VehiclePosition();
    }

    /// <summary>
    /// Request to modify (add or remove) start, destination or both types of locations in the routing graph
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class ExtendDistanceMatrixRequest : UpdateDistanceMatrixRequest
    {
        [Newtonsoft.Json.JsonProperty("startLocations", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public System.Collections.Generic.ICollection<CYRINO.XServer.Client.RouteLocation> StartLocations { get; set; }
        
        [Newtonsoft.Json.JsonProperty("destinationLocations", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public System.Collections.Generic.ICollection<CYRINO.XServer.Client.RouteLocation> DestinationLocations { get; set; }
    }

    /// <summary>
    /// Request to modify (add or remove) start, destination or both types of locations in the routing graph including contents
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class ExtendDistanceMatrixWithContentsRequest : UpdateDistanceMatrixRequest
    {
        [Newtonsoft.Json.JsonProperty("startLocations", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public System.Collections.Generic.ICollection<CYRINO.XServer.Client.RouteLocation> StartLocations { get; set; }
        
        [Newtonsoft.Json.JsonProperty("destinationLocations", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public System.Collections.Generic.ICollection<CYRINO.XServer.Client.RouteLocation> DestinationLocations { get; set; }
        
        [Newtonsoft.Json.JsonProperty("contents", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required]
        public CYRINO.XServer.Client.DistanceMatrixContents Contents { get; set; } = new CYRINO.XServer.Client.DistanceMatrixContents();
    }

    /// <summary>
    /// https://opensource.ieee.org/2941/LTS-BasicDataTypes/-/wikis/GeoJSON#featuredescription
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class FeatureDescription
    {
        [Newtonsoft.Json.JsonProperty("attributes", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public System.Collections.Generic.ICollection<CYRINO.XServer.Client.KeyValuePair> Attributes { get; set; }
        
        /// <summary>
        /// Timestamp or a time interval formatted according to ISO 8601
        /// </summary>
        [Newtonsoft.Json.JsonProperty("timeDomain", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public string TimeDomain { get; set; }
    }
}

#pragma warning restore 1591
