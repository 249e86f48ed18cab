// Stand-in for the native MELRANIA map engine (the C++ half of BriveVik.BrinoVik, not in the source).
// This file: the functions of the native records (CGeographie, CGeoEbene, CGeoTemplate, ...) and the
// engine entry points the wrapper calls through Module1 and Impl. A native record keeps a GCHandle to
// the engine object (MelraniaEngine model) in its first slot.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using BriveVik.BrinoVik;
using MelraniaEngine;

namespace MelraniaEngine
{
    /// <summary>Ties native records to engine objects through GCHandles.</summary>
    internal static unsafe class NativeObjects
    {
        private static readonly HashSet<IntPtr> s_valid = new HashSet<IntPtr>();

        public static void Attach(IntPtr* slot, object target)
        {
            *slot = GCHandle.ToIntPtr(GCHandle.Alloc(target));
            lock (s_valid)
            {
                s_valid.Add(*slot);
            }
        }

        public static T Get<T>(IntPtr slot) where T : class
        {
            if (slot == IntPtr.Zero)
            {
                return null;
            }
            return GCHandle.FromIntPtr(slot).Target as T;
        }

        public static bool IsValid(IntPtr slot)
        {
            lock (s_valid)
            {
                return s_valid.Contains(slot);
            }
        }

        public static void Detach(IntPtr* slot)
        {
            if (*slot == IntPtr.Zero)
            {
                return;
            }
            lock (s_valid)
            {
                s_valid.Remove(*slot);
            }
            GCHandle.FromIntPtr(*slot).Free();
            *slot = IntPtr.Zero;
        }

        /// <summary>Allocates a native record of type T and ties it to the engine object.</summary>
        public static T* New<T>(object target) where T : unmanaged
        {
            T* p = (T*)Marshal.AllocHGlobal(Math.Max(sizeof(T), 8));
            *p = default(T);
            Attach((IntPtr*)p, target);
            return p;
        }

        /// <summary>The record for an engine object; one record per object, so pointer identity holds.</summary>
        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<object, Dictionary<Type, IntPtr>> s_records =
            new System.Runtime.CompilerServices.ConditionalWeakTable<object, Dictionary<Type, IntPtr>>();

        public static T* RecordFor<T>(object target) where T : unmanaged
        {
            if (target == null)
            {
                return null;
            }
            var d = s_records.GetOrCreateValue(target);
            lock (d)
            {
                IntPtr p;
                if (!d.TryGetValue(typeof(T), out p))
                {
                    p = (IntPtr)New<T>(target);
                    d[typeof(T)] = p;
                }
                return (T*)p;
            }
        }
    }
}

namespace BriveVik.BrinoVik
{
    public unsafe partial struct CGeographie
    {
        internal GeoMap Map
        {
            get { return NativeObjects.Get<GeoMap>(m_handle); }
        }

        internal CGeoTemplate* GetStandardTemplate()
        {
            GeoMap map = Map;
            return map == null ? null : NativeObjects.RecordFor<CGeoTemplate>(map.StandardTemplate);
        }
    }

    public unsafe partial struct CGeoEbene
    {
        internal GeoLayer Layer
        {
            get { return NativeObjects.Get<GeoLayer>(m_handle); }
        }

        internal uint GetAreaCount()
        {
            GeoLayer l = Layer;
            return l == null ? 0u : (uint)l.Areas.Count;
        }

        internal uint GetBorderCount()
        {
            GeoLayer l = Layer;
            return l == null ? 0u : (uint)l.Borders.Count;
        }

        internal uint GetAreaPolygonErrors(uint dwAreaIndex)
        {
            return Layer.Areas[(int)dwAreaIndex].Errors;
        }
    }

    public unsafe partial struct CGeoTemplate
    {
        internal GeoTemplate Template
        {
            get { return NativeObjects.Get<GeoTemplate>(m_handle); }
        }
    }

