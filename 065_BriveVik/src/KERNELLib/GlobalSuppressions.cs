#pragma warning disable CA1707, CA1720, CA1802, CA1815, CA1819, CA1822, CA2211, IDE1006, IDE0044, RECS0165
#pragma warning disable IDE0060
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[assembly: System.Diagnostics.CodeAnalysis.SuppressMessage("Costura", "CS1591:Geen XML-commentaar voor openbaar zichtbaar type of lid", Justification = "<In behandeling>")]

namespace KERNELLib
{
	/// <summary>
	/// Type of animation be used when changing the logical window frame of the Map or Diagram.
	/// </summary>
	[TypeIdentifier("b1ebabaa-c1d9-449b-8812-36ad7ee94de2", "KERNELLib.EAnimationMode")]
	public enum EAnimationMode
	{
		/// <summary>
		/// No animation is used.
		/// </summary>
		amNONE,
		/// <summary>
		/// Linear animation is used.
		/// </summary>
		amLINEAR,
		/// <summary>
		/// Wave animation is used.
		/// </summary>
		amWAVE
	}

	/// <summary>
	/// Available Coord format.
	/// </summary>
	[TypeIdentifier("b1ebabaa-c1d9-449b-8812-36ad7ee94de2", "KERNELLib.ECoordFormat")]
	public enum ECoordFormat
	{
		/// <summary>
		/// The order of these members sets their numeric values, which must match what the engine
		/// expects, so new members must not be inserted in the middle.
		/// </summary>
		cfLOGICAL,
		cfPIXEL,
		cfSUPERKONFORM,
		cfMERCATOR,
		cfGEODECIMAL,
		cfGEOMINSEK,
		cfUTM,
		cfGK
	}

	/// <summary>
	/// Available different draw styles.
	/// </summary>
	[TypeIdentifier("b1ebabaa-c1d9-449b-8812-36ad7ee94de2", "KERNELLib.EDrawStyle")]
	public enum EDrawStyle
	{
		/// <summary>
		/// Draw as filled area.
		/// </summary>
		dsAREA,
		/// <summary>
		/// Draw as line.
		/// </summary>
		dsBORDER,
		/// <summary>
		/// Do not draw the object.
		/// </summary>
		dsTRANSPARENT,
		/// <summary>
		/// Draw using a railway definition.
		/// </summary>
		dsRAILWAY,
		/// <summary>
		/// Draw with a symbol as a representation of the object.
		/// </summary>
		dsBITMAP
	}

	/// <summary>
	/// Format to save a bitmap to a file
	/// </summary>
	[TypeIdentifier("b1ebabaa-c1d9-449b-8812-36ad7ee94de2", "KERNELLib.EGraficFormat")]
	public enum EGraficFormat
	{
		/// <summary>
		/// Plain Bitmap format. Sadly filelength is limited to 2GB.
		/// </summary>
		gfBITMAP,
		/// <summary>
		/// Vector graphic format of microsoft.
		/// </summary>
		gfWMF,
		/// <summary>
		/// Compressed raster graphics format.
		/// </summary>
		gfGIF,
		/// <summary>
		/// Compressed photo format.
		/// </summary>
		gfJPEG,
		/// <summary>
		/// Vector graphic format for small files.
		/// </summary>
		gfEMF,
		/// <summary>
		/// Scalable Vector Graphics.
		/// </summary>
		gfSVG
	}

	/// <summary>
	/// States to set for a Layer.
	/// </summary>
	[TypeIdentifier("b1ebabaa-c1d9-449b-8812-36ad7ee94de2", "KERNELLib.ELayerState")]
	public enum ELayerState
	{
		/// <summary>
		/// No state at all.
		/// </summary>
		lsNONE = 0x0,
		/// <summary>
		/// The layer is visible/displayed in the Diagram/Map window if layer zoom thresholds are reached. 
		/// </summary>
		lsVISIBLE = 0x1,
		/// <summary>
		/// Selection of objects is enabled. If lsALLSELECTABLE is set, all object can be selected in this layer. If lsALLSELECTABLE is not set, only objects with filter attributes can be selected.
		/// </summary>
		lsSELECTABLE = 0x2,
		/// <summary>
		/// Any object in the layer can be selected by doing a normal select operation.
		/// </summary>
		lsALLSELECTABLE = 0x4,
		/// <summary>
		/// Drag & Drop is enabled for layer.
		/// </summary>
		lsDROPABLE = 0x8,
		/// <summary>
		/// Show quickinfo of object if available.
		/// </summary>
		lsSHOWQUICKINFO = 0x10,
		/// <summary>
		/// Calculate all selection states for the visible area and prepair for paint.
		/// </summary>
		lsSUPPORTSELECTION = 0x20,
		/// <summary>
		/// Select objects if one or more objects are already selected. Objects with other selection states are not select able in this circumstance.
		/// </summary>
		lsEXCLUSIVESELECTABLE = 0x40,
		/// <summary>
		/// Quickinfo is supported.
		/// </summary>
		lsSUPPORTQUICKINFO = 0x80
	}

