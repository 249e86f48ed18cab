namespace CYRINO.XServer.Client
{
	#pragma warning disable // Disable all warnings

	using System = global::System;

	[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
	public enum TollRoadType
	{

		[System.Runtime.Serialization.EnumMember(Value = @"GENERAL")]
		GENERAL = 0,
        
		[System.Runtime.Serialization.EnumMember(Value = @"CITY")]
		CITY = 1,
        
		[System.Runtime.Serialization.EnumMember(Value = @"BRIDGE")]
		BRIDGE = 2,
        
		[System.Runtime.Serialization.EnumMember(Value = @"TUNNEL")]
		TUNNEL = 3,
        
		[System.Runtime.Serialization.EnumMember(Value = @"FERRY")]
		FERRY = 4,
        
		[System.Runtime.Serialization.EnumMember(Value = @"MOUNTAIN_PASS")]
		MOUNTAIN_PASS = 5,
        
		[System.Runtime.Serialization.EnumMember(Value = @"UNSPECIFIED")]
		UNSPECIFIED = 6,

	}

	[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
	public enum TourEventType
	{

		[System.Runtime.Serialization.EnumMember(Value = @"DRIVING")]
		DRIVING = 0,
        
		[System.Runtime.Serialization.EnumMember(Value = @"SERVICE")]
		SERVICE = 1,
        
		[System.Runtime.Serialization.EnumMember(Value = @"WAITING")]
		WAITING = 2,
        
		[System.Runtime.Serialization.EnumMember(Value = @"BREAK")]
		BREAK = 3,
        
		[System.Runtime.Serialization.EnumMember(Value = @"DAILY_REST")]
		DAILY_REST = 4,
        
		[System.Runtime.Serialization.EnumMember(Value = @"TRIP_START")]
		TRIP_START = 5,
        
		[System.Runtime.Serialization.EnumMember(Value = @"TRIP_END")]
		TRIP_END = 6,
        
		[System.Runtime.Serialization.EnumMember(Value = @"TOUR_START")]
		TOUR_START = 7,
        
		[System.Runtime.Serialization.EnumMember(Value = @"TOUR_END")]
		TOUR_END = 8,

	}

	[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
	public enum TourPlanningCalculationMode
	{

		[System.Runtime.Serialization.EnumMember(Value = @"PERFORMANCE")]
		PERFORMANCE = 0,
        
		[System.Runtime.Serialization.EnumMember(Value = @"STANDARD")]
		STANDARD = 1,
        
		[System.Runtime.Serialization.EnumMember(Value = @"QUALITY")]
		QUALITY = 2,
        
		[System.Runtime.Serialization.EnumMember(Value = @"AVOID_INTERSECTIONS")]
		AVOID_INTERSECTIONS = 3,
        
		[System.Runtime.Serialization.EnumMember(Value = @"CUSTOM")]
		CUSTOM = 4,
        
		[System.Runtime.Serialization.EnumMember(Value = @"EVALUATE")]
		EVALUATE = 5,

	}

	[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
	public enum TourViolationType
	{

		[System.Runtime.Serialization.EnumMember(Value = @"PLANNING_HORIZON")]
		PLANNING_HORIZON = 0,
        
		[System.Runtime.Serialization.EnumMember(Value = @"OPERATING_INTERVAL")]
		OPERATING_INTERVAL = 1,
        
		[System.Runtime.Serialization.EnumMember(Value = @"TOUR_START_INTERVAL")]
		TOUR_START_INTERVAL = 2,
        
		[System.Runtime.Serialization.EnumMember(Value = @"OPENING_INTERVAL")]
		OPENING_INTERVAL = 3,
        
		[System.Runtime.Serialization.EnumMember(Value = @"MAXIMUM_TRAVEL_TIME_PER_TOUR")]
		MAXIMUM_TRAVEL_TIME_PER_TOUR = 4,
        
		[System.Runtime.Serialization.EnumMember(Value = @"MAXIMUM_DRIVING_TIME_PER_TOUR")]
		MAXIMUM_DRIVING_TIME_PER_TOUR = 5,
        
		[System.Runtime.Serialization.EnumMember(Value = @"REST_POSITION")]
		REST_POSITION = 6,
        
		[System.Runtime.Serialization.EnumMember(Value = @"MAXIMUM_QUANTITY_SCENARIO")]
		MAXIMUM_QUANTITY_SCENARIO = 7,
        
		[System.Runtime.Serialization.EnumMember(Value = @"VEHICLE_EQUIPMENT")]
		VEHICLE_EQUIPMENT = 8,
        
		[System.Runtime.Serialization.EnumMember(Value = @"MAXIMUM_TRAVEL_TIME_PER_DRIVER")]
		MAXIMUM_TRAVEL_TIME_PER_DRIVER = 9,
        
		[System.Runtime.Serialization.EnumMember(Value = @"MAXIMUM_DRIVING_TIME_PER_DRIVER")]
		MAXIMUM_DRIVING_TIME_PER_DRIVER = 10,
        
		[System.Runtime.Serialization.EnumMember(Value = @"TRIP_START_INTERVAL")]
		TRIP_START_INTERVAL = 11,
        
		[System.Runtime.Serialization.EnumMember(Value = @"MAXIMUM_NUMBER_OF_CUSTOMER_STOPS")]
		MAXIMUM_NUMBER_OF_CUSTOMER_STOPS = 12,
        
		[System.Runtime.Serialization.EnumMember(Value = @"CUSTOMER_STOP_POSITION_IN_TRIP")]
		CUSTOMER_STOP_POSITION_IN_TRIP = 13,
        
		[System.Runtime.Serialization.EnumMember(Value = @"TRIP_SECTION")]
		TRIP_SECTION = 14,
        
		[System.Runtime.Serialization.EnumMember(Value = @"MAXIMUM_DISTANCE")]
		MAXIMUM_DISTANCE = 15,
        
		[System.Runtime.Serialization.EnumMember(Value = @"MIXED_LOADING_PROHIBITION")]
		MIXED_LOADING_PROHIBITION = 16,
        
		[System.Runtime.Serialization.EnumMember(Value = @"COMPARTMENT_ACCESS")]
		COMPARTMENT_ACCESS = 17,
        
		[System.Runtime.Serialization.EnumMember(Value = @"ROUTE")]
		ROUTE = 18,
        
		[System.Runtime.Serialization.EnumMember(Value = @"REACHABILITY")]
		REACHABILITY = 19,
        
		[System.Runtime.Serialization.EnumMember(Value = @"UNSPECIFIED")]
		UNSPECIFIED = 20,

	}

	[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
	public enum TunnelRestrictionCode
	{

		[System.Runtime.Serialization.EnumMember(Value = @"NONE")]
		NONE = 0,
        
		[System.Runtime.Serialization.EnumMember(Value = @"B")]
		B = 1,
        
		[System.Runtime.Serialization.EnumMember(Value = @"C")]
		C = 2,
        
		[System.Runtime.Serialization.EnumMember(Value = @"D")]
		D = 3,
        
		[System.Runtime.Serialization.EnumMember(Value = @"E")]
		E = 4,

	}
}

#pragma warning restore  // Enable all warnings