    public unsafe partial struct CGeoTemplateEbene
    {
        internal GeoTemplateLayer TemplateLayer
        {
            get { return NativeObjects.Get<GeoTemplateLayer>(m_handle); }
        }

        internal CGeoEbene* GetCGeoEbene()
        {
            GeoTemplateLayer tl = TemplateLayer;
            return tl == null ? null : NativeObjects.RecordFor<CGeoEbene>(tl.Layer);
        }
    }

    public unsafe partial struct CGeoEnumerator
    {
        internal GeoEnumeratorState State
        {
            get { return NativeObjects.Get<GeoEnumeratorState>(m_handle); }
        }
    }

    public unsafe partial struct CGeoFreeObject
    {
        internal GeoFreeObject FreeObject
        {
            get { return NativeObjects.Get<GeoFreeObject>(m_handle); }
        }
    }

    public unsafe partial struct CCacheFlags
    {
        internal System.Collections.BitArray Bits
        {
            get { return NativeObjects.Get<System.Collections.BitArray>(m_handle); }
        }
    }

    public unsafe partial struct CMelraniaException
    {
        internal MelraniaError Error
        {
            get { return NativeObjects.Get<MelraniaError>(m_handle); }
        }
    }

    public unsafe partial struct CAreaID
    {
        internal object Key
        {
            get { return NativeObjects.Get<object>(m_handle); }
        }
    }

    /// <summary>Native engine functions that the wrapper calls by name (Impl:: of the C++ source).</summary>
    internal static unsafe class Impl
    {
        /// <summary>Write templates as differences to the map's standard template (0/1).</summary>
        internal static int WriteDifferential;

        internal static int MelraniaIsValidGeoEbene(CGeoEbene* p)
        {
            return p != null && NativeObjects.IsValid(p->m_handle) ? 1 : 0;
        }

        internal static int MelraniaIsValidGeoTemplate(CGeoTemplate* p)
        {
            return p != null && NativeObjects.IsValid(p->m_handle) ? 1 : 0;
        }

        internal static int MelraniaIsValidGeoTemplateEbene(CGeoTemplateEbene* p)
        {
            return p != null && NativeObjects.IsValid(p->m_handle) ? 1 : 0;
        }

        internal static CGeographie* NewCGeographieExt()
        {
            return NativeObjects.New<CGeographie>(new GeoMap());
        }

        internal static string GetEbeneName(CGeoEbene* p)
        {
            GeoLayer l = p == null ? null : p->Layer;
            return l == null ? "" : l.PlurName;
        }

        /// <summary>Default insert block: areal layers keep area, border and text, line layers border and text.</summary>
        internal static uint GetDefaultInsertBlock(bool bFlaechig, ushort grenztyp)
        {
            return bFlaechig ? (uint)(EbeneInsertBlocks.GebGrzFl | EbeneInsertBlocks.Text) : (uint)(EbeneInsertBlocks.GebTextGrz);
        }

        /// <summary>Symbols 1..12 are drawn by the engine itself (circle, square, triangle, ...).</summary>
        internal static ushort MelraniaGetMinHardcodedSymbolType()
        {
            return 1;
        }

        internal static ushort MelraniaGetMaxHardcodedSymbolType()
        {
            return 12;
        }

        internal static void MelraniaFreeTextdarstellung(CTextdarstellung* p)
        {
            if (p != null)
            {
                NativeObjects.Detach(&p->m_handle);
            }
        }

        internal static void Delete(void* p)
        {
            if (p != null)
            {
                Marshal.FreeHGlobal((IntPtr)p);
            }
        }
    }
}

namespace MelraniaEngine
{
    /// <summary>State of a layer enumerator: the geography and the current position.</summary>
    internal sealed class GeoEnumeratorState
    {
        public GeoMap Map;
        public int Position = -1;
    }

    /// <summary>A native MELRANIA error: cause code and file name.</summary>
    internal sealed class MelraniaError
    {
        public int Cause;
        public string FileName;
        public string Message;
    }
}