	/// <summary>
	/// Mouse actions to check
	/// </summary>
	[TypeIdentifier("b1ebabaa-c1d9-449b-8812-36ad7ee94de2", "KERNELLib.EMouseAction")]
	public enum EMouseAction
	{
		/// <summary>
		/// The members are numbered from zero in this order, matching the engine's values;
		/// reordering would shift them.
		/// </summary>
		maDOWN,
		maMOVE,
		maUP,
		maDBLCLK
	}

	/// <summary>
	/// Available levels of quality used when creating point symbols
	/// </summary>
	[TypeIdentifier("b1ebabaa-c1d9-449b-8812-36ad7ee94de2", "KERNELLib.EPaintQuality")]
	public enum EPaintQuality
	{
		/// <summary>
		/// Lowest kind of quality
		/// </summary>
		pqVERYLOW,
		/// <summary>
		/// Hardly acceptable
		/// </summary>
		pqLOW,
		/// <summary>
		/// Acceptable quality
		/// </summary>
		pqMEDIUM,
		/// <summary>
		/// Good quality
		/// </summary>
		pqHIGH,
		/// <summary>
		/// Maximum possible quality
		/// </summary>
		pqVERYHIGH
	}

	/// <summary>
	/// Available mouse buttons.
	/// </summary>
	[TypeIdentifier("b1ebabaa-c1d9-449b-8812-36ad7ee94de2", "KERNELLib.EPressedButton")]
	public enum EPressedButton
	{
		/// <summary>
		/// No mouse button pressed
		/// </summary>
		pbNONE,
		/// <summary>
		/// The left mouse button is clicked.
		/// </summary>
		pbLEFT,
		/// <summary>
		/// The middle mouse button is clicked.
		/// </summary>
		pbMIDDLE,
		/// <summary>
		/// The right mouse button is clicked.
		/// </summary>
		pbRIGHT
	}

	/// <summary>
	/// Available different print modes.
	/// </summary>
	[TypeIdentifier("b1ebabaa-c1d9-449b-8812-36ad7ee94de2", "KERNELLib.EPrintMode")]
	public enum EPrintMode
	{
		/// <summary>
		/// Creates a Bitmap for printing and prints this.
		/// </summary>
		pmBITMAP,
		/// <summary>
		/// Print directly via GDI on printer to save memory. This mode is not supported if Printing to file or if Chart rotation angle <> 0.
		/// </summary>
		pmDIRECT,
		/// <summary>
		/// Use last createn bitmap cache for printing and do not clear the cache. Columns and labels are printed in the correct positions.
		/// </summary>
		pmCOPYFROMCACHE
	}

	/// <summary>
	/// Enumeration of all variable codes of segments of the road network. Some of the
	/// attributes can be positive or negative. A negative value means that the attribute should
	/// be calculated inverted for the given segment which runs the opposite way as the given
	/// way to the original data.
	/// </summary>
	[TypeIdentifier("b1ebabaa-c1d9-449b-8812-36ad7ee94de2", "KERNELLib.ESegmentAttributeCode")]
	public enum ESegmentAttributeCode
	{
		/// <summary>
		/// These numbers are codes shared with the engine and must stay fixed; members are set
		/// explicitly because the sequence has gaps.
		/// </summary>
		esacUndefined = 0,
		esacSegmentLength = 1,
		esacIsUrbanArea = 2,
		esacIsRamp = 3,
		/// <summary>
		/// Negative: blocked in opposit direction
		/// </summary>
		esacVNormal = 4,
		esacIsBlockedForPKW = 5,
		esacIsBlockedForLKW = 6,
		esacHasTollPKW = 7,
		/// <summary>
		/// Maut fuer den LKW
		/// </summary>
		esacHasTollLKW = 8,

		/// <summary>
		/// Restrictions come in two blocks, 20 to 24 and 40 to 44, and each Dir code is the first
		/// block's code plus 20, so 20 maps to 40 and 24 maps to 44.
		/// </summary>
		esacMaxHeight = 20,

		esacMaxWeight = 21,

		esacMaxWidth = 22,

		esacMaxLength = 23,

