/*
 * Holds static helpers that let native-layout structs reach managed objects and that load and
 * unload the module. Most helper groups work on a holder whose first eight bytes store a GCHandle:
 * one method allocates it with a null target, others read or replace the target, and one frees it
 * and writes zero back, so each holder must be allocated before use and freed once. Other helpers
 * forward element access or container cleanup to other routines, copy one pointer-sized word
 * between iterator structs, or compare two values for sort callbacks. The geography and location
 * helpers read an MStructureHierarchy from such a holder and look up structures, layers and
 * location keys. The remaining methods count load attempts, run exit callbacks once, and keep a
 * reference-counted lock object whose handle lives in azr.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using System.Threading;
using d;
using BriveVik.Common;
using BriveVik.Common.Graphics;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Drawing;
using BriveVik.Maps.Aggregation;
using BriveVik.Maps.Aggregation.Algorithms;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Providers;
using BriveVik.Projection;

internal partial class Module1
{
    /// <summary>
    /// Set to 1 by the first coe call that gets through, using Interlocked.Exchange, so later
    /// unload events skip the exit callbacks; cno puts it back to 0. FixedAddressValueType keeps
    /// each of these statics at one fixed address.
    /// </summary>
    [FixedAddressValueType]
    internal static int ayq;



    /// <summary>
    /// Raw GCHandle value of the lock object used by cor and cos; coj turns it back into a handle,
    /// and cok zeroes it before passing a new object to col.
    /// </summary>
    [FixedAddressValueType]
    internal static unsafe void* azr;

    /// <summary>
    /// Nesting count for cop and coq: cop resets it to 0 when no lock object exists yet and then
    /// adds 1, and coq subtracts 1 and calls con when the count reaches 0.
    /// </summary>
    [FixedAddressValueType]
    internal static int azs;

    /// <summary>
    /// Reset to its default value by cnr.
    /// </summary>
    [FixedAddressValueType]
    internal static Progress ays;

    /// <summary>
    /// Cleared to false by cnp.
    /// </summary>
    [FixedAddressValueType]
    internal static bool azb;

    /// <summary>
    /// Reset to its default value by cnq.
    /// </summary>
    [FixedAddressValueType]
    internal static Progress azc;


    /// <summary>
    /// Reset to its default value by cns.
    /// </summary>
    [FixedAddressValueType]
    internal static Progress aze;

    /// <summary>
    /// Reset to its default value by cnt.
    /// </summary>
    [FixedAddressValueType]
    internal static Progress ayu;

    /// <summary>
    /// coe acts only while this is nonzero; cnn sets it to 0.
    /// </summary>
    [FixedAddressValueType]
    internal static int ayz;



    /// <summary>
    /// Gives the ID a fresh handle with a null target through bam and returns the same pointer; bab
    /// is the matching release.
    /// </summary>
    internal unsafe static CAlphanumericAreaID* baa(CAlphanumericAreaID* self)
    {
        bam((l*)self);
        return self;
    }

    /// <summary>
    /// Frees the ID's handle and zeroes its slot; a second call would cast a zero handle, which
    /// throws InvalidOperationException.
    /// </summary>
    internal unsafe static void bab(CAlphanumericAreaID* self)
    {
        bal((l*)self);
    }

    /// <summary>
    /// Returns the ID's string, or DBNull.Value when the string equals "_AID_NICHT_ZUGEORDNET_";
    /// ccl uses that DBNull result to choose its unassigned branch. The string is fetched through
    /// baj twice.
    /// </summary>
    internal unsafe static object bac(CAlphanumericAreaID* self)
    {
        if (baj((l*)self) == "_AID_NICHT_ZUGEORDNET_")
        {
            return DBNull.Value;
        }
        return baj((l*)self);
    }

    /// <summary>
    /// True only for the exact text "_AID_NULL_"; string == compares ordinally, so case and
    /// trailing spaces matter.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool bae(CAlphanumericAreaID* self)
    {
        return baj((l*)self) == "_AID_NULL_";
    }

    /// <summary>
    /// Returns the opposite of bag for the same two IDs.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool bah(CAlphanumericAreaID* self, CAlphanumericAreaID* aid)
    {
        return !bag(self, aid);
    }

    /// <summary>
    /// Reads the handle stored in holder's first eight bytes, frees it and writes 0 back, so the
    /// slot no longer refers to the freed handle.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static void bai(k* holder)
    {
        IntPtr intPtr = new IntPtr(*(long*)holder);
        GCHandle gCHandle = (GCHandle)intPtr;
        gCHandle.Free();
        *(long*)holder = 0L;
    }

    /// <summary>
    /// Casts the stored target to string; a null target, as left by bam, gives null, and a
    /// non-string target throws InvalidCastException.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static string baj(l* holder)
    {
        IntPtr intPtr = new IntPtr(*(long*)holder);
        GCHandle gCHandle = (GCHandle)intPtr;
        return (string)gCHandle.Target;
    }

    /// <summary>
    /// Copies the string reference held by other into holder's existing handle; holder must already
    /// have a handle from bam, since nothing is allocated here.
    /// </summary>
    internal unsafe static l* bak(l* holder, l* other)
    {
        string text = baj(other);
        IntPtr intPtr = new IntPtr(*(long*)holder);
        GCHandle gCHandle = (GCHandle)intPtr;
        gCHandle.Target = text;
        return holder;
    }

    /// <summary>
    /// Replaces the target of holder's existing handle without allocating, so bam must have run
    /// first; coi, cnv and cnz store the text here that a failed load later reports.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static l* bak(l* holder, string t)
    {
        IntPtr intPtr = new IntPtr(*(long*)holder);
        GCHandle gCHandle = (GCHandle)intPtr;
        gCHandle.Target = t;
        return holder;
    }

    /// <summary>
    /// Same release as bai for this holder type: frees the handle and zeroes the slot.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static void bal(l* holder)
    {
        IntPtr intPtr = new IntPtr(*(long*)holder);
        GCHandle gCHandle = (GCHandle)intPtr;
        gCHandle.Free();
        *(long*)holder = 0L;
    }

    /// <summary>
    /// Allocates a normal GCHandle with a null target and writes its value into holder's first
    /// eight bytes, overwriting what was there; calling it twice without bal leaves the first
    /// handle allocated.
    /// </summary>
    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal unsafe static l* bam(l* holder)
    {
        IntPtr value = (IntPtr)GCHandle.Alloc(null);
        *(long*)holder = (long)value.ToPointer();
        return holder;
    }

    /// <summary>
    /// Casts the stored target to IComparer; a target of another type throws InvalidCastException.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static IComparer ban(k* holder)
    {
        IntPtr intPtr = new IntPtr(*(long*)holder);
        GCHandle gCHandle = (GCHandle)intPtr;
        return (IComparer)gCHandle.Target;
    }

    /// <summary>
    /// Read-and-clear of Module1.qp: returns the value it had and leaves false, so a second call
    /// returns false until qp is set again.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool baq()
    {
        bool result = Module1.qp;
        Module1.qp = false;
        return result;
    }

    internal unsafe static void bat(CProgress* self, uint nIDString)
    {
    }

    /// <summary>
    /// Unboxes the stored target as Guid; a null target, as left by bbb, throws
    /// NullReferenceException on unboxing.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static Guid bay(m* holder)
    {
        IntPtr intPtr = new IntPtr(*(long*)holder);
        GCHandle gCHandle = (GCHandle)intPtr;
        return (Guid)gCHandle.Target;
    }

    /// <summary>
    /// Boxes t and makes the box the handle's target; each call stores a new box.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static m* baz(m* holder, Guid t)
    {
        IntPtr intPtr = new IntPtr(*(long*)holder);
        GCHandle gCHandle = (GCHandle)intPtr;
        gCHandle.Target = t;
        return holder;
    }

    /// <summary>
    /// Frees the Guid holder's handle and zeroes its slot.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static void bba(m* holder)
    {
        IntPtr intPtr = new IntPtr(*(long*)holder);
        GCHandle gCHandle = (GCHandle)intPtr;
        gCHandle.Free();
        *(long*)holder = 0L;
    }

    /// <summary>
    /// Allocates the Guid holder's handle with a null target; bay must not run before baz has set a
    /// value.
    /// </summary>
    [DebuggerStepThrough]
    [SecuritySafeCritical]
    internal unsafe static m* bbb(m* holder)
    {
        IntPtr value = (IntPtr)GCHandle.Alloc(null);
        *(long*)holder = (long)value.ToPointer();
        return holder;
    }

    /// <summary>
    /// Casts the stored target to MStructureHierarchy; bgq does the same lookup.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static MStructureHierarchy bbc(o* holder)
    {
        IntPtr intPtr = new IntPtr(*(long*)holder);
        GCHandle gCHandle = (GCHandle)intPtr;
        return (MStructureHierarchy)gCHandle.Target;
    }

    /// <summary>
    /// Stores the hierarchy that bbc and bgq later return for the same pointer; cch calls it with a
    /// CDMLocations pointer cast to o*.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static o* bbd(o* holder, MStructureHierarchy t)
    {
        IntPtr intPtr = new IntPtr(*(long*)holder);
        GCHandle gCHandle = (GCHandle)intPtr;
        gCHandle.Target = t;
        return holder;
    }

    /// <summary>
    /// Frees the hierarchy holder's handle and zeroes its slot.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static void bbe(o* holder)
    {
        IntPtr intPtr = new IntPtr(*(long*)holder);
        GCHandle gCHandle = (GCHandle)intPtr;
        gCHandle.Free();
        *(long*)holder = 0L;
    }

    /// <summary>
    /// Allocates the hierarchy holder's handle with a null target.
    /// </summary>
    [DebuggerStepThrough]
    [SecuritySafeCritical]
    internal unsafe static o* bbf(o* holder)
    {
        IntPtr value = (IntPtr)GCHandle.Alloc(null);
        *(long*)holder = (long)value.ToPointer();
        return holder;
    }

    /// <summary>
    /// True for any non-null double or IConvertible, which includes strings and DBNull; a true
    /// result does not promise a real conversion, since "abc" passes here but GetAsDouble turns it
    /// into 0.0.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool CanGetAsDouble(object wert)
    {
        if (wert == null)
        {
            return false;
        }
        if (wert.GetType() == typeof(double))
        {
            return true;
        }
        return wert is IConvertible;
    }

    internal static double GetAsDouble(object wert)
    {
        if (wert == null)
        {
            return 0.0;
        }
        if (wert.GetType() == typeof(double))
        {
            return Convert.ToDouble(wert);
        }
        if (wert is IConvertible convertible)
        {
            try
            {
                // A null format provider makes string input use the current culture's number
                // format.
                return convertible.ToDouble(null);
            }
            catch (Exception)
            {
                return 0.0;
            }
        }
        return 0.0;
    }

    /// <summary>
    /// Returns the address of the slot at nIndex as computed by cpw, typed as a pointer to a
    /// CDatenspalte pointer; bhx and cbh use the same call for other element types.
    /// </summary>
    internal static unsafe CDatenspalte** bbo(al* array, long nIndex)
    {
        return (CDatenspalte**)cpw((cv*)array, nIndex);
    }

    /// <summary>
    /// Casts the stored target to ITypedList; bbr is identical.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static ITypedList bbq(am* holder)
    {
        IntPtr intPtr = new IntPtr(*(long*)holder);
        GCHandle gCHandle = (GCHandle)intPtr;
        return (ITypedList)gCHandle.Target;
    }

    /// <summary>
    /// Same lookup and cast as bbq.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static ITypedList bbr(am* holder)
    {
        IntPtr intPtr = new IntPtr(*(long*)holder);
        GCHandle gCHandle = (GCHandle)intPtr;
        return (ITypedList)gCHandle.Target;
    }

    /// <summary>
    /// Makes t the target of the holder's existing handle.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static am* bbs(am* holder, ITypedList t)
    {
        IntPtr intPtr = new IntPtr(*(long*)holder);
        GCHandle gCHandle = (GCHandle)intPtr;
        gCHandle.Target = t;
        return holder;
    }

    /// <summary>
    /// Frees the ITypedList holder's handle and zeroes its slot.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static void bbt(am* holder)
    {
        IntPtr intPtr = new IntPtr(*(long*)holder);
        GCHandle gCHandle = (GCHandle)intPtr;
        gCHandle.Free();
        *(long*)holder = 0L;
    }

    /// <summary>
    /// Allocates the ITypedList holder's handle with a null target.
    /// </summary>
    [DebuggerStepThrough]
    [SecuritySafeCritical]
    internal unsafe static am* bbu(am* holder)
    {
        IntPtr value = (IntPtr)GCHandle.Alloc(null);
        *(long*)holder = (long)value.ToPointer();
        return holder;
    }

    /// <summary>
    /// Casts the stored target to PropertyDescriptor.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static PropertyDescriptor bbv(an* holder)
    {
        IntPtr intPtr = new IntPtr(*(long*)holder);
        GCHandle gCHandle = (GCHandle)intPtr;
        return (PropertyDescriptor)gCHandle.Target;
    }

    /// <summary>
    /// Makes t the target of the holder's existing handle.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static an* bbw(an* holder, PropertyDescriptor t)
    {
        IntPtr intPtr = new IntPtr(*(long*)holder);
        GCHandle gCHandle = (GCHandle)intPtr;
        gCHandle.Target = t;
        return holder;
    }

    /// <summary>
    /// Frees the PropertyDescriptor holder's handle and zeroes its slot.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static void bbx(an* holder)
    {
        IntPtr intPtr = new IntPtr(*(long*)holder);
        GCHandle gCHandle = (GCHandle)intPtr;
        gCHandle.Free();
        *(long*)holder = 0L;
    }

    /// <summary>
    /// Allocates the PropertyDescriptor holder's handle with a null target.
    /// </summary>
    [DebuggerStepThrough]
    [SecuritySafeCritical]
    internal unsafe static an* bby(an* holder)
    {
        IntPtr value = (IntPtr)GCHandle.Alloc(null);
        *(long*)holder = (long)value.ToPointer();
        return holder;
    }

    /// <summary>
    /// Forwards the container to bcu under another struct pointer type; the cast changes only the
    /// static type, not the address.
    /// </summary>
    internal unsafe static void bcp(std.aq* container)
    {
        bcu((std.ax*)container);
    }

    internal unsafe static void bcq(std.ar* container)
    {
        bct((std.av*)container);
    }

    internal unsafe static void bcs(std.at* container)
    {
        bcv(container);
    }

    internal unsafe static void bcy(std.ba* container)
    {
        bdk(container);
    }

    /// <summary>
    /// Copies the first eight bytes of source into target and returns target, so both hold the same
    /// pointer value; nothing is allocated or freed.
    /// </summary>
    internal unsafe static std.ae* bcz(std.bb* source, std.ae* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    internal unsafe static void bdd(std.be* container)
    {
        bdn(container);
    }

    /// <summary>
    /// Same eight-byte copy as bcz, for this pair of struct types.
    /// </summary>
    internal unsafe static std.af* bde(std.bf* source, std.af* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    /// <summary>
    /// Passes the container's first eight bytes to bbh together with 1 and 24; bdj passes 32
    /// instead of 24.
    /// </summary>
    internal unsafe static void bdi(std.bh* container)
    {
        bbh(*(long*)container, 1uL, 24uL);
    }

    internal unsafe static void bdj(std.bi* container)
    {
        bbh(*(long*)container, 1uL, 32uL);
    }

    internal unsafe static std.br* bdw(std.ba* source, std.br* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    internal unsafe static std.bs* bdy(std.be* source, std.bs* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    /// <summary>
    /// Overload of bcz for another target type; the copy is the same eight bytes.
    /// </summary>
    internal unsafe static std.ag* bcz(std.bb* source, std.ag* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    internal unsafe static std.p* bde(std.bf* source, std.p* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    /// <summary>
    /// Stores the address in pointer into the iterator's first eight bytes and returns the
    /// iterator.
    /// </summary>
    internal unsafe static std.bv* bej(std.bv* iterator, ushort* pointer)
    {
        *(long*)iterator = (long)pointer;
        return iterator;
    }

    /// <summary>
    /// Builds default tag values and hands them, the range First to Last, the destination and the
    /// allocator to ber, returning ber's result.
    /// </summary>
    internal unsafe static std.ac* bem(std.ac* _First, std.ac* _Last, std.ac* _Dest, std.bn* _Al)
    {
        std._General_ptr_iterator_tag _Iter_cat = default(std._General_ptr_iterator_tag);
        return ber(_First, _Last, _Dest, _Al, _Iter_cat, default(std._Any_tag));
    }

    /// <summary>
    /// Same forwarding as bem, to bes for this element type.
    /// </summary>
    internal unsafe static std.ad* ben(std.ad* _First, std.ad* _Last, std.ad* _Dest, std.bp* _Al)
    {
        std._General_ptr_iterator_tag _Iter_cat = default(std._General_ptr_iterator_tag);
        return bes(_First, _Last, _Dest, _Al, _Iter_cat, default(std._Any_tag));
    }

    internal unsafe static void delete(void* pointer, void* place)
    {
    }

    /// <summary>
    /// Sets the enumerator's leading int to 0; cbn reads that int, cbo adds 1 and cbp resets it.
    /// </summary>
    internal unsafe static CGeoEnumerator* bfs(CGeoEnumerator* self)
    {
        *(int*)self = 0;
        return self;
    }

    /// <summary>
    /// Scales rand by 10000 into a key, lets AggregationStructure pick its default fill for that
    /// key, and converts the fill's representative color to a Win32 value, which holds red in the
    /// low byte, then green, then blue. The result follows the current rand sequence, so repeated
    /// calls can return the same color.
    /// </summary>
    internal static uint GenerateNewDistrictColor()
    {
        return (uint)ColorTranslator.ToWin32(CommonBrush.GetRepresentativeColor(AggregationStructure.GetDefaultAggregateFill((object)(rand() * 10000.0))));
    }

    internal unsafe static void bgj(CDistManDoc* document, CString* text)
    {
    }

    /// <summary>
    /// Casts the stored target to SpatialReference; bgm is identical.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static SpatialReference bgl(cy* holder)
    {
        IntPtr intPtr = new IntPtr(*(long*)holder);
        GCHandle gCHandle = (GCHandle)intPtr;
        return (SpatialReference)gCHandle.Target;
    }

    /// <summary>
    /// Same lookup and cast as bgl.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static SpatialReference bgm(cy* holder)
    {
        IntPtr intPtr = new IntPtr(*(long*)holder);
        GCHandle gCHandle = (GCHandle)intPtr;
        return (SpatialReference)gCHandle.Target;
    }

    /// <summary>
    /// Makes t the target of the holder's existing handle.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static cy* bgn(cy* holder, SpatialReference t)
    {
        IntPtr intPtr = new IntPtr(*(long*)holder);
        GCHandle gCHandle = (GCHandle)intPtr;
        gCHandle.Target = t;
        return holder;
    }

    /// <summary>
    /// Frees the SpatialReference holder's handle and zeroes its slot.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static void bgo(cy* holder)
    {
        IntPtr intPtr = new IntPtr(*(long*)holder);
        GCHandle gCHandle = (GCHandle)intPtr;
        gCHandle.Free();
        *(long*)holder = 0L;
    }

    /// <summary>
    /// Allocates the SpatialReference holder's handle with a null target.
    /// </summary>
    [DebuggerStepThrough]
    [SecuritySafeCritical]
    internal unsafe static cy* bgp(cy* holder)
    {
        IntPtr value = (IntPtr)GCHandle.Alloc(null);
        *(long*)holder = (long)value.ToPointer();
        return holder;
    }

    /// <summary>
    /// Same lookup as bbc; the geography and location helpers call it on CGeographie and
    /// CDMLocations pointers cast to o*, so those structs must hold the hierarchy's handle in their
    /// first eight bytes.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static MStructureHierarchy bgq(o* holder)
    {
        IntPtr intPtr = new IntPtr(*(long*)holder);
        GCHandle gCHandle = (GCHandle)intPtr;
        return (MStructureHierarchy)gCHandle.Target;
    }

    internal unsafe static CGebietsNachbarnUsw* bgx(dd* array, long nIndex)
    {
        return bhn(array, nIndex);
    }

    internal unsafe static int* bhb(de* array, long nIndex)
    {
        return bho(array, nIndex);
    }

    internal unsafe static void bhd(std.df* container)
    {
        bhg(container);
    }

    internal unsafe static void bhf(std.dg* container)
    {
        bhj(container);
    }

    internal unsafe static void bhu(std.dj* container)
    {
        bhv(container);
    }

    /// <summary>
    /// Passes strOp to cpa and returns self unchanged.
    /// </summary>
    internal unsafe static CCompositeUndoOperation* bhw(CCompositeUndoOperation* self, CDistManDoc* pDoc, CString* strOp)
    {
        cpa(strOp);
        return self;
    }

    /// <summary>
    /// Returns the address of the slot at nIndex from cpw, typed as a pointer to a CFPolyPolygon
    /// pointer.
    /// </summary>
    internal unsafe static CFPolyPolygon** bhx(dm* array, long nIndex)
    {
        return (CFPolyPolygon**)cpw((cv*)array, nIndex);
    }

    internal unsafe static CFPolygon* bib(dn* array, long nIndex)
    {
        return bjc(array, nIndex);
    }

    internal unsafe static CFPoint* bif(dp* array, long nIndex)
    {
        return bjd(array, nIndex);
    }

    internal unsafe static _PretestAbstand* bil(dq* array, long nIndex)
    {
        return bje(array, nIndex);
    }

    internal unsafe static void bin(std.dr* container)
    {
        bis(container);
    }

    internal unsafe static void bip(std.ds* container)
    {
        biv(container);
    }

    internal unsafe static void bir(std.dt* container)
    {
        biy(container);
    }

    internal unsafe static uint* bjv(ef* array, long nIndex)
    {
        return bjz(array, nIndex);
    }

    /// <summary>
    /// Returns the address of the element slot from cqn typed as a pointer to a CDMLocation
    /// pointer; bkg instead reads that slot and returns the stored pointer.
    /// </summary>
    internal unsafe static CDMLocation** bkb(ek* array, long nIndex)
    {
        return (CDMLocation**)cqn((en*)array, nIndex);
    }

    /// <summary>
    /// Gets the list element at rPosition through bkk, typed as a pointer to a CDMLocation pointer.
    /// </summary>
    internal unsafe static CDMLocation** bkd(fi* list, POSITION* rPosition)
    {
        return (CDMLocation**)bkk((fk*)list, rPosition);
    }

    /// <summary>
    /// Reads the eight-byte value at the address cro gives for nIndex and reinterprets it as a
    /// CDMLocation pointer.
    /// </summary>
    internal unsafe static CDMLocation* bkg(ek* array, long nIndex)
    {
        return (CDMLocation*)(*(long*)cro((en*)array, nIndex));
    }

    internal unsafe static CAlphanumericAreaID* bkq(fg* array, long nIndex)
    {
        return bko(array, nIndex);
    }

    internal unsafe static double* bkw(fl* array, long nIndex)
    {
        return bme(array, nIndex);
    }

    internal unsafe static fg* bkx(fj* array, long nIndex)
    {
        return bmf(array, nIndex);
    }

    internal unsafe static StandortumkreiseErzeugen_Entry* ble(fn* array, long nIndex)
    {
        return bmh(array, nIndex);
    }

    internal unsafe static void blg(std.fo* container)
    {
        blq(container);
    }

    internal unsafe static std.fd* bli(std.fp* source, std.fd* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    internal unsafe static std.ey* bli(std.fp* source, std.ey* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    internal unsafe static std.fq* bll(std.fr* source, std.fq* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    internal unsafe static void bln(std.ft* container)
    {
        blv(container);
    }

    /// <summary>
    /// Passes the container's first eight bytes to bbh together with 1 and 24.
    /// </summary>
    internal unsafe static void blp(std.fu* container)
    {
        bbh(*(long*)container, 1uL, 24uL);
    }

    /// <summary>
    /// Hands the entry range, destination, allocator and default tags to bmt and returns its
    /// result.
    /// </summary>
    internal unsafe static StandortumkreiseErzeugen_Entry* bmr(StandortumkreiseErzeugen_Entry* _First, StandortumkreiseErzeugen_Entry* _Last, StandortumkreiseErzeugen_Entry* _Dest, std.fv* _Al)
    {
        std._General_ptr_iterator_tag _Iter_cat = default(std._General_ptr_iterator_tag);
        return bmt(_First, _Last, _Dest, _Al, _Iter_cat, default(std._Any_tag));
    }

    /// <summary>
    /// Float overload that stays in single precision through sqrtf; a negative argument yields NaN.
    /// </summary>
    internal static float sqrt(float _Xx)
    {
        return sqrtf(_Xx);
    }

    internal unsafe static CFPoint* bna(hg* array, long nIndex)
    {
        return bsn(array, nIndex);
    }

    internal unsafe static float* bnh(hh* array, long nIndex)
    {
        return bso(array, nIndex);
    }

    internal unsafe static CFPointWithWeight* bnm(hi* array, long nIndex)
    {
        return bsp(array, nIndex);
    }

    internal unsafe static CDmVgOptimierungBarriere* bnr(hj* array, long nIndex)
    {
        return bsq(array, nIndex);
    }

    internal unsafe static int* bok(hf* array, long nIndex)
    {
        return boh(array, nIndex);
    }

    internal unsafe static _KundeMitDistanz* boq(hm* array, long nIndex)
    {
        return bsw(array, nIndex);
    }

    internal unsafe static _MaData* bou(hn* array, long nIndex)
    {
        return bsx(array, nIndex);
    }

    internal unsafe static int* boy(ho* array, long nIndex)
    {
        return bsy(array, nIndex);
    }

    internal unsafe static CDWordArray* bpc(hp* array, long nIndex)
    {
        return bsz(array, nIndex);
    }

    /// <summary>
    /// Comparison callback ordering ints read as unsigned in descending order: -1 when the first is
    /// larger, 1 when it is smaller, 0 when equal. Example: -1 and 5 are read as 4294967295 and 5,
    /// so the result is -1 and the negative value sorts first.
    /// </summary>
    internal unsafe static int bpd(void* ptr1, void* ptr2)
    {
        uint num = (uint)(*(int*)ptr1);
        uint num2 = (uint)(*(int*)ptr2);
        if (num == num2)
        {
            return 0;
        }
        int result = -1;
        if (num >= num2)
        {
            result = -result;
        }
        return -result;
    }

    internal unsafe static COrderedDistrict* bpj(hq* array, long nIndex)
    {
        return bta(array, nIndex);
    }

    internal unsafe static void bpk(std.hr* container)
    {
        bpy((std.ia*)container);
    }

    internal unsafe static void bpl(std.hs* container)
    {
        bpx((std.hz*)container);
    }

    internal unsafe static void bpn(std.ht* container)
    {
        bqh(container);
    }

    internal unsafe static void bpp(std.hu* container)
    {
        bqk(container);
    }

    internal unsafe static void bpr(std.hv* container)
    {
        bqo(container);
    }

    internal unsafe static void bpt(std.hw* container)
    {
        bqs(container);
    }

    internal unsafe static void bpv(std.hx* container)
    {
        bqv(container);
    }

    internal unsafe static void bqa(std.ib* container)
    {
        brn(container);
    }

    internal unsafe static std.ic* bqc(std.ds* source, std.ic* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    internal unsafe static void bqe(std.ie* container)
    {
        brq(container);
    }

    internal unsafe static void bqg(std.ig* container)
    {
        brt(container);
    }

    internal unsafe static void bqy(std.iq* container)
    {
        bry(container);
    }

    internal unsafe static std.gw* bra(std.ir* source, std.gw* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    internal unsafe static void brg(std.iv* container)
    {
        bsc(container);
    }

    internal unsafe static std.gx* bri(std.iw* source, std.gx* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    internal unsafe static void brw(std.jd* container)
    {
        bbh(*(long*)container, 1uL, 32uL);
    }

    internal unsafe static void brx(std.je* container)
    {
        bbh(*(long*)container, 1uL, 24uL);
    }

    internal unsafe static std.jn* bsh(std.iq* source, std.jn* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    internal unsafe static std.jo* bsk(std.iv* source, std.jo* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    /// <summary>
    /// Runs csi on self and, only when bit 0 of flags is set, also passes self to delete with a
    /// size of 48; self is returned in both cases.
    /// </summary>
    internal unsafe static void* btc(cz* self, uint flags)
    {
        csi(self);
        if ((flags & 1u) != 0u)
        {
            delete((void*)self, 48uL);
        }
        return (void*)self;
    }

    internal unsafe static void btd(std.jr* container)
    {
        bte((std.jt*)container);
    }

    internal unsafe static void btj(std.ju* container)
    {
        btr(container);
    }

    internal unsafe static std.hd* btk(std.jv* source, std.hd* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    internal unsafe static void btq(std.jy* container)
    {
        bbh(*(long*)container, 1uL, 32uL);
    }

    internal unsafe static std.kd* btz(std.ju* source, std.kd* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    internal unsafe static std.gy* bra(std.ir* source, std.gy* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    /// <summary>
    /// Stores the CFPoint address into the iterator's first eight bytes and returns the iterator.
    /// </summary>
    internal unsafe static std.kf* buq(std.kf* iterator, CFPoint* pointer)
    {
        *(long*)iterator = (long)pointer;
        return iterator;
    }

    /// <summary>
    /// Stores the uint address into the iterator's first eight bytes and returns the iterator.
    /// </summary>
    internal unsafe static std.kg* bus(std.kg* iterator, uint* pointer)
    {
        *(long*)iterator = (long)pointer;
        return iterator;
    }

    /// <summary>
    /// Hands the range, destination, allocator and default tags to bvi and returns its result.
    /// </summary>
    internal unsafe static std.gp* bux(std.gp* _First, std.gp* _Last, std.gp* _Dest, std.jf* _Al)
    {
        std._General_ptr_iterator_tag _Iter_cat = default(std._General_ptr_iterator_tag);
        return bvi(_First, _Last, _Dest, _Al, _Iter_cat, default(std._Any_tag));
    }

    internal unsafe static std.gr* buy(std.gr* _First, std.gr* _Last, std.gr* _Dest, std.jj* _Al)
    {
        std._General_ptr_iterator_tag _Iter_cat = default(std._General_ptr_iterator_tag);
        return bvj(_First, _Last, _Dest, _Al, _Iter_cat, default(std._Any_tag));
    }

    internal unsafe static std.hb* btk(std.jv* source, std.hb* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    internal unsafe static std.hc* bvl(std.hc* _First, std.hc* _Last, std.hc* _Dest, std.kb* _Al)
    {
        std._General_ptr_iterator_tag _Iter_cat = default(std._General_ptr_iterator_tag);
        return bvs(_First, _Last, _Dest, _Al, _Iter_cat, default(std._Any_tag));
    }

    internal unsafe static std.he* bwi(std.hw* source, std.he* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    /// <summary>
    /// Ascending unsigned comparison: -1 when the first is smaller, 1 when larger, 0 when equal.
    /// Example: 7 and -2 are read as 7 and 4294967294, so the result is -1.
    /// </summary>
    internal unsafe static int bwj(void* ptr1, void* ptr2)
    {
        uint num = (uint)(*(int*)ptr1);
        uint num2 = (uint)(*(int*)ptr2);
        if (num == num2)
        {
            return 0;
        }
        int result = -1;
        if (num >= num2)
        {
            result = -result;
        }
        return result;
    }

    internal unsafe static CFarbOptHelpStruct* bxd(ku* array, long nIndex)
    {
        return byk(array, nIndex);
    }

    internal unsafe static void bxe(std.kv* container)
    {
        bxj((std.kz*)container);
    }

    internal unsafe static void bxf(std.kw* container)
    {
        bxi((std.ky*)container);
    }

    internal unsafe static void bxh(std.kx* container)
    {
        bxl(container);
    }

    internal unsafe static void bxo(std.lc* container)
    {
        bxy(container);
    }

    internal unsafe static void bxr(std.lf* container)
    {
        bya(container);
    }

    internal unsafe static void bxw(std.lj* container)
    {
        bbh(*(long*)container, 1uL, 24uL);
    }

    internal unsafe static void bxx(std.lk* container)
    {
        bbh(*(long*)container, 1uL, 24uL);
    }

    internal unsafe static std.lt* byf(std.lf* source, std.lt* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    internal unsafe static std.lu* byh(std.lc* source, std.lu* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    internal unsafe static std.kp* byq(std.kp* _First, std.kp* _Last, std.kp* _Dest, std.lr* _Al)
    {
        std._General_ptr_iterator_tag _Iter_cat = default(std._General_ptr_iterator_tag);
        return bys(_First, _Last, _Dest, _Al, _Iter_cat, default(std._Any_tag));
    }

    internal unsafe static std.ko* byr(std.ko* _First, std.ko* _Last, std.ko* _Dest, std.lp* _Al)
    {
        std._General_ptr_iterator_tag _Iter_cat = default(std._General_ptr_iterator_tag);
        return byt(_First, _Last, _Dest, _Al, _Iter_cat, default(std._Any_tag));
    }

    /// <summary>
    /// fmodf gives a result with the sign of _Xx, so fmod(-7, 3) is -1, not 2.
    /// </summary>
    internal static float fmod(float _Xx, float _Yx)
    {
        return fmodf(_Xx, _Yx);
    }

    /// <summary>
    /// Goes through double and back; both conversions are exact for every float, so the result is
    /// the float's magnitude.
    /// </summary>
    internal static float fabs(float _Xx)
    {
        return (float)Math.Abs((double)_Xx);
    }

    /// <summary>
    /// Returns the first element, or null for an empty sequence, so an empty sequence and a leading
    /// null element look the same; a null e throws NullReferenceException.
    /// </summary>
    internal static object GetFirst(IEnumerable e)
    {
        IEnumerator enumerator = e.GetEnumerator();
        try
        {
            if (enumerator.MoveNext())
            {
                return enumerator.Current;
            }
        }
        finally
        {
            // Disposes the enumerator on every path, including the early return, when it
            // implements IDisposable, as foreach would.
            if (enumerator is IDisposable disposable)
            {
                disposable.Dispose();
            }
        }
        return null;
    }

    internal unsafe static void byw(lx* array)
    {
        csv((CPtrArray*)array);
    }

    /// <summary>
    /// Subtracts dw from the number of structures and truncates to ushort, so a dw above the count
    /// wraps around: 3 structures and dw 5 give -2, returned as 65534.
    /// </summary>
    internal unsafe static ushort byz(CGeographie* self, ushort dw)
    {
        return (ushort)(bgq((o*)self).Structures.Length - dw);
    }

    /// <summary>
    /// Writes the first structure's physical map bounds into result through ctp in the order left,
    /// top, right, bottom; with no structures it throws InvalidOperationException.
    /// </summary>
    internal unsafe static CFGstv* bza(CGeographie* self, CFGstv* result)
    {
        if (bgq((o*)self).Structures.Length <= 0)
        {
            throw new InvalidOperationException();
        }
        RectangleF bounds = bgq((o*)self).Structures[0].PhysicalLayer.PhysicalMap.Bounds;
        ctp(result, bounds.Left, bounds.Top, bounds.Right, bounds.Bottom);
        return result;
    }

    /// <summary>
    /// Returns, as float, the average coordinates-per-meter that DistanceCalculation computes for
    /// the first structure's ParentPlacement with that structure's projection settings; unlike bza
    /// there is no length check, so an empty Structures array throws IndexOutOfRangeException.
    /// </summary>
    internal unsafe static float bzb(CGeographie* self)
    {
        RectangleF parentPlacement = ((IRectBound)bgq((o*)self).Structures[0]).ParentPlacement;
        IGeographicStructure[] structures = bgq((o*)self).Structures;
        DistanceCalculation.CoordinatesPerMeter coordinatesPerMeter = DistanceCalculation.GetCenterpointCoordinatesPerMeter(parentPlacement, structures[0].PhysicalLayer.PhysicalMap.ProjectionSettings);
        return (float)coordinatesPerMeter.Average;
    }

    internal unsafe static void bzd(ly* array)
    {
        csv((CPtrArray*)array);
    }

    /// <summary>
    /// Calls ctk with bzw's value and -1 only when ctl on the cache differs from bzw, so a cache
    /// already matching is left alone; bzw is evaluated twice when the call happens.
    /// </summary>
    internal unsafe static void bzo(CGeoEbene* self, CByteArray* pCache)
    {
        long a = bzw(self);
        if (ctl((md*)pCache) != a)
        {
            ctk((md*)pCache, bzw(self), -1L);
        }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool bzp(CGeoEbene* self, uint dwAreaIndex)
    {
        // True when the area blocks growing or shrinking; bzn runs a second time only when
        // PreventGrowing is false.
        return bzn(self, dwAreaIndex).PreventGrowing || bzn(self, dwAreaIndex).PreventShrinking;
    }

    internal unsafe static CGeoEbene* can(CGeoEbene* self)
    {
        return self;
    }

    /// <summary>
    /// Forwards to caw with the text from cpd, 0, and every remaining argument at its type's
    /// maximum: 65535 for the three ushorts and 255 for the two bytes.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool cax(CGeoEbeneExt* self, uint dwAreaIndex, CString* strText)
    {
        return caw(self, dwAreaIndex, cpd(strText), 0L, ushort.MaxValue, ushort.MaxValue, ushort.MaxValue, byte.MaxValue, byte.MaxValue);
    }

    /// <summary>
    /// Frees this holder's handle and zeroes its slot.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static void cba(lz* holder)
    {
        IntPtr intPtr = new IntPtr(*(long*)holder);
        GCHandle gCHandle = (GCHandle)intPtr;
        gCHandle.Free();
        *(long*)holder = 0L;
    }

    /// <summary>
    /// Allocates this holder's handle with a null target.
    /// </summary>
    [DebuggerStepThrough]
    [SecuritySafeCritical]
    internal unsafe static lz* cbb(lz* holder)
    {
        IntPtr value = (IntPtr)GCHandle.Alloc(null);
        *(long*)holder = (long)value.ToPointer();
        return holder;
    }

    /// <summary>
    /// Casts the stored target to IGeographicStructure; cbd is identical.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static IGeographicStructure cbc(ma* holder)
    {
        IntPtr intPtr = new IntPtr(*(long*)holder);
        GCHandle gCHandle = (GCHandle)intPtr;
        return (IGeographicStructure)gCHandle.Target;
    }

    /// <summary>
    /// Same lookup and cast as cbc.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static IGeographicStructure cbd(ma* holder)
    {
        IntPtr intPtr = new IntPtr(*(long*)holder);
        GCHandle gCHandle = (GCHandle)intPtr;
        return (IGeographicStructure)gCHandle.Target;
    }

    /// <summary>
    /// Makes t the target of the holder's existing handle.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static ma* cbe(ma* holder, IGeographicStructure t)
    {
        IntPtr intPtr = new IntPtr(*(long*)holder);
        GCHandle gCHandle = (GCHandle)intPtr;
        gCHandle.Target = t;
        return holder;
    }

    /// <summary>
    /// Frees the IGeographicStructure holder's handle and zeroes its slot.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static void cbf(ma* holder)
    {
        IntPtr intPtr = new IntPtr(*(long*)holder);
        GCHandle gCHandle = (GCHandle)intPtr;
        gCHandle.Free();
        *(long*)holder = 0L;
    }

    /// <summary>
    /// Allocates the IGeographicStructure holder's handle with a null target.
    /// </summary>
    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal unsafe static ma* cbg(ma* holder)
    {
        IntPtr value = (IntPtr)GCHandle.Alloc(null);
        *(long*)holder = (long)value.ToPointer();
        return holder;
    }

    /// <summary>
    /// Returns the address of the slot at nIndex from cpw; djt returns the pointer stored in that
    /// kind of slot instead.
    /// </summary>
    internal unsafe static CGeoEbeneExt** cbh(lx* array, long nIndex)
    {
        return (CGeoEbeneExt**)cpw((cv*)array, nIndex);
    }

    /// <summary>
    /// Reads the eight-byte value at the address djw gives for nIndex and reinterprets it as a
    /// CGeoEbeneExt pointer.
    /// </summary>
    internal unsafe static CGeoEbeneExt* djt(lx* array, long nIndex)
    {
        return (CGeoEbeneExt*)(*(long*)djw((cv*)array, nIndex));
    }

    internal unsafe static void cbl(std.mc* container)
    {
        cbm(container);
    }

    /// <summary>
    /// Current position of the enumerator, held in its first four bytes.
    /// </summary>
    internal unsafe static int cbn(CGeoEnumerator* self)
    {
        return *(int*)self;
    }

    /// <summary>
    /// Advances the position by one with no upper bound; callers compare it against their own
    /// count.
    /// </summary>
    internal unsafe static void cbo(CGeoEnumerator* self)
    {
        *(int*)self = *(int*)self + 1;
    }

    internal unsafe static void cbp(CGeoEnumerator* self)
    {
        *(int*)self = 0;
    }

    internal unsafe static void cbr(CIntPair* pair)
    {
    }

    internal unsafe static LocationTyp cca(CDMLocation* self)
    {
        return default(LocationTyp);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool ccb(CDMLocation* self, CDistManDoc* pDoc)
    {
        return false;
    }

    /// <summary>
    /// Returns the aggregation layer for the structure at index n, or null when LocationLayers has
    /// no entry for it; an n outside Structures throws IndexOutOfRangeException.
    /// </summary>
    internal unsafe static AggregationStructure ccf(CDMLocations* self, int n)
    {
        AggregationStructure result = null;
        IGeographicStructure key = bgq((o*)self).Structures[n];
        if (bgq((o*)self).LocationLayers.ContainsKey(key))
        {
            result = bgq((o*)self).LocationLayers[key];
        }
        return result;
    }

    /// <summary>
    /// Matches by reference, not Equals, comparing the structure bzg returns for ebene with each
    /// entry; the first match wins and -1 means the layer is not in the hierarchy.
    /// </summary>
    internal unsafe static int ccg(CDMLocations* self, CGeoEbene* ebene)
    {
        int num = 0;
        // Guards the do-while so an empty Structures array returns -1 without reading element 0;
        // the length is read again on each pass.
        if (num < bgq((o*)self).Structures.Length)
        {
            do
            {
                if ((object)bzg(ebene) == bgq((o*)self).Structures[num])
                {
                    return num;
                }
                num++;
            }
            while (num < bgq((o*)self).Structures.Length);
        }
        return -1;
    }

    /// <summary>
    /// Stores sh in the holder at the start of self, where bgq reads it for every location lookup.
    /// </summary>
    internal unsafe static void cch(CDMLocations* self, MStructureHierarchy sh)
    {
        bbd((o*)self, sh);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool cci(CDMLocations* self, CGeoEbene* ebene)
    {
        // True only when ebene is in the hierarchy and that structure has an aggregation layer.
        int num = ccg(self, ebene);
        return num >= 0 && ccf(self, num) != null;
    }

    /// <summary>
    /// Returns the location keys assigned to a district ID. A null astLocations throws at once,
    /// since the method is not an iterator; the rest is a LINQ query run as the caller enumerates.
    /// </summary>
    internal unsafe static IEnumerable<object> ccl(CDMLocations* self, AggregationStructure astLocations, CAlphanumericAreaID* aidDistrikt)
    {
        if (astLocations == null)
        {
            throw new ArgumentNullException("astLocations");
        }
        // Used only in the assigned branch to drop null and DBNull keys.
        Func<object, bool> predicate = _FilterHelper.IsNotNullOrDbNull;
        // bac gives DBNull for the unassigned ID; the ID must hold a string, since a null one
        // reaches GetType and throws NullReferenceException.
        if (bac(aidDistrikt).GetType() == typeof(DBNull))
        {
            IEnumerable<object> source = astLocations.Reference.BelongsTo(DBNull.Value).Cast<object>();
            IEnumerable<object> source2 = astLocations.GetUnreferencedKeys().Cast<object>();
            // Unassigned locations are keys that BelongsTo maps to DBNull plus keys with no
            // reference at all; the union lists each key once.
            return source.Union(source2).Distinct();
        }
        // bac is evaluated again here; BelongsTo runs now, while the cast and filter run during
        // enumeration.
        return astLocations.Reference.BelongsTo(bac(aidDistrikt)).Cast<object>().Where(predicate);
    }

    /// <summary>
    /// Collects into result the locations of ebene that belong to aid and returns whether ctu then
    /// reports more than zero for result.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool ccm(CDMLocations* self, CGeoEbene* ebene, CAlphanumericAreaID* aid, ek* result)
    {
        int num = ccg(self, ebene);
        if (num < 0)
        {
            // Returns before result is touched, so it keeps its earlier contents when ebene is not
            // in the hierarchy or has no layer.
            return false;
        }
        AggregationStructure aggregationStructure = ccf(self, num);
        if (aggregationStructure == null)
        {
            return false;
        }
        ctv((en*)result);
        using (IEnumerator<object> enumerator = ccl(self, aggregationStructure, aid).GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                object current = enumerator.Current;
                // cck maps each key to a location; keys without one are skipped rather than added
                // as null.
                CDMLocation* ptr = cck(self, ebene, current);
                if (ptr != null)
                {
                    ccq(result, ptr);
                }
            }
        }
        return ctu((en*)result) > 0;
    }

    /// <summary>
    /// Fills result with the location of every element in ebene's aggregation layer.
    /// </summary>
    internal unsafe static void ccp(CDMLocations* self, CGeoEbene* ebene, ek* result)
    {
        // Unlike ccm, result goes through ctv before any lookup, so a missing structure or layer
        // leaves it in its post-ctv state.
        ctv((en*)result);
        int num = ccg(self, ebene);
        if (num >= 0)
        {
            AggregationStructure aggregationStructure = ccf(self, num);
            if (aggregationStructure != null)
            {
                IEnumerator enumerator = ((IEnumerable)aggregationStructure.Elements).GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        ILayerElement layerElement = (ILayerElement)enumerator.Current;
                        // Null elements have no key and are skipped.
                        if (layerElement == null)
                        {
                            continue;
                        }
                        CDMLocation* ptr = cck(self, ebene, (object)layerElement.Key);
                        if (ptr != null)
                        {
                            ccq(result, ptr);
                        }
                    }
                }
                finally
                {
                    if (enumerator is IDisposable disposable)
                    {
                        disposable.Dispose();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the stored target without a cast, so it never throws InvalidCastException; ccs is
    /// identical.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static object ccr(mk* holder)
    {
        IntPtr intPtr = new IntPtr(*(long*)holder);
        GCHandle gCHandle = (GCHandle)intPtr;
        return gCHandle.Target;
    }

    /// <summary>
    /// Same lookup as ccr.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static object ccs(mk* holder)
    {
        IntPtr intPtr = new IntPtr(*(long*)holder);
        GCHandle gCHandle = (GCHandle)intPtr;
        return gCHandle.Target;
    }

    /// <summary>
    /// Makes t the target of the holder's existing handle.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static mk* cct(mk* holder, object t)
    {
        IntPtr intPtr = new IntPtr(*(long*)holder);
        GCHandle gCHandle = (GCHandle)intPtr;
        gCHandle.Target = t;
        return holder;
    }

    /// <summary>
    /// Frees the object holder's handle and zeroes its slot.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static void ccu(mk* holder)
    {
        IntPtr intPtr = new IntPtr(*(long*)holder);
        GCHandle gCHandle = (GCHandle)intPtr;
        gCHandle.Free();
        *(long*)holder = 0L;
    }

    /// <summary>
    /// Allocates the object holder's handle with a null target.
    /// </summary>
    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal unsafe static mk* ccv(mk* holder)
    {
        IntPtr value = (IntPtr)GCHandle.Alloc(null);
        *(long*)holder = (long)value.ToPointer();
        return holder;
    }

    /// <summary>
    /// Casts the stored target to AggregationStructure; ccx is identical.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static AggregationStructure ccw(ml* holder)
    {
        IntPtr intPtr = new IntPtr(*(long*)holder);
        GCHandle gCHandle = (GCHandle)intPtr;
        return (AggregationStructure)gCHandle.Target;
    }

    /// <summary>
    /// Same lookup and cast as ccw.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static AggregationStructure ccx(ml* holder)
    {
        IntPtr intPtr = new IntPtr(*(long*)holder);
        GCHandle gCHandle = (GCHandle)intPtr;
        return (AggregationStructure)gCHandle.Target;
    }

    /// <summary>
    /// Makes t the target of the holder's existing handle.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static ml* ccy(ml* holder, AggregationStructure t)
    {
        IntPtr intPtr = new IntPtr(*(long*)holder);
        GCHandle gCHandle = (GCHandle)intPtr;
        gCHandle.Target = t;
        return holder;
    }

    /// <summary>
    /// Frees the AggregationStructure holder's handle and zeroes its slot.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static void ccz(ml* holder)
    {
        IntPtr intPtr = new IntPtr(*(long*)holder);
        GCHandle gCHandle = (GCHandle)intPtr;
        gCHandle.Free();
        *(long*)holder = 0L;
    }

    /// <summary>
    /// Allocates the AggregationStructure holder's handle with a null target.
    /// </summary>
    [DebuggerStepThrough]
    [SecuritySafeCritical]
    internal unsafe static ml* cda(ml* holder)
    {
        IntPtr value = (IntPtr)GCHandle.Alloc(null);
        *(long*)holder = (long)value.ToPointer();
        return holder;
    }

    internal unsafe static void cdg(std.mn* container)
    {
        cdh((std.mp*)container);
    }

    internal unsafe static void cdi(std.mq* container)
    {
        cdq(container);
    }

    internal unsafe static std.mj* cdk(std.mr* source, std.mj* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    /// <summary>
    /// Passes the container's first eight bytes to bbh together with 1 and 80.
    /// </summary>
    internal unsafe static void cdp(std.mu* container)
    {
        bbh(*(long*)container, 1uL, 80uL);
    }

    internal unsafe static std.mz* cdw(std.mq* source, std.mz* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    internal unsafe static std.me* cdk(std.mr* source, std.me* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    /// <summary>
    /// Stores the CDMLocationGlobalID address into the iterator's first eight bytes and returns the
    /// iterator.
    /// </summary>
    internal unsafe static std.nb* ced(std.nb* iterator, CDMLocationGlobalID* pointer)
    {
        *(long*)iterator = (long)pointer;
        return iterator;
    }

    /// <summary>
    /// Hands the range, destination, allocator and default tags to ceh and returns its result.
    /// </summary>
    internal unsafe static std.mi* cef(std.mi* _First, std.mi* _Last, std.mi* _Dest, std.mx* _Al)
    {
        std._General_ptr_iterator_tag _Iter_cat = default(std._General_ptr_iterator_tag);
        return ceh(_First, _Last, _Dest, _Al, _Iter_cat, default(std._Any_tag));
    }

    /// <summary>
    /// Copies UTF-16 text up to the first null character into a new string; a null pointer returns
    /// null.
    /// </summary>
    internal unsafe static string CWSTR2DN(char* s)
    {
        IntPtr ptr = new IntPtr((void*)s);
        return Marshal.PtrToStringUni(ptr);
    }

    internal unsafe static void ceu(CDmVgOptimierungBarriere* self)
    {
        csg((CFPolygon*)self);
    }

    internal static int _AfxInitManaged()
    {
        return 0;
    }

    internal unsafe static CNachbarschaftscache.CNachbarschaft* cff(nd* array, long nIndex)
    {
        return cfm(array, nIndex);
    }

    internal unsafe static void cfi(std.ne* container)
    {
        cfj(container);
    }

    /// <summary>
    /// Hands the neighbourhood range, destination, allocator and default tags to cfp and returns
    /// its result.
    /// </summary>
    internal unsafe static CNachbarschaftscache.CNachbarschaft* cfo(CNachbarschaftscache.CNachbarschaft* _First, CNachbarschaftscache.CNachbarschaft* _Last, CNachbarschaftscache.CNachbarschaft* _Dest, std.nf* _Al)
    {
        std._General_ptr_iterator_tag _Iter_cat = default(std._General_ptr_iterator_tag);
        return cfp(_First, _Last, _Dest, _Al, _Iter_cat, default(std._Any_tag));
    }

    /// <summary>
    /// Orders two IDs by the hash codes of their bac values, not by their text, so sorted runs
    /// group equal IDs but are not alphabetical. Two different IDs with equal hashes compare as 0,
    /// and every unassigned ID maps to the single DBNull.Value and so shares one hash.
    /// </summary>
    internal unsafe static int vglCAreaIDWirbel(void* pp1, void* pp2)
    {
        int hashCode = bac((CAlphanumericAreaID*)pp1).GetHashCode();
        return hashCode.CompareTo(bac((CAlphanumericAreaID*)pp2).GetHashCode());
    }

    internal unsafe static void cge(CWordArrayEx* self)
    {
        csm((CWordArray*)self);
    }

    internal unsafe static void cgp(std.gc* container)
    {
        cgt(container);
    }

    internal unsafe static void cgr(std.fs* container)
    {
        cgx(container);
    }

    internal unsafe static void chj(std.fr* container)
    {
        chk(container);
    }

    internal unsafe static std.fc* bll(std.fr* source, std.fc* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    /// <summary>
    /// Ascending signed int comparison: -1 when the first is smaller, 1 when larger, 0 when equal.
    /// </summary>
    internal unsafe static int chs(void* ptr1, void* ptr2)
    {
        int num = *(int*)ptr1;
        int num2 = *(int*)ptr2;
        if (num == num2)
        {
            return 0;
        }
        int result = -1;
        if (num >= num2)
        {
            result = -result;
        }
        return result;
    }

    /// <summary>
    /// Ascending short comparison; -3 against 2 returns -1.
    /// </summary>
    internal unsafe static int cht(void* ptr1, void* ptr2)
    {
        short num = *(short*)ptr1;
        short num2 = *(short*)ptr2;
        if (num == num2)
        {
            return 0;
        }
        int result = -1;
        if (num >= num2)
        {
            result = -result;
        }
        return result;
    }

    /// <summary>
    /// Ascending comparison of unsigned 16-bit values, widened to uint before comparing.
    /// </summary>
    internal unsafe static int chu(void* ptr1, void* ptr2)
    {
        uint num = *(ushort*)ptr1;
        uint num2 = *(ushort*)ptr2;
        if (num == num2)
        {
            return 0;
        }
        int result = -1;
        if (num >= num2)
        {
            result = -result;
        }
        return result;
    }

    /// <summary>
    /// Ascending float comparison; any comparison involving NaN returns 1, since both the equality
    /// and the less-than test are false.
    /// </summary>
    internal unsafe static int chv(void* ptr1, void* ptr2)
    {
        float num = *(float*)ptr1;
        float num2 = *(float*)ptr2;
        if (num == num2)
        {
            return 0;
        }
        int result = -1;
        if (!(num < num2))
        {
            result = 1;
        }
        return result;
    }

    /// <summary>
    /// Ascending double comparison with the same NaN result of 1 as chv.
    /// </summary>
    internal unsafe static int chw(void* ptr1, void* ptr2)
    {
        double num = *(double*)ptr1;
        double num2 = *(double*)ptr2;
        if (num == num2)
        {
            return 0;
        }
        int result = -1;
        if (!(num < num2))
        {
            result = 1;
        }
        return result;
    }

    /// <summary>
    /// Descending signed int comparison: 9 against 4 returns -1, so larger values sort first.
    /// </summary>
    internal unsafe static int chx(void* ptr1, void* ptr2)
    {
        int num = *(int*)ptr1;
        int num2 = *(int*)ptr2;
        if (num == num2)
        {
            return 0;
        }
        int result = -1;
        if (num >= num2)
        {
            result = -result;
        }
        return -result;
    }

    /// <summary>
    /// Descending short comparison, mirroring cht.
    /// </summary>
    internal unsafe static int chy(void* ptr1, void* ptr2)
    {
        short num = *(short*)ptr1;
        short num2 = *(short*)ptr2;
        if (num == num2)
        {
            return 0;
        }
        int result = -1;
        if (num >= num2)
        {
            result = -result;
        }
        return -result;
    }

    /// <summary>
    /// Descending comparison of unsigned 16-bit values, mirroring chu.
    /// </summary>
    internal unsafe static int chz(void* ptr1, void* ptr2)
    {
        uint num = *(ushort*)ptr1;
        uint num2 = *(ushort*)ptr2;
        if (num == num2)
        {
            return 0;
        }
        int result = -1;
        if (num >= num2)
        {
            result = -result;
        }
        return -result;
    }

    /// <summary>
    /// Descending float comparison; any comparison involving NaN returns -1.
    /// </summary>
    internal unsafe static int cia(void* ptr1, void* ptr2)
    {
        float num = *(float*)ptr1;
        float num2 = *(float*)ptr2;
        if (num == num2)
        {
            return 0;
        }
        int result = -1;
        if (!(num < num2))
        {
            result = 1;
        }
        return -result;
    }

    /// <summary>
    /// Descending double comparison with the same NaN result of -1 as cia.
    /// </summary>
    internal unsafe static int cib(void* ptr1, void* ptr2)
    {
        double num = *(double*)ptr1;
        double num2 = *(double*)ptr2;
        if (num == num2)
        {
            return 0;
        }
        int result = -1;
        if (!(num < num2))
        {
            result = 1;
        }
        return -result;
    }

    /// <summary>
    /// sqrtf(10) is about 3.162; adding 0.5 before truncating rounds to the nearest integer, so aue
    /// becomes 3.
    /// </summary>
    internal static void cif()
    {
        aue = (int)(sqrtf(10f) + 0.5);
    }

    /// <summary>
    /// Gets the list element at rPosition through bkk, typed as a pointer to a CFPoint pointer.
    /// </summary>
    internal unsafe static CFPoint** cig(oa* list, POSITION* rPosition)
    {
        return (CFPoint**)bkk((fk*)list, rPosition);
    }

    internal unsafe static fl* civ(oq* array, long nIndex)
    {
        return cit(array, nIndex);
    }

    internal unsafe static CVGOptStandort* ciz(ot* array, long nIndex)
    {
        return clm(array, nIndex);
    }

    internal unsafe static CVGOptKunde* cje(ou* array, long nIndex)
    {
        return cjd(array, nIndex);
    }

    internal unsafe static CIntPair* cji(ni* array, long nIndex)
    {
        return cln(array, nIndex);
    }

    internal unsafe static CPaar* cjp(ov* array, long nIndex)
    {
        return clo(array, nIndex);
    }

    internal unsafe static void cjv(std.ox* container)
    {
        cka((std.pa*)container);
    }

    /// <summary>
    /// Copies the first eight bytes of source into target and returns target.
    /// </summary>
    internal unsafe static std.oy* cjx(std.nj* source, std.oy* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    internal unsafe static void cjy(std.nj* container)
    {
        cfw(container);
    }

    internal unsafe static void ckc(std.pb* container)
    {
        cks(container);
    }

    internal unsafe static void cke(std.pc* container)
    {
        ckv(container);
    }

    internal unsafe static void ckg(std.pd* container)
    {
        cky(container);
    }

    internal unsafe static void cki(std.pe* container)
    {
        clc(container);
    }

    internal unsafe static void ckk(std.pf* container)
    {
        clg(container);
    }

    internal unsafe static std.om* ckm(std.pg* source, std.om* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    internal unsafe static void clf(std.pq* container)
    {
        bbh(*(long*)container, 1uL, 24uL);
    }

    internal unsafe static std.pv* clk(std.pf* source, std.pv* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    internal unsafe static std.oo* ckm(std.pg* source, std.oo* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    /// <summary>
    /// Hands the customer range, destination, allocator and default tags to cmo and returns its
    /// result.
    /// </summary>
    internal unsafe static CVGOptKunde* cmf(CVGOptKunde* _First, CVGOptKunde* _Last, CVGOptKunde* _Dest, std.pk* _Al)
    {
        std._General_ptr_iterator_tag _Iter_cat = default(std._General_ptr_iterator_tag);
        return cmo(_First, _Last, _Dest, _Al, _Iter_cat, default(std._Any_tag));
    }

    /// <summary>
    /// Hands the range, destination, allocator and default tags to cmr and returns its result.
    /// </summary>
    internal unsafe static std.oj* cmi(std.oj* _First, std.oj* _Last, std.oj* _Dest, std.pr* _Al)
    {
        std._General_ptr_iterator_tag _Iter_cat = default(std._General_ptr_iterator_tag);
        return cmr(_First, _Last, _Dest, _Al, _Iter_cat, default(std._Any_tag));
    }

    internal unsafe static std.op* cmn(std.ft* source, std.op* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    /// <summary>
    /// Calls RawDllMain with 1 and null pointers and returns self, so building this struct makes
    /// the call.
    /// </summary>
    internal unsafe static PostRawDllMain* cmy(PostRawDllMain* self)
    {
        RawDllMain(null, 1u, null);
        return self;
    }

    /// <summary>
    /// Calls RawDllMain with 1 now and registers cna through _atexit_m, so the matching call with 0
    /// runs at exit.
    /// </summary>
    internal unsafe static void cmz()
    {
        RawDllMain(null, 1u, null);
        _atexit_m((delegate*<void>)(&cna));
    }

    internal unsafe static void cna()
    {
        RawDllMain(null, 0u, null);
    }

    /// <summary>
    /// Always throws, keeping both the exception that stopped the load and the one raised while
    /// cleaning up after it.
    /// </summary>
    internal static void cnb(Exception innerException, Exception nestedException)
    {
        throw new ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
    }

    /// <summary>
    /// Always throws ModuleLoadException with the given message.
    /// </summary>
    internal static void cnc(string errorMessage)
    {
        throw new ModuleLoadException(errorMessage);
    }

    /// <summary>
    /// Always throws ModuleLoadException, keeping innerException as the cause.
    /// </summary>
    internal static void cnc(string errorMessage, Exception innerException)
    {
        throw new ModuleLoadException(errorMessage, innerException);
    }

    /// <summary>
    /// Adds handler to the list that ModuleUninitializer runs; cnz registers coe this way.
    /// </summary>
    internal static void cnd(EventHandler handler)
    {
        ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
    }


    [SecuritySafeCritical]
    internal unsafe static int cnh(void* cookie)
    {
        GC.KeepAlive((object)int.MaxValue);
        return 0;
    }

    /// <summary>
    /// True when cni holds and ayx is clear, or when cnj holds, azd is clear and the native startup
    /// state is still its default value.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    [SecuritySafeCritical]
    internal static bool cnk()
    {
        return (cni() && !ayx) || (cnj() && !azd && __scrt_current_native_startup_state == default(__scrt_native_startup_state));
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool cnl()
    {
        return ayv;
    }

    /// <summary>
    /// Setting ayz to 0 makes coe do nothing.
    /// </summary>
    internal static void cnn()
    {
        ayz = 0;
    }

    /// <summary>
    /// Clearing ayq lets the next coe call with a nonzero ayz run the exit callbacks again.
    /// </summary>
    internal static void cno()
    {
        ayq = 0;
    }

    internal static void cnp()
    {
        azb = false;
    }

    internal static void cnq()
    {
        azc = default(Progress);
    }

    internal static void cnr()
    {
        ays = default(Progress);
    }

    internal static void cns()
    {
        aze = default(Progress);
    }

    internal static void cnt()
    {
        ayu = default(Progress);
    }

    /// <summary>
    /// Replaces the stored load message before calling cnm, so a failure inside cnm reports the
    /// default appdomain text.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static void cnv(LanguageSupport* self)
    {
        bak((l*)self, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        cnm();
    }

    /// <summary>
    /// Replaces the stored load message before registering coe, so a failure during registration
    /// reports the unload-events text.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static void cnz(LanguageSupport* self)
    {
        bak((l*)self, "The C++ module failed to load during registration for the unload events.\n");
        cnd(coe);
    }

    [SecurityCritical]
    internal static void cob()
    {
        _app_exit_callback();
    }

    /// <summary>
    /// Runs _exit_callback and clears ayx; when aza is set it also runs _cexit, restores the
    /// startup state to its default and clears aza; azd is cleared and 0 returned in every case.
    /// </summary>
    [SecurityCritical]
    internal unsafe static int coc(void* cookie)
    {
        _exit_callback();
        ayx = false;
        if (aza)
        {
            _cexit();
            __scrt_current_native_startup_state = default(__scrt_native_startup_state);
            aza = false;
        }
        azd = false;
        return 0;
    }

    /// <summary>
    /// Unload handler that runs the exit callbacks at most once while ayz is nonzero.
    /// </summary>
    [SecurityCritical]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [PrePrepareMethod]
    internal static void coe(object sender, EventArgs e)
    {
        // Interlocked.Exchange returns the old value, so only the first caller that finds ayq at 0
        // gets past this check.
        if (ayz != 0 && Interlocked.Exchange(ref ayq, 1) == 0)
        {
            // The decrement pairs with the increment in coi; cod runs only for the call that
            // brings ayy to 0.
            bool num = Interlocked.Decrement(ref ayy) == 0;
            cob();
            if (num)
            {
                cod();
            }
        }
    }

    /// <summary>
    /// Undoes the load count after a failed load and runs the same callbacks as coe; if that
    /// cleanup throws, cnb raises an exception holding both failures.
    /// </summary>
    [DebuggerStepThrough]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [SecurityCritical]
    internal unsafe static void cof(LanguageSupport* self, Exception innerException)
    {
        try
        {
            bool flag = Interlocked.Decrement(ref Module1.ayy) == 0;
            cob();
            if (flag)
            {
                cod();
            }
        }
        catch (Exception nestedException)
        {
            Exception nestedException2 = nestedException;
            cnb(innerException, nestedException2);
        }
        catch
        {
            cnb(innerException, null);
        }
    }

    [SecurityCritical]
    internal unsafe static LanguageSupport* cog(LanguageSupport* self)
    {
        bam((l*)self);
        return self;
    }

    [SecurityCritical]
    internal unsafe static void coh(LanguageSupport* self)
    {
        bal((l*)self);
    }

    /// <summary>
    /// Loads the module: stores a generic failure message, counts the attempt in ayy, then calls
    /// coa, turning any failure into ModuleLoadException.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal unsafe static void coi(LanguageSupport* self)
    {
        bool flag = false;
        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            bak((l*)self, "The C++ module failed to load.\n");
            // The increment runs in the finally of an empty try inside a constrained region, so it
            // and the flag change happen together; the flag then tells the handlers whether ayy
            // must be undone.
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
            }
            finally
            {
                Interlocked.Increment(ref Module1.ayy);
                flag = true;
            }
            coa(self);
        }
        catch (Exception nestedException)
        {
            Exception nestedException2 = nestedException;
            // cof runs only when the increment happened; the ModuleLoadException then carries
            // whichever message was stored last, which cnv and cnz replace for their steps.
            if (flag)
            {
                cof(self, nestedException2);
            }
            cnc(baj((l*)self), nestedException2);
        }
        catch
        {
            if (flag)
            {
                cof(self, null);
            }
            cnc(baj((l*)self), null);
        }
    }

    /// <summary>
    /// Turns azr back into its GCHandle and returns it boxed; while azr is null it returns null.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static ValueType coj()
    {
        if (azr != null)
        {
            IntPtr ptr = new IntPtr(azr);
            return (ValueType)GCHandle.FromIntPtr(ptr);
        }
        return null;
    }

    /// <summary>
    /// Zeroes azr before passing value to col.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static void cok(object value)
    {
        azr = (void*)0;
        col(value);
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool coo()
    {
        // True while com reports a lock object.
        return com() != null;
    }

    /// <summary>
    /// Creates the lock object on first use and restarts the count at 0, then counts this use; each
    /// call must be matched by one coq.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void cop()
    {
        if (!coo())
        {
            cok(new object());
            azs = 0;
        }
        azs++;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static void coq()
    {
        // con runs only on the call that brings the count back to 0.
        azs--;
        if (azs == 0)
        {
            con();
        }
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void cor()
    {
        // Monitor.Enter on a null object throws ArgumentNullException, so the lock object must
        // exist; cot checks that first.
        Monitor.Enter(com());
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void cos()
    {
        // Monitor.Exit throws SynchronizationLockException when the current thread does not hold
        // the lock.
        Monitor.Exit(com());
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool cot()
    {
        // Enters the lock only when it exists and returns whether it did, so callers call cou only
        // after a true result.
        bool result = false;
        if (coo())
        {
            cor();
            result = true;
        }
        return result;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool cou()
    {
        // Exits the lock only when it exists and returns whether it did.
        bool result = false;
        if (coo())
        {
            cos();
            result = true;
        }
        return result;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool cov()
    {
        // Counts a use through cop and reports whether a lock object now exists.
        cop();
        return coo();
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void cow()
    {
        // Releases one use counted by cov.
        coq();
    }



    [DebuggerStepThrough]
    internal static ModuleHandle coy()
    {
        // Module handle of the module containing ThisModule, used by coz to resolve tokens.
        return typeof(ThisModule).Module.ModuleHandle;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static delegate*<void*> coz(delegate*<void*> methodToken)
    {
        // Treats the function pointer value as a metadata method token, keeping only its low 32
        // bits, resolves it in this module and returns that method's native entry point.
        IntPtr functionPointer = coy().ResolveMethodHandle((int)(nint)methodToken).GetFunctionPointer();
        return (delegate*<void*>)functionPointer.ToPointer();
    }
}
