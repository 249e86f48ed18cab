/*
 * COM interface for the Office assistant, exposing its visibility, its default Item text and
 * whether it is switched on. ComImport and TypeIdentifier let the runtime treat it as the same
 * type as any interface with this GUID. Each accessor is dispatched to the COM object by DispId
 * rather than run as managed code.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Core
{
	[ComImport]
	[Guid("000C0322-0000-0000-C000-000000000046")]
	[DefaultMember("Item")]
	[TypeIdentifier]
	public interface Assistant : _IMsoDispObj
	{
		[DispId(1610809357)]
		bool Visible
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(1610809357)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(1610809357)]
			[param: In]
			set;
		}

		/// <summary>
		/// DispId 0 makes Item the default member, matching the DefaultMember attribute.
		/// </summary>
		[DispId(0)]
		string Item
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(0)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		[DispId(1610809391)]
		bool On
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(1610809391)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(1610809391)]
			[param: In]
			set;
		}
	}
}
