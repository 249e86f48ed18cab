// Stand-in for the native MELRANIA map engine (the C++ half of BriveVik.BrinoVik, not in the source).
// This file: the native functions the wrapper's decompiled code calls through Module1 (obfuscated
// names of the native module), the C++ runtime pieces of that module (string/vector storage,
// exception texts, module start-up), done in managed code.
using System;
using System.Collections;
using System.Runtime.InteropServices;
using BriveVik.BrinoVik;
using MelraniaEngine;
using i;

internal unsafe partial class Module1
{
	#region Geographie
	/// <summary>CGeographie::IsValid.</summary>
	internal static bool arw(CGeographie* p)
	{
		return p != null && NativeObjects.IsValid(p->m_handle);
	}

	/// <summary>CGeographie::CGeographie (on memory from @new).</summary>
	internal static CGeographie* arx(CGeographie* p)
	{
		*p = default(CGeographie);
		NativeObjects.Attach(&p->m_handle, new GeoMap());
		return p;
	}

	/// <summary>CGeographie::GetConversionRights.</summary>
	internal static CGeographie.Conversion_Rights aqg(CGeographie* p)
	{
		return (CGeographie.Conversion_Rights)p->Map.ConversionRights;
	}

	private static CGeographie.BOUND_TEXT_DRAW_MODES s_boundTextDrawMode;

	/// <summary>CGeographie::GetBoundTextDrawMode (process-wide).</summary>
	internal static CGeographie.BOUND_TEXT_DRAW_MODES ark()
	{
		return s_boundTextDrawMode;
	}

	/// <summary>CGeographie::SetBoundTextDrawMode (process-wide).</summary>
	internal static void arj(CGeographie.BOUND_TEXT_DRAW_MODES mode)
	{
		s_boundTextDrawMode = mode;
	}

	private static GeoDrawingTex s_drawingTex = GeoDrawingTex.GeoDrawingTex_GdiPlus;

	internal static GeoDrawingTex _GetGeoDrawingImplTex()
	{
		return s_drawingTex;
	}

	internal static void _SetGeoDrawingImplTex(GeoDrawingTex tex)
	{
		s_drawingTex = tex;
	}

	private static bool s_penScaling = true;

	/// <summary>MGeoDrawStyle pen scaling (process-wide).</summary>
	internal static bool axz()
	{
		return s_penScaling;
	}

	internal static void axy(bool value)
	{
		s_penScaling = value;
	}
	#endregion

	#region Enumerator, cache flags, keys, exceptions
	/// <summary>CGeoEnumerator::CGeoEnumerator.</summary>
	internal static CGeoEnumerator* asd(CGeoEnumerator* p)
	{
		*p = default(CGeoEnumerator);
		NativeObjects.Attach(&p->m_handle, new GeoEnumeratorState());
		return p;
	}

	/// <summary>CCacheFlags::~CCacheFlags.</summary>
	internal static void aaw(std.ds* p)
	{
		NativeObjects.Detach((IntPtr*)p);
	}

	/// <summary>CCacheFlags::GetMarkedAtomic.</summary>
	internal static bool asa(CCacheFlags* p, uint dwGebiet)
	{
		BitArray bits = p->Bits;
		return bits != null && dwGebiet < (uint)bits.Length && bits[(int)dwGebiet];
	}

	/// <summary>CCacheFlags::SetMarkedAtomic; the array grows to hold the area index.</summary>
	internal static void asb(CCacheFlags* p, uint dwGebiet, bool bMarked)
	{
		BitArray bits = p->Bits;
		lock (bits)
		{
			if (dwGebiet >= (uint)bits.Length)
			{
				bits.Length = (int)dwGebiet + 1;
			}
			bits[(int)dwGebiet] = bMarked;
		}
	}

	/// <summary>new CCacheFlags(*p).</summary>
	internal static CCacheFlags* asc(CCacheFlags* p)
	{
		BitArray bits = p->Bits;
		return NativeObjects.New<CCacheFlags>(bits == null ? new BitArray(0) : (BitArray)bits.Clone());
	}

	/// <summary>CBitArray::GetSize.</summary>
	internal static int arz(CBitArray* p)
	{
		BitArray bits = NativeObjects.Get<BitArray>(p->m_handle);
		return bits == null ? 0 : bits.Length;
	}

	/// <summary>CBitArray::GetAt.</summary>
	internal static bool ary(CBitArray* p, int index)
	{
		BitArray bits = NativeObjects.Get<BitArray>(p->m_handle);
		return bits != null && bits[index];
	}

