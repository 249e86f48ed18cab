/*
 * Declares the late-bound event interface a map control calls into for painting, layer changes,
 * navigation, popup menus and mouse input. Calls arrive through IDispatch, so each method is
 * matched by its DispId rather than by its position or name. Every method receives the control
 * itself as its first argument. Methods with ref parameters let the handler pass a value back to
 * the control.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;


namespace KERNELLib
{
	/// <summary>
	/// TypeIdentifier ties this local declaration to the type library type with the same GUID, so
	/// it is treated as that same type across assemblies.
	/// </summary>
	[TypeIdentifier("{DE13AAEA-C530-4266-88BE-C872D0986A20}", "KERNELLib.IMapControlEvents")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[Guid("DE13AAEA-C530-4266-88BE-C872D0986A20")]
	[ComImport]
	public interface IMapControlEvents
	{
	    [DispId(1)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void OnBeginPaint([In][MarshalAs(UnmanagedType.Interface)] mapControl mapControl, [In] int hDC, [In] int hDCInfo, [In] bool fPrinting);

		/// <summary>
		/// fContinue is passed in and copied back, so the value the handler assigns is what the
		/// control sees after the call.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(2)]
		void OnContinuePaint([In][MarshalAs(UnmanagedType.Interface)] mapControl mapControl, [In] int hDC, [In] int hDCInfo, [In] bool fPrinting, [In][Out] ref bool fContinue);

		/// <summary>
		/// Adds the layer and its priority to the paint arguments, and fContinue follows the same
		/// in/out contract.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(3)]
		void OnNextLayerPaint([In][MarshalAs(UnmanagedType.Interface)] mapControl mapControl, [In][MarshalAs(UnmanagedType.Interface)] ILayer layer, [In] int lPriority, [In] int hDC, [In] int hDCInfo, [In] bool fPrinting, [In][Out] ref bool fContinue);

		/// <summary>
		/// fAborted is input only, and unlike the earlier paint calls nothing is returned.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(4)]
		void OnEndPaint([In][MarshalAs(UnmanagedType.Interface)] mapControl mapControl, [In] int hDC, [In] int hDCInfo, [In] bool fPrinting, [In] bool fAborted);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(5)]
		void OnLayerInserted([In][MarshalAs(UnmanagedType.Interface)] mapControl mapControl, [In][MarshalAs(UnmanagedType.Interface)] ILayer layer);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(6)]
		void OnLayerRemoved([In][MarshalAs(UnmanagedType.Interface)] mapControl mapControl, [In][MarshalAs(UnmanagedType.Interface)] ILayer layer);

		[DispId(7)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void OnLogicalRectChanged([In][MarshalAs(UnmanagedType.Interface)] mapControl mapControl, [In] int left, [In] int top, [In] int right, [In] int bottom);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(8)]
		void OnNavigationChanged([In][MarshalAs(UnmanagedType.Interface)] mapControl mapControl);

		/// <summary>
		/// lActCommand is in/out, so a value the handler writes is returned to the control.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(9)]
		void OnPopupMenuCreated([In][MarshalAs(UnmanagedType.Interface)] mapControl mapControl, [In] int lMenu, [In][Out] ref int lActCommand);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(10)]
		void OnPopupMenuCommand([In][MarshalAs(UnmanagedType.Interface)] mapControl mapControl, [In] int lMenu, [In] int lCommand);

		/// <summary>
		/// fBeforeInteractors and the three key flags are input only, while fContinue is written
		/// back.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(11)]
		void OnMouseAction([In][MarshalAs(UnmanagedType.Interface)] mapControl mapControl, [In] EMouseAction action, [In] EPressedButton button, [In] bool fShiftKeyPressed, [In] bool fCtrlKeyPressed, [In] bool fAltKeyPressed, [In] bool fBeforeInteractors, [In] int x, [In] int y, [In][Out] ref bool fContinue);
	}

}
