/*
 * Adds to IMapView4 a getter and setter pair for a signed-byte stripe transparency value, plus a
 * write-only refresh rate.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;


namespace KERNELLib
{
	[TypeIdentifier("{D0C91E4B-F200-44B7-B559-D0FA32992AAE}", "KERNELLib.IMapView5")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("D0C91E4B-F200-44B7-B559-D0FA32992AAE")]
	[ComImport]
	public interface IMapView5 : IMapView4
	{
		/// <summary>
		/// sbyte limits values to -128..127, and get_StripeTransparent returns the value through an
		/// out parameter.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void put_StripeTransparent([In] sbyte newVal);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void get_StripeTransparent(out sbyte pVal);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void put_RefreshRate([In] int newVal);
	}
}
