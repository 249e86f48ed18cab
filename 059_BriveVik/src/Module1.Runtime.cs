// C++ runtime helpers of the geometry module that the decompiled Module1 uses but that stand nowhere:
// std::vector buffer release, the large-block allocator, the module start/stop state of the CRT and the
// lock-object handle. Under .NET/Mono there is no native CRT start-up: the start-up checks report
// "no native part", the exit callbacks have nothing to run.
using System;
using System.Runtime.InteropServices;

/// <summary>Start-up state of the native CRT (mstartup).</summary>
internal enum __scrt_native_startup_state
{
    uninitialized = 0,
    initializing = 1,
    initialized = 2,
    __scrt_native_startup_not_in_progress = uninitialized
}

internal unsafe partial class Module1
{
    #region CRT-Zustand
    /// <summary>Grund des letzten DllMain-Aufrufs; unbekannt (kein natives DllMain).</summary>
    internal static uint __scrt_native_dllmain_reason = uint.MaxValue;

    internal static __scrt_native_startup_state __scrt_current_native_startup_state;

    /// <summary>Modul initialisiert.</summary>
    internal static bool kn;

    /// <summary>Pro-Prozess-Initialisierung gelaufen.</summary>
    internal static bool kp;

    /// <summary>Native C-Laufzeit initialisiert (_cexit noetig).</summary>
    internal static bool ks;

    /// <summary>Native Initialisierung gelaufen.</summary>
    internal static bool kv;

    /// <summary>Anzahl der Modul-Referenzen der Standard-AppDomain.</summary>
    internal static int kq;

    /// <summary>Hat das Modul einen pro-Prozess-Teil? Hier nicht.</summary>
    internal static bool td()
    {
        return false;
    }

    /// <summary>Hat das Modul einen nativen Teil? Hier nicht.</summary>
    internal static bool te()
    {
        return false;
    }

    /// <summary>Initialisierung der Standard-AppDomain: nichts zu tun.</summary>
    internal static void th()
    {
    }

    /// <summary>Letzte Aufraeumarbeit der Standard-AppDomain: nichts zu tun.</summary>
    internal static void ty()
    {
    }

    /// <summary>Initialisierungsschritte des Moduls.</summary>
    internal static void tv(e.LanguageSupport* a)
    {
        kn = true;
        IsLoaded = true;
    }

    internal static void _app_exit_callback()
    {
    }

    internal static void _exit_callback()
    {
    }
    #endregion

    #region Speicher
    /// <summary>std::_Throw_bad_array_new_length.</summary>
    internal static void mg()
    {
        throw new OutOfMemoryException("bad array new length");
    }

    /// <summary>Allocation of 4096 bytes and more (released with delete as well).</summary>
    internal static void* mh(ulong _Bytes)
    {
        return @new(_Bytes);
    }

    /// <summary>Releases the buffer of a std::vector (first, last, end) and empties it.</summary>
    private static void ReleaseVector(long* v)
    {
        if (v[0] != 0L)
        {
            delete((void*)v[0], (ulong)(v[2] - v[0]));
        }
        v[0] = 0L;
        v[1] = 0L;
        v[2] = 0L;
    }

    internal static void ns(StdInterop.bb* a) { ReleaseVector((long*)a); }
    internal static void nt(StdInterop.bc* a) { ReleaseVector((long*)a); }
    internal static void nu(StdInterop.bd* a) { ReleaseVector((long*)a); }
    internal static void qh(StdInterop.ch* a) { ReleaseVector((long*)a); }
    internal static void qj(StdInterop.ci* a) { ReleaseVector((long*)a); }
    internal static void qk(StdInterop.q* a) { ReleaseVector((long*)a); }
    internal static void qm(StdInterop.cj* a) { ReleaseVector((long*)a); }
    internal static void sg(StdInterop.co* a) { ReleaseVector((long*)a); }
    internal static void sv(StdInterop.cv* a) { ReleaseVector((long*)a); }
    #endregion

    #region Lock-Objekt (ValueHandle)
    /// <summary>Stores a handle to the lock object in ValueHandle.</summary>
    internal static void uk(object value)
    {
        ValueHandle = GCHandle.ToIntPtr(GCHandle.Alloc(value)).ToPointer();
    }

    /// <summary>The lock object, or null.</summary>
    internal static object ul()
    {
        if (ValueHandle == null)
        {
            return null;
        }
        return GCHandle.FromIntPtr(new IntPtr(ValueHandle)).Target;
    }

    /// <summary>Frees the lock object handle.</summary>
    internal static void um()
    {
        if (ValueHandle != null)
        {
            GCHandle.FromIntPtr(new IntPtr(ValueHandle)).Free();
            ValueHandle = null;
        }
    }
    #endregion

    #region Geometrie
    /// <summary>Turns an exception of the native kernel into a GeometryException.</summary>
    internal static void _ThrowGeometryException(_EXCEPTION_POINTERS* ExceptionInfo)
    {
        throw new BriveVik.Geometry.GeometryException("Ausnahme im Geometriekern");
    }

    /// <summary>Destroys the native state of a QuadtreeF (the kernel quadtree in its first slot).</summary>
    internal static void rs(BriveVik.Geometry.Interop.QuadtreeFNativeState* a)
    {
        if (a->quadtree != 0L)
        {
            GeometryKernel.CFQuadtree_delete((CFQuadtree*)a->quadtree);
            a->quadtree = 0L;
        }
        a->provider = 0L;
    }
    #endregion
}
