/*
 * Declares a single boolean Enabled property for a scale.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;


namespace KERNELLib
{
	/// <summary>
	/// No InterfaceType attribute is given, so the interface defaults to dual and can be called
	/// early or late bound. Enabled uses DispId 1 for both accessors.
	/// </summary>
	[TypeIdentifier("{8EABB198-9C8E-4D4E-B828-494ED304AAE2}", "KERNELLib.IScale")]
	[Guid("8EABB198-9C8E-4D4E-B828-494ED304AAE2")]
	[ComImport]
	public interface IScale
	{
		[DispId(1)]
		bool Enabled { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] [DispId(1)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] [DispId(1)] [param: In] set; }
	}
}
