/*
 * Connects native code to managed drawing code. Native trace messages become prefixed managed
 * trace calls. Native string and container buffers are sized and allocated here. Managed objects
 * such as pens, brushes, styles, progress and aggregation options are kept behind GCHandles whose
 * IntPtr lives in the first 8 bytes of a native struct. Each handle family follows one order:
 * Alloc stores an empty handle, Set and Get reuse that handle to replace or cast its target, and
 * Free releases it and zeroes the slot. The class also samples area styles to choose a drawing
 * path, builds fonts from LOGFONT data with fallbacks, turns native exceptions into .NET ones, and
 * keeps module load and unload state in static flags.
 */
using System;
using System.Diagnostics;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using System.Threading;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.BrinoVik;
using BriveVik.BrinoVik.GeoStyles;
using i;
using std;

internal partial class Module1
{
	/// <summary>
	/// Decodes the native message, adds a fixed prefix, strips a trailing newline and forwards the
	/// text to the trace level that matches eventType; an event type with no case here is dropped
	/// without output.
	/// </summary>
	internal static unsafe void MgdDotNetDefaultTraceHandler(char* message, MelraniaTraceEventTypes eventType)
	{
		string text = CSTR2DN(message, Encoding.UTF8);
		text = string.Format("[MELRANIA] {0}", text);
		// Only one trailing \n is removed, so a preceding \r or a second newline stays in the
		// traced text.
		if (text.EndsWith("\n"))
		{
			text = text.Substring(0, text.Length - 1);
		}
		switch (eventType)
		{
			case MelraniaTraceEventTypes.Error:
				MMelraniaLoggingConfig.TraceError(text);
				break;
			case MelraniaTraceEventTypes.Warning:
				MMelraniaLoggingConfig.TraceWarning(text);
				break;
			case MelraniaTraceEventTypes.Information:
				MMelraniaLoggingConfig.TraceInformation(text);
				break;
		}
	}

	internal static unsafe void DotNetDefaultTraceHandler(char* message, MelraniaTraceEventTypes eventType)
	{
		MgdDotNetDefaultTraceHandler(message, eventType);
	}

	internal unsafe static void DestroyStringStorage(ay._Bxty* a)
	{
	}

	internal unsafe static void DestroyStringValue(az* a)
	{
	}

	/// <summary>
	/// The limit is a constant and a is never dereferenced, so any pointer, including null, gives
	/// the same result.
	/// </summary>
	internal unsafe static ulong GetStringMaxSize(bb* a)
	{
		return 9223372036854775806ul;
	}

	internal unsafe static void DestroyWideStringValue(be* a)
	{
	}

	internal unsafe static void DestroyWideStringStorage(bd._Bxty* a)
	{
	}

	internal unsafe static ulong GetCharAllocatorMaxSize(x* a)
	{
		return 9223372036854775807ul;
	}

	/// <summary>
	/// Allocates one element beyond the requested capacity, then restores *_Capacity so the caller
	/// still sees the requested value; e.g. capacity 15 allocates 16 bytes and leaves 15. At
	/// ulong.MaxValue the increment wraps to 0, and AllocateBytes then returns null.
	/// </summary>
	internal unsafe static sbyte* AllocateStringBuffer(bc* _Al, ulong* _Capacity)
	{
		*_Capacity = *_Capacity + 1ul;
		void* buffer = AllocateBytes(*_Capacity);
		*_Capacity = *_Capacity - 1ul;
		return (sbyte*)buffer;
	}

	internal unsafe static void AssignCharPointer(sbyte** _Obj, sbyte** a)
	{
		*_Obj = *a;
	}

	/// <summary>
	/// Two-byte version of AllocateStringBuffer. The incremented count is checked before it is
	/// doubled, so a count that passes the check keeps count * 2 within ulong range. A larger count
	/// makes it call wv first. Example: capacity 10 gives count 11, allocates 22 bytes, and leaves
	/// 10 in *_Capacity.
	/// </summary>
	internal unsafe static char* AllocateWideStringBuffer(ba* _Al, ulong* _Capacity)
	{
		*_Capacity = *_Capacity + 1ul;
		ulong count = *_Capacity;
		if (count > 9223372036854775807ul)
		{
			wv();
		}
		void* buffer = AllocateBytes(count * 2ul);
		*_Capacity = *_Capacity - 1ul;
		return (char*)buffer;
	}

