/*
 * Extends IScaleInteractor2 with text settings for a software supplier and a data supplier, each
 * written with a password and read back without one.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;


namespace KERNELLib
{
	[TypeIdentifier("{696F4DD9-7C9F-4654-BBE0-E39E5305F725}", "KERNELLib.IScaleInteractor3")]
	[Guid("696F4DD9-7C9F-4654-BBE0-E39E5305F725")]
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IScaleInteractor3 : IScaleInteractor2
	{
		/// <summary>
		/// Both strings are marshalled as BSTR, and the getter returns only the text, never the
		/// password.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void put_SoftwareSupplier([MarshalAs(UnmanagedType.BStr)][In] string password, [MarshalAs(UnmanagedType.BStr)][In] string text);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void get_SoftwareSupplier([MarshalAs(UnmanagedType.BStr)] out string text);

		/// <summary>
		/// Follows the same pattern as the software supplier pair: password and text go in, and
		/// get_DataSupplier returns the text alone.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void put_DataSupplier([MarshalAs(UnmanagedType.BStr)][In] string password, [MarshalAs(UnmanagedType.BStr)][In] string text);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void get_DataSupplier([MarshalAs(UnmanagedType.BStr)] out string text);
	}
}
