/*
 * Reads and writes two colors for town symbols, one for the symbol itself and one for its text,
 * each as an unsigned 32-bit value.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;


namespace KERNELLib
{
	[TypeIdentifier("{92E9A20C-FA7B-49F4-BA7F-396595E6AC5F}", "KERNELLib.ITownView")]
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("92E9A20C-FA7B-49F4-BA7F-396595E6AC5F")]
	public interface ITownView
	{
		/// <summary>
		/// Getters return the value through out parameters, and each setter takes the new value
		/// directly. Failures surface as exceptions.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void get_SymbolColor(out uint pVal);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void put_SymbolColor([In] uint newVal);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void get_SymbolTextColor(out uint pVal);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void put_SymbolTextColor([In] uint newVal);
	}
}