	internal unsafe static void AssignWideCharPointer(char** _Obj, char** a)
	{
		*_Obj = *a;
	}

	internal unsafe static void* AllocateBytes(ulong _Bytes)
	{
		if (_Bytes == 0ul)
		{
			return null;
		}
		if (_Bytes >= 4096ul)
		{
			return yd(_Bytes);
		}
		return @new(_Bytes);
	}

	internal unsafe static void DestroyCStringVector(cq* a)
	{
		yl(a);
	}

	internal unsafe static void ConstructCString(CString* _Obj, CString* a)
	{
		aak(_Obj, a);
	}

	internal unsafe static ulong GetCStringVectorMaxSize(cq* a)
	{
		return 384307168202282325ul;
	}

	/// <summary>
	/// memmove copies overlapping source and destination ranges correctly; the destination pointer
	/// is returned for chaining.
	/// </summary>
	internal unsafe static sbyte* MoveChars(sbyte* _First1, sbyte* _First2, ulong _Count)
	{
		memmove(_First1, _First2, _Count);
		return _First1;
	}

	/// <summary>
	/// Self-assignment returns a at once without calling wn or xr. Otherwise wn runs on a first,
	/// then xr on a and _Right, in that order.
	/// </summary>
	internal unsafe static bb* AssignString(bb* a, bb* _Right)
	{
		if (a == _Right)
		{
			return a;
		}
		wn(a);
		xr(a, _Right);
		return a;
	}

	/// <summary>
	/// Samples the layer's styles to choose a drawing path. Layers under 2000 areas, a style whose
	/// Begin fails, and samples with no pen or brush all answer true. Otherwise about 20 evenly
	/// spaced areas are prepared, and the answer is true only when under 90 percent of the styled
	/// samples use a SolidBrush.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool ShouldDrawAreasIndividually(MGeoEbene ebene, MGeoTemplate templ, MGeoDrawAreasArgs e)
	{
		uint areaCount = ebene.GetAnzahlGebiete();
		if (areaCount < 2000u)
		{
			return true;
		}
		// Spreads the samples over the whole layer; e.g. 5000 areas gives step 250 and samples
		// indices 125, 375 … 4875, which is 20 areas.
		uint step = Math.Max(1u, ebene.GetAnzahlGebiete() / 20u);
		uint styledCount = 0u;
		uint solidCount = 0u;
		if (!e.DrawStyle.Begin(ebene, templ))
		{
			return true;
		}
		// Starting at half a step places each sample in the middle of its slice rather than at its
		// start.
		for (uint index = step >> 1; index < areaCount; index += step)
		{
			Pen pen;
			Brush brush;
			bool dispose;
			// A sample counts as styled if it has a brush, or failing that a pen. Only brushes are
			// tested for SolidBrush, so pen-only samples lower the solid share.
			if (e.DrawStyle.PrepareFor(index, out pen, out brush, out dispose))
			{
				if (brush != null)
				{
					styledCount++;
					if (brush is SolidBrush)
					{
						solidCount++;
					}
				}
				else if (pen != null)
				{
					styledCount++;
				}
			}
			// dispose is honoured even when PrepareFor returned false, so any pen or brush handed
			// out is still released.
			if (dispose)
			{
				if (brush != null)
				{
					((IDisposable)brush).Dispose();
				}
				if (pen != null)
				{
					((IDisposable)pen).Dispose();
				}
			}
		}
		// End runs only on the path where Begin succeeded; the early return above skips it.
		e.DrawStyle.End();
		if (styledCount == 0u)
		{
			return true;
		}
		// Integer percentage. Example: 18 solid of 20 styled gives 90 and returns false; 17 of 20
		// gives 85 and returns true.
		return solidCount * 100u / styledCount < 90u;
	}

