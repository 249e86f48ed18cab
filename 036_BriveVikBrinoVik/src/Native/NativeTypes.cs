using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

// Native records of the MELRANIA wrapper module. The C++ half is not in the source: the records are
// declared here with the size the managed code allocates for them, their functions stand in
// stubs/MelraniaEngine.

namespace BriveVik.BrinoVik
{
    /// <summary>Native geography (CGeographie). The first slot holds a GCHandle to the engine's geography.</summary>
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential)]
    public partial struct CGeographie
    {
        internal IntPtr m_handle;

        public enum BOUND_TEXT_DRAW_MODES
        {
            BTDM_HORIZONTAL = 0,
            BTDM_FLIP90 = 1
        }

        public enum Conversion_Rights
        {
            ForbidConversion = 0,
            AllowConversion = 1,
            AllowAggregateConversion = 2
        }
    }

    /// <summary>Native layer (CGeoEbene); the first slot holds a GCHandle to the engine's layer.</summary>
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential)]
    public partial struct CGeoEbene
    {
        internal IntPtr m_handle;
    }

    /// <summary>Native template (CGeoTemplate, the styles of an .ltt).</summary>
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential)]
    public partial struct CGeoTemplate
    {
        internal IntPtr m_handle;
    }

    /// <summary>Native template layer (CGeoTemplateEbene).</summary>
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential)]
    public partial struct CGeoTemplateEbene
    {
        internal IntPtr m_handle;
    }

    /// <summary>Native layer enumerator (CGeoEnumerator).</summary>
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential)]
    public partial struct CGeoEnumerator
    {
        internal IntPtr m_handle;
    }

    /// <summary>Native free object (CGeoFreeObject); the derived records share its layout.</summary>
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential)]
    public partial struct CGeoFreeObject
    {
        internal IntPtr m_handle;
    }

    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential)]
    public partial struct CGeoFreetext
    {
        internal IntPtr m_handle;
    }

    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential)]
    public partial struct CGeoFreesymbol
    {
        internal IntPtr m_handle;
    }

    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential)]
    public partial struct CGeoFreeStadtsymbol
    {
        internal IntPtr m_handle;
    }

    /// <summary>Native text style (CTextdarstellung).</summary>
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential)]
    public partial struct CTextdarstellung
    {
        internal IntPtr m_handle;
    }

    /// <summary>Native symbol style (CSymboldarstellung).</summary>
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential)]
    public partial struct CSymboldarstellung
    {
        internal IntPtr m_handle;
    }

    /// <summary>Native progress wrapper that forwards to an MGeoProgress.</summary>
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential)]
    public partial struct CWrapGeoProgress
    {
        internal IntPtr m_handle;
    }

    /// <summary>Native MELRANIA exception (cause code and file name).</summary>
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential)]
    public partial struct CMelraniaException
    {
        internal IntPtr m_handle;
    }

    /// <summary>Native area key (number or alphanumeric key).</summary>
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential)]
    public partial struct CAreaID
    {
        internal IntPtr m_handle;
    }

    /// <summary>Native bit array.</summary>
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential)]
    public partial struct CBitArray
    {
        internal IntPtr m_handle;
    }

    /// <summary>Native cache flags (a bit array of marked areas).</summary>
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential)]
    public partial struct CCacheFlags
    {
        internal IntPtr m_handle;
    }

    /// <summary>Native wrapper of a managed border text style.</summary>
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    public struct CGeoGrenztextStyleWrapper
    {
        private long _storage;
    }

    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    public struct CLtArgumentIndexOutOfRangeException
    {
        private long _storage;
    }

    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    public struct CLtInvalidOperationException
    {
        private long _storage;
    }

}

/// <summary>Slot that holds a GCHandle as a 64-bit value.</summary>
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct NativeHandleSlot
{
    private long _storage;
}

/// <summary>COM ILockBytes of the storage a DIK lives in (opaque).</summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
public struct ILockBytes
{
    private long _vtable;
}

/// <summary>COM IStorage of a DIK (opaque).</summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
public struct IStorage
{
    private long _vtable;
}