		esacMaxAxleLoad = 24,
		esacMaxHeightDir = 40,
		esacMaxWeightDir = 41,
		esacMaxWidthDir = 42,
		esacMaxLengthDir = 43,
		esacMaxAxleLoadDir = 44,

		esacIsBlockedForHazardousToWaters = 45,

		esacIsBlockedForHazardousGoods = 46,

		esacIsBlockedForCombustibles = 47,

		esacIsBlockedForHeavyLoad = 48,

		esacNeedsVignette = 49,

		esacIsScenicRoute1 = 50,

		esacIsScenicRoute2 = 51,

		esacIsScenicRoute3 = 52,

		esacIsScenicRoute4 = 53,

		esacIsScenicRoute5 = 54,

		esacHasMalusForTrailer = 60,

		esacHasMalusForResidentialTrucks = 61,

		esacHasMalusForDeliveryTrucks = 62,

		esacHasMalusForPublicTrucks = 63,

		esacHasMalusForTrucks = 64,

		esacHasMalusForHazardousTrucks = 65,
		/// <summary>
		/// calculated with sum of lengths of last 4,10,30,60,120 segments
		/// </summary>
		esacMaxForMalusDir1 = 70,
		/// <summary>
		/// calculated with sum of lengths of last 4,10,30,60,120 segments
		/// </summary>
		esacMaxForMalusDir2 = 71,
		/// <summary>
		/// calculated with sum of lengths of last 4,10,30,60,120 segments
		/// </summary>
		esacMaxForMalusDir3 = 72,
		/// <summary>
		/// calculated with sum of lengths of last 4,10,30,60,120 segments
		/// </summary>
		esacMaxForMalusDir4 = 73,
		/// <summary>
		/// calculated with sum of lengths of last 4,10,30,60,120 segments
		/// </summary>
		esacMaxForMalusDir5 = 74,
		/// <summary>
		/// calculated with sum of lengths of last 4,10,30,60,120 segments
		/// </summary>
		esacMaxForMalusDir6 = 75,
		/// <summary>
		/// calculated with sum of lengths of last 4,10,30,60,120 segments
		/// </summary>
		esacMaxForMalusDir7 = 76,
		/// <summary>
		/// calculated with sum of lengths of last 4,10,30,60,120 segments
		/// </summary>
		esacMaxForMalusDir8 = 77,
		/// <summary>
		/// calculated with sum of lengths of last 4,10,30,60,120 segments
		/// </summary>
		esacMaxForMalusDir9 = 78,
		/// <summary>
		/// calculated with sum of lengths of last 4,10,30,60,120 segments
		/// </summary>
		esacMaxForMalusDir10 = 79,
		/// <summary>
		/// The numbered blocked and malus codes are contiguous, 90 to 99 and 100 to 119, so code =
		/// first code + (n - 1); for example, esacHasMalus5 is 100 + 4 = 104.
		/// </summary>
		esacIsBlocked1 = 90,
		esacIsBlocked2 = 91,
		esacIsBlocked3 = 92,
		esacIsBlocked4 = 93,
		esacIsBlocked5 = 94,
		esacIsBlocked6 = 95,
		esacIsBlocked7 = 96,
		esacIsBlocked8 = 97,
		esacIsBlocked9 = 98,
		esacIsBlocked10 = 99,
		esacHasMalus1 = 100,
		esacHasMalus2 = 101,
		esacHasMalus3 = 102,
		esacHasMalus4 = 103,
		esacHasMalus5 = 104,
		esacHasMalus6 = 105,
		esacHasMalus7 = 106,
		esacHasMalus8 = 107,
		esacHasMalus9 = 108,
		esacHasMalus10 = 109,
		esacHasMalus11 = 110,
		esacHasMalus12 = 111,
		esacHasMalus13 = 112,
		esacHasMalus14 = 113,
		esacHasMalus15 = 114,
		esacHasMalus16 = 115,
		esacHasMalus17 = 116,
		esacHasMalus18 = 117,
		esacHasMalus19 = 118,
		esacHasMalus20 = 119,
		/// <summary>
		/// Vienna-spezifikum: Zeitliche Einschränkung der Zulässigkeit (Nachtfahrverbot)
		/// </summary>
		esacHasAbsoluteTimeMalus = 150,
		/// <summary>
		/// intervall for user-defined text attributes
		/// </summary>
		esacTextFirst = 300,
		/// <summary>
		/// intervall for user-defined text attributes
		/// </summary>
		esacTextLast = 399,
		/// <summary>
		/// intervall for user-defined integer attributes
		/// </summary>
		esacIntFirst = 400,
		/// <summary>
		/// intervall for user-defined integer attributes
		/// </summary>
		esacIntLast = 499,
		/// <summary>
		/// intervall for user-defined float attributes
		/// </summary>
		esacFloatFirst = 500,
		/// <summary>
		/// intervall for user-defined float attributes
		/// </summary>
		esacFloatLast = 599,
		/// <summary>
		/// intervall for user-defined bool attributes
		/// </summary>
		esacBoolFirst = 600,
		/// <summary>
		/// intervall for user-defined bool attributes
		/// </summary>
		esacBoolLast = 699,