	internal unsafe static void* DeleteTextdarstellung(CTextdarstellung* a, uint A_0)
	{
		ams(a);
		if ((A_0 & 1u) != 0u)
		{
			@delete(a, 222ul);
		}
		return a;
	}

	internal unsafe static void DestroyVectorStorage(dr* a)
	{
		aav(a);
	}

	internal unsafe static void DestroyListStorage(dt* a)
	{
		aax(a);
	}

	internal unsafe static ulong GetVectorMaxSize(dr* a)
	{
		return 4611686018427387903ul;
	}

	internal unsafe static void @delete(void* A_0, void* A_1, j.__clr_placement_new_t A_2)
	{
	}

	internal unsafe static void @delete(void* A_0, void* A_1, k.__clr_placement_new_t A_2)
	{
	}

	/// <summary>
	/// Heights from -65534 to 65534 are used as given. Larger magnitudes are scaled down to 32767
	/// before FontFromLogFont, then the font's Size is scaled back up and returned in World units.
	/// Example: height 131068 gives scale 4, the font is requested at 32767, and the final size is
	/// four times its Size.
	/// </summary>
	internal static Font CreateFontFromLogFont(MLOGFONT lf, int bExceptionalTry)
	{
		try
		{
			int height = lf.lfHeight;
			if (height < 65535 && height > -65535)
			{
				return FontFromLogFont(lf);
			}
			float scale = Math.Abs(height) / 32767f;
			// Dividing the signed height keeps its sign, so -131068 becomes -32767.
			lf.lfHeight = (int)((double)(float)height / (double)scale);
			Font scaledFont = FontFromLogFont(lf);
			float size = (float)((double)scaledFont.Size * (double)scale);
			return new Font(scaledFont.FontFamily, size, scaledFont.Style, GraphicsUnit.World);
		}
		catch (Exception)
		{
			// If either path throws, the fallback is Arial at |lfHeight| pixels. Weights of 700 or
			// more become bold, and the italic and underline flags carry over.
			FontStyle style = lf.lfWeight < 700 ? FontStyle.Regular : FontStyle.Bold;
			if (lf.lfItalic != 0)
			{
				style |= FontStyle.Italic;
			}
			if (lf.lfUnderline != 0)
			{
				style |= FontStyle.Underline;
			}
			try
			{
				return new Font("Arial", (float)Math.Abs(lf.lfHeight), style, GraphicsUnit.Pixel);
			}
			catch (Exception)
			{
				// Forces at least 1 pixel, so a zero height that made the first Font constructor
				// throw still produces a font.
				int fallbackSize = Math.Max(1, Math.Abs(lf.lfHeight));
				return new Font("Arial", (float)fallbackSize, style, GraphicsUnit.Pixel);
			}
		}
	}

	/// <summary>
	/// Same pattern as DeleteTextdarstellung, with ava as the cleanup step.
	/// </summary>
	internal unsafe static void* DeleteSymboldarstellung(CSymboldarstellung* a, uint A_0)
	{
		ava(a);
		if ((A_0 & 1u) != 0u)
		{
			@delete(a, 132ul);
		}
		return a;
	}

	internal unsafe static void DestroyContainer(dz* a)
	{
	}

	internal unsafe static ulong GetContainerMaxSize(dx* a)
	{
		return 1317624576693539401ul;
	}

	internal static float fabsf(float _X)
	{
		return (float)Math.Abs((double)_X);
	}

	internal unsafe static void IgnoreProgressMessage(CWrapGeoProgress* a, uint nID)
	{
	}