	/// <summary>CAreaID::GetNumber.</summary>
	internal static long alf(CAreaID* p)
	{
		object key = p->Key;
		if (key is long)
		{
			return (long)key;
		}
		long l;
		return long.TryParse(key as string, out l) ? l : -1L;
	}

	/// <summary>CMelraniaException::GetCause.</summary>
	internal static int aly(CMelraniaException* p)
	{
		MelraniaError err = p->Error;
		return err == null ? 0 : err.Cause;
	}

	/// <summary>Message text of a native exception (none is kept: the records are opaque).</summary>
	internal static string GetCExceptionMsg(std.exception* pExc)
	{
		return "MELRANIA: Fehler im Kartenkern";
	}

	internal static Exception CEXC2DN(std.exception* pExc, string context)
	{
		string msg = GetCExceptionMsg(pExc);
		return new InvalidOperationException(context == null ? msg : context + ": " + msg);
	}

	#endregion

	#region C++ runtime of the module (strings, containers, memory)
	internal static float floorf(float x)
	{
		return (float)Math.Floor(x);
	}

	/// <summary>std::_Xlength_error.</summary>
	internal static void wv()
	{
		throw new OutOfMemoryException("string too long");
	}

	/// <summary>Allocation of 4096 bytes and more.</summary>
	internal static void* yd(ulong bytes)
	{
		return @new(bytes);
	}

	/// <summary>Releases a block from yd.</summary>
	internal static void wm(fk* p, ulong bytes)
	{
		delete(p, bytes);
	}

	internal static void aiy(ulong p)
	{
		delete((void*)p, 0ul);
	}

	// Container and string records of the module are opaque here and hold no storage of their own:
	// destroying, clearing or copying them has nothing to release.
	internal static void yl(cq* p) { }
	internal static void wn(bb* p) { }
	internal static void xr(bb* p, bb* q) { }
	internal static void aav(dr* p) { }
	internal static void aax(dt* p) { }
	internal static void agg(eq* p) { }
	internal static void ahn(fc* p) { }
	internal static void aho(fe* p) { }
	internal static void ahp(fh* p) { }
	internal static void aak(CString* dst, CString* src) { }
	internal static void alb(CString* p) { }
	internal static void bna(std.NativeBufferA* dst, std.NativeBufferA* src) { *dst = *src; }
	internal static void bmz(std.NativeBufferB* dst, std.NativeBufferB* src) { *dst = *src; }

	/// <summary>CTextdarstellung::~CTextdarstellung.</summary>
	internal static void ams(CTextdarstellung* p)
	{
		NativeObjects.Detach(&p->m_handle);
	}

	/// <summary>CSymboldarstellung::~CSymboldarstellung.</summary>
	internal static void ava(CSymboldarstellung* p)
	{
		NativeObjects.Detach(&p->m_handle);
	}

	#endregion

	#region Module start-up (no native part under .NET/Mono)
	/// <summary>Has the module a per-process part? Not here.</summary>
	internal static bool ajk() { return false; }

	/// <summary>Has the module a native part? Not here.</summary>
	internal static bool ajl() { return false; }

	/// <summary>Initialisation of the default domain: nothing to do.</summary>
	internal static void ajo() { }

	/// <summary>Stores the load-failure message in the module's handle slot.</summary>
	internal static void akm(ft* slot, string message)
	{
	}

	/// <summary>Initialisation steps of the module.</summary>
	internal static void akc(i.LanguageSupport* a)
	{
		s_initialized = true;
	}

	internal static void akd() { }

	internal static void akf() { }

	internal static void akt()
	{
		ModuleHandleSlot = null;
	}

	internal static void akr(object value)
	{
		ModuleHandleSlot = GCHandle.ToIntPtr(GCHandle.Alloc(value)).ToPointer();
	}

	internal static object aks()
	{
		return ModuleHandleSlot == null ? null : GCHandle.FromIntPtr(new IntPtr(ModuleHandleSlot)).Target;
	}

	/// <summary>Reports a failure during clean-up together with the exception that started it.</summary>
	internal static void ajd(Exception innerException, Exception nestedException)
	{
		ThrowNestedModuleLoadException(innerException, nestedException);
	}

	/// <summary>Reports that the module failed to load.</summary>
	internal static void aje(string message, Exception innerException)
	{
		throw new e.ModuleLoadException(message, innerException);
	}
	#endregion
}