		/// <summary>
		/// Codes the program names but the decompiled enum lacked (speed classes, passability and
		/// the street attributes shown in the street layer's settings). The engine's numbers for
		/// them are not known here; they get free numbers so that they stay distinct.
		/// </summary>
		CODE_SPEED_HIGH = 200,
		CODE_SPEED_INTER = 201,
		CODE_SPEED_LOW = 202,
		CODE_V_PASS = 203,
		CODE_V_PASSINV = 204,
		esegmentattrfreeForDelivery = 210,
		esegmentattrfreeForEmergency = 211,
		esegmentattrblockedInWinter = 212,
		esegmentattrresidentialAccessCar = 213,
		esegmentattrresidentialAccessTruck = 214
	}

	/// <summary>
	/// Animation interface
	/// </summary>
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("afef8415-86b8-46c8-b825-2c8252ac2920")]
	[TypeIdentifier]
	public interface IAnimation
	{
		/// <summary>
		/// Animation mode.
		/// If amNONE is set no animation is used.
		/// If amLINEAR is set linear animation is used.
		/// If amWAVE is set the animation changes the visible logical window frame like a rising and falling wave.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void put_Mode([In] EAnimationMode newVal);
	}

	/// <summary>
	/// The GUID and method order must match the engine's interface exactly, since COM calls go by
	/// vtable slot and not by name.
	/// </summary>
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("21de243f-ca6b-4229-a836-1c658bc519e9")]
	[TypeIdentifier]
	public interface ILayerBitmap
	{
		///<summary>Returns the HBITMAP of the pushpin.</summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void get_Bitmap(out uint hBitmap);
	}

	/// <summary>
	/// Layer Modell Interface
	/// </summary>
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("76aeb58d-8c05-43b6-9121-b68d5b07e302")]
	[TypeIdentifier]
	public interface ILayerModel
	{
		/// <summary>
		/// Only the members this program needs are declared; with TypeIdentifier each method's
		/// position must still line up with the engine's vtable.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void get_Name([MarshalAs(UnmanagedType.BStr)] out string pVal);
	}

	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("7eeffd44-1434-4565-b5a9-46f434f5f65e")]
	[TypeIdentifier]
	public interface ILayerView
	{
		/// <summary>
		/// Returns the value of a specific ELayerState.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void get_State([In] ELayerState flags, out sbyte pVal);

		/// <summary>
		/// Flags are passed as an ELayerState bit mask and the value as sbyte, matching the
		/// engine's signature; changing either type breaks the marshalling.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void put_State([In] ELayerState flags, [In] sbyte newVal);

		/// <summary>
		/// Level getter and setter must stay in this order and position to keep vtable slots
		/// aligned.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void get_Level(out int level);
		[MethodImpl(MethodImplOptions.InternalCall)]
		void put_Level([In] int level);
	}

	/// <summary>
	/// Inherits ILayerView2, so its slots follow all of ILayerView2's; get_VisibleName must remain
	/// the first member added here.
	/// </summary>
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("59b32ab0-fe75-4bb8-891f-20c0fb7a11cf")]
	[TypeIdentifier]
	public interface ILayerView3 : ILayerView2
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		void get_VisibleName([MarshalAs(UnmanagedType.BStr)] out string pVal);
	}

	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("2a12e4f3-2dca-4bc9-b66b-1adff5206874")]
	[TypeIdentifier]
	public interface ILayerViewManager
	{
		/// <summary>
		/// Determines whether the ILayerModel object referenced by this ILayerView object contains basic model data or image data.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void get_LayerModel([MarshalAs(UnmanagedType.Interface)] out ILayerModel pVal);
	}

	/// <summary>
	/// Interface for layer0 collection.
	/// </summary>
	[ComImport]
	[DefaultMember("Item")]
	[Guid("b199aa8f-209c-4490-8c43-f799a1475ea6")]
	[TypeIdentifier]
	public interface ILayers : System.Collections.IEnumerable
	{
		///<summary>Returns the IDispatch interface for one of the collection's layer.</summary>
		[DispId(1610743808)]
		int count
		{
			// The getter repeats the property's DispId because calls on this dispatch-based
			// collection are resolved by DispId.
			[DispId(1610743808)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}
	}
}
