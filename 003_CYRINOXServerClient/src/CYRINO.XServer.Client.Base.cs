namespace CYRINO.XServer.Client
{
    using System = global::System;

    [Newtonsoft.Json.JsonConverter(typeof(JsonInheritanceConverter), "$type")]
    [JsonInheritance("CoverLocationsRequest", typeof(CoverLocationsRequest))]
    [JsonInheritance("OptimizeVisitSequenceRequest", typeof(OptimizeVisitSequenceRequest))]
    [JsonInheritance("PlanClustersRequest", typeof(PlanClustersRequest))]
    [JsonInheritance("PlanVisitsRequest", typeof(PlanVisitsRequest))]
    [JsonInheritance("CreateContentSnapshotRequest", typeof(CreateContentSnapshotRequest))]
    [JsonInheritance("CreateFeatureLayerRequest", typeof(CreateFeatureLayerRequest))]
    [JsonInheritance("DeleteContentSnapshotRequest", typeof(DeleteContentSnapshotRequest))]
    [JsonInheritance("DeleteFeatureLayerRequest", typeof(DeleteFeatureLayerRequest))]
    [JsonInheritance("DeleteHighPerformanceRoutingNetworkRequest", typeof(DeleteHighPerformanceRoutingNetworkRequest))]
    [JsonInheritance("SegmentsRequest", typeof(SegmentsRequest))]
    [JsonInheritance("TimeZoneRequest", typeof(TimeZoneRequest))]
    [JsonInheritance("ListContentSnapshotsRequest", typeof(ListContentSnapshotsRequest))]
    [JsonInheritance("ListFeatureLayersRequest", typeof(ListFeatureLayersRequest))]
    [JsonInheritance("ListHighPerformanceRoutingNetworksRequest", typeof(ListHighPerformanceRoutingNetworksRequest))]
    [JsonInheritance("CreateHighPerformanceRoutingNetworkRequest", typeof(CreateHighPerformanceRoutingNetworkRequest))]
    [JsonInheritance("CreateDistanceMatrixRequest", typeof(CreateDistanceMatrixRequest))]
    [JsonInheritance("DeleteDistanceMatrixRequest", typeof(DeleteDistanceMatrixRequest))]
    [JsonInheritance("GetDistanceMatrixRequest", typeof(GetDistanceMatrixRequest))]
    [JsonInheritance("ListDistanceMatricesRequest", typeof(ListDistanceMatricesRequest))]
    [JsonInheritance("UpdateDistanceMatrixRequest", typeof(UpdateDistanceMatrixRequest))]
    [JsonInheritance("PackBinsRequest", typeof(PackBinsRequest))]
    [JsonInheritance("SearchLocationsRequest", typeof(SearchLocationsRequest))]
    [JsonInheritance("SearchLocationsBulkRequest", typeof(SearchLocationsBulkRequest))]
    [JsonInheritance("MapRequest", typeof(MapRequest))]
    [JsonInheritance("MatchPositionsRequest", typeof(MatchPositionsRequest))]
    [JsonInheritance("MatchTrackRequest", typeof(MatchTrackRequest))]
    [JsonInheritance("ReachableAreasRequest", typeof(ReachableAreasRequest))]
    [JsonInheritance("ReachableLocationsRequest", typeof(ReachableLocationsRequest))]
    [JsonInheritance("RouteRequest", typeof(RouteRequest))]
    [JsonInheritance("ProfileRequest", typeof(ProfileRequest))]
    [JsonInheritance("StopDeleteRequest", typeof(StopDeleteRequest))]
    [JsonInheritance("DataInformationRequest", typeof(DataInformationRequest))]
    [JsonInheritance("RuntimeInformationRequest", typeof(RuntimeInformationRequest))]
    [JsonInheritance("ServerConfigurationRequest", typeof(ServerConfigurationRequest))]
    [JsonInheritance("ChangeToursRequest", typeof(ChangeToursRequest))]
    [JsonInheritance("ToursInExecutionRequest", typeof(ToursInExecutionRequest))]
    [JsonInheritance("FindChangeToursProposalsRequest", typeof(FindChangeToursProposalsRequest))]
    [JsonInheritance("PlanToursRequest", typeof(PlanToursRequest))]
    [JsonInheritance("CreateAndGetDistanceMatrixRequest", typeof(CreateAndGetDistanceMatrixRequest))]
    [JsonInheritance("ExtendDistanceMatrixRequest", typeof(ExtendDistanceMatrixRequest))]
    [JsonInheritance("ExtendDistanceMatrixWithContentsRequest", typeof(ExtendDistanceMatrixWithContentsRequest))]
    [JsonInheritance("GetDistanceMatrixByLocationsRequest", typeof(GetDistanceMatrixByLocationsRequest))]
    [JsonInheritance("GetDistanceMatrixByRelationsRequest", typeof(GetDistanceMatrixByRelationsRequest))]
    [JsonInheritance("ImportDistanceMatrixRequest", typeof(ImportDistanceMatrixRequest))]
    [JsonInheritance("SearchByAddressBulkRequest", typeof(SearchByAddressBulkRequest))]
    [JsonInheritance("SearchByAddressRequest", typeof(SearchByAddressRequest))]
    [JsonInheritance("SearchByPositionBulkRequest", typeof(SearchByPositionBulkRequest))]
    [JsonInheritance("SearchByPositionRequest", typeof(SearchByPositionRequest))]
    [JsonInheritance("SearchByTextBulkRequest", typeof(SearchByTextBulkRequest))]
    [JsonInheritance("SearchByTextRequest", typeof(SearchByTextRequest))]
    [JsonInheritance("SegmentsByCoordinateRequest", typeof(SegmentsByCoordinateRequest))]
    [JsonInheritance("SegmentsByIdRequest", typeof(SegmentsByIdRequest))]
    [JsonInheritance("SegmentsByIntersectingPolylineRequest", typeof(SegmentsByIntersectingPolylineRequest))]
    [JsonInheritance("SegmentsBySurroundingPolygonRequest", typeof(SegmentsBySurroundingPolygonRequest))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class RequestBase
    {
        [Newtonsoft.Json.JsonPropertyAttribute("scope", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Scope { get; set; }
    
        [Newtonsoft.Json.JsonPropertyAttribute("storedProfile", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string StoredProfile { get; set; }
    
        [Newtonsoft.Json.JsonPropertyAttribute("requestProfile", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public RequestProfile RequestProfile { get; set; }
    
        [Newtonsoft.Json.JsonPropertyAttribute("coordinateFormat", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CoordinateFormat { get; set; }
    
        [Newtonsoft.Json.JsonPropertyAttribute("geometryOptions", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public GeometryOptions GeometryOptions { get; set; }
    
        [Newtonsoft.Json.JsonPropertyAttribute("timeouts", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public Timeouts Timeouts { get; set; }
    
        [Newtonsoft.Json.JsonPropertyAttribute("userLogs", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<string> UserLogs { get; set; }
    
    }
    
    [Newtonsoft.Json.JsonConverter(typeof(JsonInheritanceConverter), "$type")]
    [JsonInheritance("TimeZoneResponse", typeof(TimeZoneResponse))]
    [JsonInheritance("LocationsResponse", typeof(LocationsResponse))]
    [JsonInheritance("RouteResponse", typeof(RouteResponse))]
    [JsonInheritance("DataInformationResponse", typeof(DataInformationResponse))]
    [JsonInheritance("ProfilesResponse", typeof(ProfilesResponse))]
    [JsonInheritance("RuntimeInformation", typeof(RuntimeInformation))]
    [JsonInheritance("ClustersResponse", typeof(ClustersResponse))]
    [JsonInheritance("VisitSequenceResponse", typeof(VisitSequenceResponse))]
    [JsonInheritance("VisitsResponse", typeof(VisitsResponse))]
    [JsonInheritance("ContentSnapshotResponse", typeof(ContentSnapshotResponse))]
    [JsonInheritance("FeatureLayerResponse", typeof(FeatureLayerResponse))]
    [JsonInheritance("VoidResponse", typeof(VoidResponse))]
    [JsonInheritance("HighPerformanceRoutingNetworkResponse", typeof(HighPerformanceRoutingNetworkResponse))]
    [JsonInheritance("SegmentsResponse", typeof(SegmentsResponse))]
    [JsonInheritance("ContentSnapshotsListResponse", typeof(ContentSnapshotsListResponse))]
    [JsonInheritance("FeatureLayersListResponse", typeof(FeatureLayersListResponse))]
    [JsonInheritance("HighPerformanceRoutingNetworksListResponse", typeof(HighPerformanceRoutingNetworksListResponse))]
    [JsonInheritance("DistanceMatrixResponse", typeof(DistanceMatrixResponse))]
    [JsonInheritance("DistanceMatrixListResponse", typeof(DistanceMatrixListResponse))]
    [JsonInheritance("PackedBinsResponse", typeof(PackedBinsResponse))]
    [JsonInheritance("LocationsBulkResponse", typeof(LocationsBulkResponse))]
    [JsonInheritance("MapResponse", typeof(MapResponse))]
    [JsonInheritance("TrackResponse", typeof(TrackResponse))]
    [JsonInheritance("PositionsResponse", typeof(PositionsResponse))]
    [JsonInheritance("ReachableAreasResponse", typeof(ReachableAreasResponse))]
    [JsonInheritance("ReachableLocationsResponse", typeof(ReachableLocationsResponse))]
    [JsonInheritance("ProfileResponse", typeof(ProfileResponse))]
    [JsonInheritance("ServerConfigurationResponse", typeof(ServerConfigurationResponse))]
    [JsonInheritance("ToursResponse", typeof(ToursResponse))]
    [JsonInheritance("ChangeToursProposalsResponse", typeof(ChangeToursProposalsResponse))]
    [JsonInheritance("TileResponse", typeof(TileResponse))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class ResponseBase
    {
        [Newtonsoft.Json.JsonPropertyAttribute("resultLimitations", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<ResultLimitation> ResultLimitations { get; set; }

    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class RequestDeletedFault : RejectedRequestFault
    {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class RequestInformation
    {
        [Newtonsoft.Json.JsonPropertyAttribute("key", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.RequiredAttribute(AllowEmptyStrings = true)]
        public string Key { get; set; }
    
        [Newtonsoft.Json.JsonPropertyAttribute("value", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.RequiredAttribute(AllowEmptyStrings = true)]
        public string Value { get; set; }
    
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class RequestTimedOutFault : RejectedRequestFault
    {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    [Newtonsoft.Json.JsonConverter(typeof(JsonInheritanceConverter), "$type")]
    [JsonInheritance("CountryFallbackLimitation", typeof(CountryFallbackLimitation))]
    [JsonInheritance("CountryIgnoredLimitation", typeof(CountryIgnoredLimitation))]
    [JsonInheritance("DeprecatedParameterLimitation", typeof(DeprecatedParameterLimitation))]
    [JsonInheritance("ElevationsNotAvailableLimitation", typeof(ElevationsNotAvailableLimitation))]
    [JsonInheritance("ExchangeRatesNotProvidedLimitation", typeof(ExchangeRatesNotProvidedLimitation))]
    [JsonInheritance("FeatureLayerMatchLimitation", typeof(FeatureLayerMatchLimitation))]
    [JsonInheritance("FeatureLayerNotAvailableLimitation", typeof(FeatureLayerNotAvailableLimitation))]
    [JsonInheritance("FeatureNotAvailableLimitation", typeof(FeatureNotAvailableLimitation))]
    [JsonInheritance("FeatureNotLicensedLimitation", typeof(FeatureNotLicensedLimitation))]
    [JsonInheritance("GeographicRestrictionsIgnoredLimitation", typeof(GeographicRestrictionsIgnoredLimitation))]
    [JsonInheritance("HeadingIgnoredLimitation", typeof(HeadingIgnoredLimitation))]
    [JsonInheritance("HeadingToleranceIgnoredLimitation", typeof(HeadingToleranceIgnoredLimitation))]
    [JsonInheritance("HighPerformanceRoutingNetworkAlreadyAvailableLimitation", typeof(HighPerformanceRoutingNetworkAlreadyAvailableLimitation))]
    [JsonInheritance("IgnoredParameterLimitation", typeof(IgnoredParameterLimitation))]
    [JsonInheritance("IntermediateResponseLimitation", typeof(IntermediateResponseLimitation))]
    [JsonInheritance("NoValidInsertionPositionsFoundLimitation", typeof(NoValidInsertionPositionsFoundLimitation))]
    [JsonInheritance("ObjectNotStoredLimitation", typeof(ObjectNotStoredLimitation))]
    [JsonInheritance("ParameterIgnoredLimitation", typeof(ParameterIgnoredLimitation))]
    [JsonInheritance("ParameterInconsistencyLimitation", typeof(ParameterInconsistencyLimitation))]
    [JsonInheritance("SideOfStreetRestrictionIgnoredLimitation", typeof(SideOfStreetRestrictionIgnoredLimitation))]
    [JsonInheritance("SubdivisionFallbackLimitation", typeof(SubdivisionFallbackLimitation))]
    [JsonInheritance("TimeDependentContentIgnoredLimitation", typeof(TimeDependentContentIgnoredLimitation))]
    [JsonInheritance("TooManyInputWordsLimitation", typeof(TooManyInputWordsLimitation))]
    [JsonInheritance("UTCOffsetAmbigiousLimitation", typeof(UTCOffsetAmbigiousLimitation))]
    [JsonInheritance("UTCOffsetNotDeterminableLimitation", typeof(UTCOffsetNotDeterminableLimitation))]
    [JsonInheritance("UnspecifiedMapDataLimitation", typeof(UnspecifiedMapDataLimitation))]
    [JsonInheritance("VehicleNotSupportedForEmissionsLimitation", typeof(VehicleNotSupportedForEmissionsLimitation))]
    [JsonInheritance("WaypointNotLinkedLimitation", typeof(WaypointNotLinkedLimitation))]
    public class ResultLimitation
    {
        [Newtonsoft.Json.JsonProperty("message", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        public string Message { get; set; }
    
        [Newtonsoft.Json.JsonProperty("hint", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Hint { get; set; }
    
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class RoadAttributes
    {
        [Newtonsoft.Json.JsonProperty("prohibited", Required = Newtonsoft.Json.Required.Always)]
        public bool Prohibited { get; set; }
    
        [Newtonsoft.Json.JsonProperty("toll", Required = Newtonsoft.Json.Required.Always)]
        public bool Toll { get; set; }
    
        [Newtonsoft.Json.JsonProperty("urban", Required = Newtonsoft.Json.Required.Always)]
        public bool Urban { get; set; }
    
        [Newtonsoft.Json.JsonProperty("residentsOnly", Required = Newtonsoft.Json.Required.Always)]
        public bool ResidentsOnly { get; set; }
    
        [Newtonsoft.Json.JsonProperty("pedestrianZone", Required = Newtonsoft.Json.Required.Always)]
        public bool PedestrianZone { get; set; }
    
        [Newtonsoft.Json.JsonProperty("oneWay", Required = Newtonsoft.Json.Required.Always)]
        public bool OneWay { get; set; }
    
        [Newtonsoft.Json.JsonProperty("roundabout", Required = Newtonsoft.Json.Required.Always)]
        public bool Roundabout { get; set; }
    
        [Newtonsoft.Json.JsonProperty("ramp", Required = Newtonsoft.Json.Required.Always)]
        public bool Ramp { get; set; }
    
        [Newtonsoft.Json.JsonProperty("bridge", Required = Newtonsoft.Json.Required.Always)]
        public bool Bridge { get; set; }
    
        [Newtonsoft.Json.JsonProperty("tunnel", Required = Newtonsoft.Json.Required.Always)]
        public bool Tunnel { get; set; }
    
        [Newtonsoft.Json.JsonProperty("deliveryOnly", Required = Newtonsoft.Json.Required.Always)]
        public bool DeliveryOnly { get; set; }
    
        [Newtonsoft.Json.JsonProperty("allowedForEmergency", Required = Newtonsoft.Json.Required.Always)]
        public bool AllowedForEmergency { get; set; }

        [Newtonsoft.Json.JsonProperty("lowEmissionZoneType", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string LowEmissionZoneType { get; set; }
    
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class RoadDescriptor
    {
        [Newtonsoft.Json.JsonProperty("roadNumber", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RoadNumber { get; set; }
    
        [Newtonsoft.Json.JsonProperty("roadName", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RoadName { get; set; }
    
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    [Newtonsoft.Json.JsonConverter(typeof(JsonInheritanceConverter), "$type")]
    [JsonInheritance("CombinedTransportEvent", typeof(CombinedTransportEvent))]
    [JsonInheritance("CountryEvent", typeof(CountryEvent))]
    [JsonInheritance("ManeuverEvent", typeof(ManeuverEvent))]
    [JsonInheritance("RouteViolationEvent", typeof(RouteViolationEvent))]
    [JsonInheritance("RoutingTourEvent", typeof(RoutingTourEvent))]
    [JsonInheritance("TollEvent", typeof(TollEvent))]
    [JsonInheritance("TrafficEvent", typeof(TrafficEvent))]
    [JsonInheritance("UTCOffsetEvent", typeof(UTCOffsetEvent))]
    [JsonInheritance("WaypointEvent", typeof(WaypointEvent))]
    public class RouteEvent
    {
        [Newtonsoft.Json.JsonProperty("eventType", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public RouteEventType? EventType { get; set; }
    
        [Newtonsoft.Json.JsonProperty("startsAt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTimeOffset? StartsAt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("coordinate", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public Coordinate Coordinate { get; set; }
    
        [Newtonsoft.Json.JsonProperty("nodeIndex", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? NodeIndex { get; set; }
    
        [Newtonsoft.Json.JsonProperty("distanceFromStart", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? DistanceFromStart { get; set; }
    
        [Newtonsoft.Json.JsonProperty("travelTimeFromStart", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? TravelTimeFromStart { get; set; }
    
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    [Newtonsoft.Json.JsonConverter(typeof(JsonInheritanceConverter), "$type")]
    [JsonInheritance("OffRoadRouteLocation", typeof(OffRoadRouteLocation))]
    [JsonInheritance("OnRoadRouteLocation", typeof(OnRoadRouteLocation))]
    public class RouteLocation
    {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class RouteNotFoundFault : ProcessingFault
    {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class RouteOptions
    {
        [Newtonsoft.Json.JsonPropertyAttribute("timeConsideration", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public TimeConsideration TimeConsideration { get; set; }
    
        [Newtonsoft.Json.JsonPropertyAttribute("contentSnapshotId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ContentSnapshotId { get; set; }
    
        [Newtonsoft.Json.JsonPropertyAttribute("highPerformanceRoutingNetworkId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string HighPerformanceRoutingNetworkId { get; set; }
    
        [Newtonsoft.Json.JsonPropertyAttribute("geographicRestrictions", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public GeographicRestrictions GeographicRestrictions { get; set; }
    
        [Newtonsoft.Json.JsonPropertyAttribute("polylineOptions", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public PolylineOptions PolylineOptions { get; set; }
    
        [Newtonsoft.Json.JsonPropertyAttribute("emissionOptions", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public EmissionOptions EmissionOptions { get; set; }
    
        [Newtonsoft.Json.JsonPropertyAttribute("effectiveFuelConsumption", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public EffectiveFuelConsumption EffectiveFuelConsumption { get; set; }
    
        [Newtonsoft.Json.JsonPropertyAttribute("tollOptions", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public TollOptions TollOptions { get; set; }
    
        [Newtonsoft.Json.JsonPropertyAttribute("routingType", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public RoutingType? RoutingType { get; set; }
    
        [Newtonsoft.Json.JsonPropertyAttribute("tourRestrictions", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public RoutingTourRestrictions TourRestrictions { get; set; }
    
        [Newtonsoft.Json.JsonPropertyAttribute("calculationCriteria", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public RouteCalculationCriteria? CalculationCriteria { get; set; }
    
        [Newtonsoft.Json.JsonPropertyAttribute("monetaryCostOptions", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public MonetaryCostOptions MonetaryCostOptions { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("binaryFeatureLayer", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string BinaryFeatureLayer { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("etaCalculationOptions", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ETACalculationOptions EtaCalculationOptions { get; set; }
    
        [Newtonsoft.Json.JsonPropertyAttribute("currency", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Currency { get; set; }
    
        [Newtonsoft.Json.JsonPropertyAttribute("exchangeRates", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ExchangeRates ExchangeRates { get; set; }

    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class RouteReport
    {
        [Newtonsoft.Json.JsonPropertyAttribute("routingType", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public RoutingType? RoutingType { get; set; }
    }
}
