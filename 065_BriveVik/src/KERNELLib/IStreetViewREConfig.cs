/*
 * Configures street segment display per attribute: whether an attribute is shown and for what
 * range, and how its line is drawn.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;


namespace KERNELLib
{
	[TypeIdentifier("{E93EC4F9-87E2-430E-8B36-D4CC1AC911F7}", "KERNELLib.IStreetViewREConfig")]
	[ComImport]
	[Guid("E93EC4F9-87E2-430E-8B36-D4CC1AC911F7")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IStreetViewREConfig
	{
		/// <summary>
		/// Each put has a get with the same ESegmentAttributeCode key and the same values as out
		/// parameters, so settings round-trip by attribute code.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void put_SegmentAttributeView([In] ESegmentAttributeCode attrCode, [In] bool Enabled, [In] double range);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void get_SegmentAttributeView([In] ESegmentAttributeCode attrCode, [Out] out bool Enabled, [Out] out double range);

		/// <summary>
		/// transparency is a byte from 0 to 255, Color is an unsigned 32-bit value and Width is a
		/// double.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void put_SegmentAttributeLine([In] ESegmentAttributeCode attrCode, [In] uint Color, [In] byte transparency, [In] bool underStreet, [In] double Width);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void get_SegmentAttributeLine([In] ESegmentAttributeCode attrCode, [Out] out uint Color, [Out] out byte transparency, [Out] out bool underStreet, [Out] out double Width);
	}
}
