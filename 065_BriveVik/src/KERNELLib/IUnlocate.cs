/*
 * Declares a single parameterless ForcedUnlocate call.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;


namespace KERNELLib
{
	/// <summary>
	/// Lacking an InterfaceType attribute, the interface defaults to dual, and ForcedUnlocate is
	/// reachable through IDispatch as DispId 1.
	/// </summary>
	[TypeIdentifier("{D1E6B3E7-E9A1-4174-9D2A-4167A92258B7}", "KERNELLib.IUnlocate")]
	[Guid("D1E6B3E7-E9A1-4174-9D2A-4167A92258B7")]
	[ComImport]
	public interface IUnlocate
	{
		[DispId(1)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void ForcedUnlocate();
	}
}