/// <summary>Native drawing technique of the engine.</summary>
internal enum GeoDrawingTex
{
    GeoDrawingTex_Native = 0,
    GeoDrawingTex_GdiPlus = 1,
    GeoDrawingTex_Gdi = 2,
    GeoDrawingTex_Direct2D = 3
}

namespace i
{
    /// <summary>Kinds of trace messages the native engine sends to the trace handler.</summary>
    internal enum MelraniaTraceEventTypes
    {
        Error = 1,
        Warning = 2,
        Information = 4
    }

    /// <summary>Native LOGFONT as the engine hands it over.</summary>
    internal struct MLOGFONT
    {
        public int lfHeight;
        public int lfWidth;
        public int lfEscapement;
        public int lfOrientation;
        public int lfWeight;
        public byte lfItalic;
        public byte lfUnderline;
        public byte lfStrikeOut;
        public byte lfCharSet;
        public byte lfOutPrecision;
        public byte lfClipPrecision;
        public byte lfQuality;
        public byte lfPitchAndFamily;
        public string lfFaceName;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct LanguageSupport
    {
        private long _storage;
    }

    internal enum Progress
    {
        NotStarted = 0,
        Started = 1,
        Finished = 2
    }

    /// <summary>Marker type of this module (its metadata tokens resolve against this module).</summary>
    internal class ThisModule
    {
    }

    // std::string / std::wstring and container records of the module; opaque.
    [StructLayout(LayoutKind.Sequential, Size = 32)] internal struct ay { [StructLayout(LayoutKind.Sequential, Size = 16)] internal struct _Bxty { private long _storage; } private long _storage; }
    [StructLayout(LayoutKind.Sequential, Size = 32)] internal struct az { private long _storage; }
    [StructLayout(LayoutKind.Sequential, Size = 1)] internal struct ba { }
    [StructLayout(LayoutKind.Sequential, Size = 32)] internal struct bb { private long _storage; }
    [StructLayout(LayoutKind.Sequential, Size = 1)] internal struct bc { }
    [StructLayout(LayoutKind.Sequential, Size = 32)] internal struct bd { [StructLayout(LayoutKind.Sequential, Size = 16)] internal struct _Bxty { private long _storage; } private long _storage; }
    [StructLayout(LayoutKind.Sequential, Size = 32)] internal struct be { private long _storage; }
    [StructLayout(LayoutKind.Sequential, Size = 1)] internal struct x { }
    [StructLayout(LayoutKind.Sequential, Size = 24)] internal struct dr { private long _storage; }
    [StructLayout(LayoutKind.Sequential, Size = 16)] internal struct dt { private long _storage; }
    [StructLayout(LayoutKind.Sequential, Size = 1)] internal struct dx { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] internal struct dz { }
    // GCHandle slots of the style wrappers (one 64-bit handle each).
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct eb { private long _storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct ee { private long _storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct ef { private long _storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct eg { private long _storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct eh { private long _storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct ei { private long _storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct ej { private long _storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct ek { private long _storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct el { private long _storage; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] internal struct eq { private long _storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct et { private long _storage; }
    [StructLayout(LayoutKind.Sequential, Size = 64)] internal struct fb { [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct _Clear_guard { private long _storage; } private long _storage; }
    [StructLayout(LayoutKind.Sequential, Size = 16)] internal struct fc { private long _storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct fd { private long _storage; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] internal struct fe { private long _storage; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] internal struct fh { private long _storage; }
    [StructLayout(LayoutKind.Sequential, Size = 1)] internal struct fj { }
    [StructLayout(LayoutKind.Sequential, Size = 32)] internal struct fk { private long _storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct fq { private long _storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct ft { private long _storage; }
}

namespace std
{
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    internal struct ds
    {
        private long _storage;
    }
}

namespace j { internal struct __clr_placement_new_t { } }
namespace k { internal struct __clr_placement_new_t { } }
namespace l { internal struct __clr_placement_new_t { } }
