/*
 * Gives access to a map view's layer views and map interactors, each returned as an enumerator
 * over COM objects.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;


namespace KERNELLib
{
	[TypeIdentifier("{3A0CDAFD-7305-48DA-B007-A9D31F4F8CB1}", "KERNELLib.IMapViewManager")]
	[Guid("3A0CDAFD-7305-48DA-B007-A9D31F4F8CB1")]
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IMapViewManager
	{
		/// <summary>
		/// The enumerator comes back as an out interface that callers walk to reach individual
		/// items. A failing HRESULT throws.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void EnumLayerViews([MarshalAs(UnmanagedType.Interface)][Out] out EnumUnknown ppenum);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void EnumMapInteractors([MarshalAs(UnmanagedType.Interface)][Out] out EnumUnknown ppenum);
	}
}