	/// <summary>
	/// Reads the handle IntPtr from the first 8 bytes of *a and casts its target. The target stays
	/// null until SetProgress stores an object.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static MGeoProgress GetProgress(eb* a)
	{
		GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)a));
		return (MGeoProgress)handle.Target;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static eb* SetProgress(eb* a, MGeoProgress t)
	{
		// Replaces the target of the existing handle. The value in *a does not change, so every
		// native copy of that value sees the new object.
		GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)a));
		handle.Target = t;
		return a;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void FreeProgressHandle(eb* a)
	{
		// Zeroing the slot after Free marks the struct as holding no handle. Any later Get or Set
		// on it reads a zero handle.
		GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)a));
		handle.Free();
		*(long*)a = 0L;
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal unsafe static eb* AllocProgressHandle(eb* a)
	{
		// Creates a normal, unpinned handle with no target and overwrites the slot. Call it only
		// on a slot without a live handle, or that handle is never freed.
		IntPtr handle = GCHandle.ToIntPtr(GCHandle.Alloc(null));
		*(long*)a = (long)handle;
		return a;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsGrenztextStyleWrapperHandled(CGeoGrenztextStyleWrapper* a, uint A_0)
	{
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsPenInvisible(Pen p)
	{
		if (p == null)
		{
			return true;
		}
		if (p.PenType == PenType.SolidColor)
		{
			Color color = p.Color;
			if (color.A == 0)
			{
				return true;
			}
		}
		return false;
	}

	[SecuritySafeCritical]
	internal unsafe static MGeoDrawGrenztextStyle GetGrenztextStyle(ee* a)
	{
		// Same Alloc, Set, Get and Free pattern as the progress handle, holding an
		// MGeoDrawGrenztextStyle.
		GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)a));
		return (MGeoDrawGrenztextStyle)handle.Target;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static ee* SetGrenztextStyle(ee* a, MGeoDrawGrenztextStyle t)
	{
		GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)a));
		handle.Target = t;
		return a;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void FreeGrenztextStyleHandle(ee* a)
	{
		GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)a));
		handle.Free();
		*(long*)a = 0L;
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal unsafe static ee* AllocGrenztextStyleHandle(ee* a)
	{
		IntPtr handle = GCHandle.ToIntPtr(GCHandle.Alloc(null));
		*(long*)a = (long)handle;
		return a;
	}

	[SecuritySafeCritical]
	internal unsafe static MGeoDrawFreeobjectStyle GetFreeobjectStyle(ef* a)
	{
		// Same handle pattern, holding an MGeoDrawFreeobjectStyle; the cast fails if Set stored
		// another type through a shared slot.
		GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)a));
		return (MGeoDrawFreeobjectStyle)handle.Target;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static ef* SetFreeobjectStyle(ef* a, MGeoDrawFreeobjectStyle t)
	{
		GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)a));
		handle.Target = t;
		return a;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void FreeFreeobjectStyleHandle(ef* a)
	{
		GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)a));
		handle.Free();
		*(long*)a = 0L;
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal unsafe static ef* AllocFreeobjectStyleHandle(ef* a)
	{
		IntPtr handle = GCHandle.ToIntPtr(GCHandle.Alloc(null));
		*(long*)a = (long)handle;
		return a;
	}

	[SecuritySafeCritical]
	internal unsafe static MGeoDrawSymbolStyle GetSymbolStyle(eg* a)
	{
		// Same handle pattern, holding an MGeoDrawSymbolStyle.
		GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)a));
		return (MGeoDrawSymbolStyle)handle.Target;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static eg* SetSymbolStyle(eg* a, MGeoDrawSymbolStyle t)
	{
		GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)a));
		handle.Target = t;
		return a;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void FreeSymbolStyleHandle(eg* a)
	{
		GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)a));
		handle.Free();
		*(long*)a = 0L;
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal unsafe static eg* AllocSymbolStyleHandle(eg* a)
	{
		IntPtr handle = GCHandle.ToIntPtr(GCHandle.Alloc(null));
		*(long*)a = (long)handle;
		return a;
	}

	[SecuritySafeCritical]
	internal unsafe static MGeoDrawTextStyle GetTextStyle(eh* a)
	{
		// Same handle pattern, holding an MGeoDrawTextStyle.
		GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)a));
		return (MGeoDrawTextStyle)handle.Target;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static eh* SetTextStyle(eh* a, MGeoDrawTextStyle t)
	{
		GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)a));
		handle.Target = t;
		return a;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void FreeTextStyleHandle(eh* a)
	{
		GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)a));
		handle.Free();
		*(long*)a = 0L;
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal unsafe static eh* AllocTextStyleHandle(eh* a)
	{
		IntPtr handle = GCHandle.ToIntPtr(GCHandle.Alloc(null));
		*(long*)a = (long)handle;
		return a;
	}

	[SecuritySafeCritical]
	internal unsafe static MGeoDrawBorderStyle GetBorderStyle(ei* a)
	{
		// Same handle pattern, holding an MGeoDrawBorderStyle.
		GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)a));
		return (MGeoDrawBorderStyle)handle.Target;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static ei* SetBorderStyle(ei* a, MGeoDrawBorderStyle t)
	{
		GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)a));
		handle.Target = t;
		return a;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void FreeBorderStyleHandle(ei* a)
	{
		GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)a));
		handle.Free();
		*(long*)a = 0L;
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal unsafe static ei* AllocBorderStyleHandle(ei* a)
	{
		IntPtr handle = GCHandle.ToIntPtr(GCHandle.Alloc(null));
		*(long*)a = (long)handle;
		return a;
	}

	[SecuritySafeCritical]
	internal unsafe static Pen GetPen(ej* a)
	{
		// Same handle pattern, holding a Pen. The Pen is not disposed by FreePenHandle; releasing
		// the handle only lets the garbage collector reclaim it.
		GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)a));
		return (Pen)handle.Target;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static ej* SetPen(ej* a, Pen t)
	{
		GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)a));
		handle.Target = t;
		return a;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void FreePenHandle(ej* a)
	{
		GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)a));
		handle.Free();
		*(long*)a = 0L;
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal unsafe static ej* AllocPenHandle(ej* a)
	{
		IntPtr handle = GCHandle.ToIntPtr(GCHandle.Alloc(null));
		*(long*)a = (long)handle;
		return a;
	}

	[SecuritySafeCritical]
	internal unsafe static Brush GetBrush(ek* a)
	{
		// Same handle pattern, holding a Brush; FreeBrushHandle likewise leaves disposal to the
		// holder.
		GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)a));
		return (Brush)handle.Target;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static ek* SetBrush(ek* a, Brush t)
	{
		GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)a));
		handle.Target = t;
		return a;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void FreeBrushHandle(ek* a)
	{
		GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)a));
		handle.Free();
		*(long*)a = 0L;
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal unsafe static ek* AllocBrushHandle(ek* a)
	{
		IntPtr handle = GCHandle.ToIntPtr(GCHandle.Alloc(null));
		*(long*)a = (long)handle;
		return a;
	}

	[SecuritySafeCritical]
	internal unsafe static MGeoDrawAreaStyle GetAreaStyle(el* a)
	{
		// Same handle pattern, holding an MGeoDrawAreaStyle.
		GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)a));
		return (MGeoDrawAreaStyle)handle.Target;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static el* SetAreaStyle(el* a, MGeoDrawAreaStyle t)
	{
		GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)a));
		handle.Target = t;
		return a;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void FreeAreaStyleHandle(el* a)
	{
		GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)a));
		handle.Free();
		*(long*)a = 0L;
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal unsafe static el* AllocAreaStyleHandle(el* a)
	{
		IntPtr handle = GCHandle.ToIntPtr(GCHandle.Alloc(null));
		*(long*)a = (long)handle;
		return a;
	}

	internal unsafe static void* DeleteCString(CString* a, uint A_0)
	{
		alb(a);
		if ((A_0 & 1u) != 0u)
		{
			@delete(a, 48ul);
		}
		return a;
	}

	/// <summary>
	/// Uses the static s_pCurrObj as the owning template. When it is set, pTEbene is wrapped with
	/// that owner and the owner raises its created event; when it is null, the callback does
	/// nothing.
	/// </summary>
	internal unsafe static void OnTemplateEbeneCreated(CGeoTemplateEbene* pTEbene)
	{
		if (MGeoMemTemplate.s_pCurrObj != null)
		{
			MGeoTemplateEbene templateEbene = new MGeoTemplateEbene(pTEbene, (MGeoTemplate)MGeoMemTemplate.s_pCurrObj);
			MGeoMemTemplate.s_pCurrObj.RaiseOnTemplateCreated(templateEbene);
		}
	}

	internal unsafe static void* DeleteVectorObject(eq* a, uint A_0)
	{
		agg(a);
		if ((A_0 & 1u) != 0u)
		{
			@delete(a, 24ul);
		}
		return a;
	}

	internal unsafe static void DestroyVectorValue(et* a)
	{
	}

	internal unsafe static ulong GetPointerVectorMaxSize(eq* a)
	{
		return 2305843009213693951ul;
	}

	internal unsafe static void @delete(void* A_0, void* A_1, l.__clr_placement_new_t A_2)
	{
	}

	internal unsafe static void DestroyHashList(fc* a)
	{
		ahn(a);
	}

	[SecuritySafeCritical]
	internal unsafe static MSelfAggregatedGeographieOptions GetAggregationOptions(fd* a)
	{
		// Same handle pattern as the drawing styles, holding an MSelfAggregatedGeographieOptions.
		GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)a));
		return (MSelfAggregatedGeographieOptions)handle.Target;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static fd* SetAggregationOptions(fd* a, MSelfAggregatedGeographieOptions t)
	{
		GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)a));
		handle.Target = t;
		return a;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void FreeAggregationOptionsHandle(fd* a)
	{
		GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)a));
		handle.Free();
		*(long*)a = 0L;
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal unsafe static fd* AllocAggregationOptionsHandle(fd* a)
	{
		IntPtr handle = GCHandle.ToIntPtr(GCHandle.Alloc(null));
		*(long*)a = (long)handle;
		return a;
	}

	internal unsafe static void DestroyHashVector(fe* a)
	{
		aho(a);
	}

	internal unsafe static void DestroyHashBuckets(fh* a)
	{
		ahp(a);
	}

	internal unsafe static void AssignUInt(uint* _Obj, uint* a)
	{
		*_Obj = *a;
	}

	internal unsafe static void DeallocateListNode(fj* _Al, fk* _Ptr)
	{
		// The allocator argument is not used; only _Ptr and a fixed size are passed to wm.
		wm(_Ptr, 32ul);
	}

	internal unsafe static ulong GetHashListMaxSize(fc* a)
	{
		return 2305843009213693951ul;
	}

	internal unsafe static void AssignNodePointer(fk** _Obj, fk** a)
	{
		*_Obj = *a;
	}

	internal unsafe static void DestroyHashValue(fq* a)
	{
	}

	internal unsafe static void AssignNextNodePointer(fk** _Obj, fk** a)
	{
		*_Obj = *a;
	}

	internal unsafe static ulong GetBucketsMaxSize(fh* a)
	{
		return 576460752303423487ul;
	}

	internal unsafe static ulong GetHashVectorMaxSize(fe* a)
	{
		return 2305843009213693951ul;
	}

	/// <summary>
	/// Reads the first 8 bytes of the guard. A zero value skips aiy, and a nonzero value is passed
	/// to it.
	/// </summary>
	internal unsafe static void ReleaseClearGuard(fb._Clear_guard* a)
	{
		ulong target = *(ulong*)a;
		if (target != 0ul)
		{
			aiy(target);
		}
	}

	/// <summary>
	/// Reads a null-terminated UTF-16 string; a null pointer gives a null string.
	/// </summary>
	internal unsafe static string ESCLTGSTR2DN(char* s)
	{
		IntPtr ptr = new IntPtr(s);
		return Marshal.PtrToStringUni(ptr);
	}

	internal unsafe static Exception CEXC2DN(exception* pExc)
	{
		// Passes a null second argument to the two-argument overload.
		return CEXC2DN(pExc, (string)null);
	}

	internal unsafe static string CSTR2DN(char* s)
	{
		IntPtr ptr = new IntPtr(s);
		return Marshal.PtrToStringUni(ptr);
	}

	internal unsafe static string CSTR2DN(char* s, Encoding encoding)
	{
		IntPtr ptr = new IntPtr(s);
		return Marshal.PtrToStringUni(ptr);
	}

	internal unsafe static Exception CARGIDXEXC2DN(CLtArgumentIndexOutOfRangeException* pExc)
	{
		// The parameter name is null, so only the text from GetCExceptionMsg describes the
		// failure.
		return new ArgumentOutOfRangeException(null, GetCExceptionMsg((exception*)pExc));
	}

	internal unsafe static Exception CINVOPEXC2DN(CLtInvalidOperationException* pExc)
	{
		// The message comes from the native exception through GetCExceptionMsg.
		return new InvalidOperationException(GetCExceptionMsg((exception*)pExc));
	}

	internal static void SafeAssert([MarshalAs(UnmanagedType.U1)] bool b)
	{
	}

	internal static void ThrowNestedModuleLoadException(Exception innerException, Exception nestedException)
	{
		// Carries both exceptions: innerException is the primary load failure and nestedException
		// the one that followed it.
		throw new e.ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
	}



	internal static void RegisterModuleUninitializer(EventHandler handler)
	{
		// RegisterUnloadEvents uses this to hook OnDomainUnload.
		e.ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
	}


	[SecuritySafeCritical]
	internal unsafe static int DefaultDomainCallback(void* cookie)
	{
		GC.KeepAlive(int.MaxValue);
		return 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	[SecuritySafeCritical]
	internal static bool NeedsInitialization()
	{
		// True when ajk holds and the default domain is not yet marked initialized, or when ajl
		// holds while the native flag is false and the startup state is still uninitialized.
		return (ajk() && !s_defaultDomainInitialized) || (ajl() && !s_nativeInitialized && __scrt_current_native_startup_state == __scrt_native_startup_state.uninitialized);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool GetInitializedFlag()
	{
		return s_initialized;
	}

	internal static void ResetDomainUnloadEnabled()
	{
		s_domainUnloadEnabled = 0;
	}

	internal static void ResetDomainUnloadStarted()
	{
		s_domainUnloadStarted = 0;
	}

	internal static void ResetNativeFlag()
	{
		s_nativeFlag = false;
	}

	internal static void ResetProgressState1()
	{
		s_progressState1 = i.Progress.NotStarted;
	}

	internal static void ResetProgressState2()
	{
		s_progressState2 = i.Progress.NotStarted;
	}

	internal static void ResetProgressState3()
	{
		s_progressState3 = i.Progress.NotStarted;
	}

	internal static void ResetProgressState4()
	{
		s_progressState4 = i.Progress.NotStarted;
	}

	[SecuritySafeCritical]
	internal unsafe static void InitializeDefaultAppDomain(i.LanguageSupport* a)
	{
		// akm receives this stage's failure message before ajo runs.
		akm((ft*)a, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
		ajo();
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void RegisterUnloadEvents(i.LanguageSupport* a)
	{
		// akm receives the failure message for this stage before OnDomainUnload is registered.
		akm((ft*)a, "The C++ module failed to load during registration for the unload events.\n");
		RegisterModuleUninitializer(new EventHandler(OnDomainUnload));
	}


	[SecurityCritical]
	internal unsafe static int DomainExitCallback(void* cookie)
	{
		// Runs _exit_callback and clears the default-domain flag. _cexit runs and the startup
		// state resets only when the native CRT was marked initialized. s_nativeInitialized is
		// cleared on every call, and NeedsInitialization reads these flags afterwards.
		_exit_callback();
		s_defaultDomainInitialized = false;
		if (s_nativeCrtInitialized)
		{
			_cexit();
			__scrt_current_native_startup_state = __scrt_native_startup_state.uninitialized;
			s_nativeCrtInitialized = false;
		}
		s_nativeInitialized = false;
		return 0;
	}

}
