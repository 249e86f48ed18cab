/*
 * Extends IMapPresenter2 with one setter for a 16-bit language identifier.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;


namespace KERNELLib
{
	[TypeIdentifier("{EC4EBD9E-FE88-49DB-9BA9-202F759F854D}", "KERNELLib.IMapPresenter3")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("EC4EBD9E-FE88-49DB-9BA9-202F759F854D")]
	[ComImport]
	public interface IMapPresenter3 : IMapPresenter2
	{
		/// <summary>
		/// Without PreserveSig, a failing HRESULT from the native side is thrown as an exception.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void put_ActualLanguageID([In] ushort newVal);
	}
}
