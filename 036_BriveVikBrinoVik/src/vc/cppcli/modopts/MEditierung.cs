/*
 * Bridges a native C++ module into .NET and defines the managed wrappers its drawing layer
 * exposes. Module1 tracks module start-up with an interlocked reference count. It keeps managed
 * strings and objects reachable from native memory by storing GCHandle values in 64-bit slots, and
 * it sets up the per-module and per-application-domain exit lists and turns metadata tokens into
 * callable function pointers. MAreaID is an area key held either as a bounded number or as a
 * string that is parsed with long.Parse when compared or hashed. The GeoStyles classes are
 * abstract bases that drawing code overrides, with pointer checks tying a style to its native
 * layer and template.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using System.ComponentModel;
using BriveVik.Geometry;
using BriveVik.GDI;
using msclr;
using BriveVik.Drawing;
using BriveVik.Drawing.Interop;

internal partial class Module1
{
   /// <summary>
   /// Drops one reference on s_moduleRefCount. akd runs on every call, while akf runs only when the
   /// count reaches zero: with two references, the first release runs akd alone and the second runs
   /// both. An exception from this cleanup is passed to ajd together with innerException, so
   /// neither failure is lost.
   /// </summary>
   [SecurityCritical]
   [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
   [DebuggerStepThrough]
   internal unsafe static void ReleaseInitialization(i.LanguageSupport* languageSupport, Exception innerException)
   {
      try
      {
         // Decrement and test happen as one atomic step, so two threads releasing at once cannot
         // both see zero or both miss it.
         bool lastReference = Interlocked.Decrement(ref s_moduleRefCount) == 0;
         akd();
         if (lastReference)
         {
            akf();
         }
      }
      catch (Exception cleanupException)
      {
         ajd(innerException, cleanupException);
      }
   }

   /// <summary>
   /// Treats the start of the LanguageSupport block as a handle slot and fills it with a fresh
   /// GCHandle; FreeHandleSlot releases it again.
   /// </summary>
   [SecurityCritical]
   internal unsafe static i.LanguageSupport* AllocHandleSlot(i.LanguageSupport* languageSupport)
   {
      AllocHandle((NativeHandleSlot*)languageSupport);
      return languageSupport;
   }

   [SecurityCritical]
   internal unsafe static void FreeHandleSlot(i.LanguageSupport* languageSupport)
   {
      FreeHandle((NativeHandleSlot*)languageSupport);
   }

   /// <summary>
   /// Stores a failure message in the slot, then takes a module reference, then runs akc. If
   /// anything throws, the reference is released only if it was actually taken, and aje receives
   /// the stored message with the exception. The slot must already hold a live handle from
   /// AllocHandleSlot, since WriteHandleString dereferences it.
   /// </summary>
   [DebuggerStepThrough]
   [SecurityCritical]
   [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
   internal unsafe static void InitializeModule(i.LanguageSupport* languageSupport)
   {
      bool referenceTaken = false;
      RuntimeHelpers.PrepareConstrainedRegions();
      try
      {
         // Written before any other step, so the catch block can always read a message back from
         // the slot.
         WriteHandleString((NativeHandleSlot*)languageSupport, "The C++ module failed to load.\n");
         // The empty try with the work in finally makes the increment and the flag update run as a
         // unit that a thread abort cannot split, so the count and referenceTaken always agree.
         RuntimeHelpers.PrepareConstrainedRegions();
         try
         {
         }
         finally
         {
            Interlocked.Increment(ref s_moduleRefCount);
            referenceTaken = true;
         }
         akc(languageSupport);
      }
      catch (Exception ex)
      {
         if (referenceTaken)
         {
            ReleaseInitialization(languageSupport, ex);
         }
         aje(ReadHandleString((NativeHandleSlot*)languageSupport), ex);
      }
   }

   /// <summary>
   /// Reads the 64-bit value in the slot as a GCHandle and casts its target to string; a null
   /// target yields null, and a target of another type makes the cast throw InvalidCastException.
   /// </summary>
   [SecuritySafeCritical]
   internal unsafe static string ReadHandleString(NativeHandleSlot* slot)
   {
      GCHandle handle = (GCHandle)new IntPtr(*(long*)slot);
      return (string)handle.Target;
   }

   /// <summary>
   /// Replaces the handle's target in place; the value stored in the slot does not change, so later
   /// reads through the same slot see the new string.
   /// </summary>
   [DebuggerStepThrough]
   [SecurityCritical]
   internal unsafe static NativeHandleSlot* WriteHandleString(NativeHandleSlot* slot, string text)
   {
      GCHandle handle = (GCHandle)new IntPtr(*(long*)slot);
      handle.Target = text;
      return slot;
   }

   /// <summary>
   /// Frees the handle and then zeroes the slot, so the freed handle value is not kept in it.
   /// </summary>
   [SecurityCritical]
   [DebuggerStepThrough]
   internal unsafe static void FreeHandle(NativeHandleSlot* slot)
   {
      GCHandle handle = (GCHandle)new IntPtr(*(long*)slot);
      handle.Free();
      *(long*)slot = 0L;
   }

   /// <summary>
   /// Allocates a normal, strong GCHandle with no target and stores its IntPtr as a 64-bit integer;
   /// any target written later stays alive until FreeHandle.
   /// </summary>
   [DebuggerStepThrough]
   [SecuritySafeCritical]
   internal unsafe static NativeHandleSlot* AllocHandle(NativeHandleSlot* slot)
   {
      IntPtr handlePointer = (IntPtr)GCHandle.Alloc(null);
      *(long*)slot = handlePointer.ToInt64();
      return slot;
   }

   /// <summary>
   /// Returns the handle stored in ModuleHandleSlot boxed as a GCHandle, or null when no pointer is
   /// stored; it does not read the target itself.
   /// </summary>
   [SecurityCritical]
   [DebuggerStepThrough]
   internal unsafe static ValueType GetStoredHandleTarget()
   {
      if (ModuleHandleSlot != null)
      {
         IntPtr handlePointer = new IntPtr(ModuleHandleSlot);
         return GCHandle.FromIntPtr(handlePointer);
      }
      return null;
   }

   /// <summary>
   /// Clears ModuleHandleSlot before handing value to akr, so GetStoredHandleTarget returns null
   /// until ModuleHandleSlot is set again.
   /// </summary>
   [DebuggerStepThrough]
   [SecurityCritical]
   internal unsafe static void StoreHandleTarget(object value)
   {
      ModuleHandleSlot = null;
      akr(value);
   }

   /// <summary>
   /// True when aks returns a non-null reference; IncrementInitRef uses this to decide whether the
   /// shared object must be created.
   /// </summary>
   [SecurityCritical]
   [DebuggerStepThrough]
   [return: MarshalAs(UnmanagedType.U1)]
   internal static bool IsRefTargetSet()
   {
      return aks() != null;
   }

   /// <summary>
   /// The first call, or any call made while no object is stored, stores a new object and restarts
   /// the count at zero before counting itself, leaving InitRefCount at 1. Later calls add one
   /// each. Unlike s_moduleRefCount, this count uses plain increments.
   /// </summary>
   [SecurityCritical]
   [DebuggerStepThrough]
   internal static void IncrementInitRef()
   {
      if (!IsRefTargetSet())
      {
         StoreHandleTarget(new object());
         InitRefCount = 0;
      }
      InitRefCount++;
   }

   /// <summary>
   /// akt runs when a release brings the count to exactly zero, e.g. on the second release after
   /// two acquires.
   /// </summary>
   [DebuggerStepThrough]
   [SecurityCritical]
   internal static void DecrementInitRef()
   {
      InitRefCount--;
      if (InitRefCount == 0)
      {
         akt();
      }
   }

   /// <summary>
   /// Takes a reference and reports whether the stored object exists afterwards; the exit-list
   /// setup goes ahead only on true.
   /// </summary>
   [SecurityCritical]
   [DebuggerStepThrough]
   [return: MarshalAs(UnmanagedType.U1)]
   internal static bool AcquireInitRef()
   {
      IncrementInitRef();
      return IsRefTargetSet();
   }

   [SecurityCritical]
   [DebuggerStepThrough]
   internal static void ReleaseInitRef()
   {
      DecrementInitRef();
   }

   /// <summary>
   /// Sets up the per-module exit list. The 256 bytes hold 32 eight-byte entries (256 / 8 = 32),
   /// begin and end start equal to mark the list empty, and the pointer is kept in encoded form via
   /// EncodePointer. Returns 1 after setup and 0 when AcquireInitRef returns false.
   /// </summary>
   [SecurityCritical]
   [DebuggerStepThrough]
   internal unsafe static int _initatexit_m()
   {
      int result = 0;
      if (AcquireInitRef())
      {
         // AllocHGlobal throws OutOfMemoryException rather than returning zero, so the buffer is
         // valid once this line completes.
         IntPtr buffer = Marshal.AllocHGlobal(256);
         __onexitbegin_m = (delegate*<void>*)EncodePointer(buffer.ToPointer());
         __onexitend_m = __onexitbegin_m;
         __exit_list_size = 32ul;
         result = 1;
      }
      return result;
   }

   /// <summary>
   /// Same setup as _initatexit_m for the application-domain list, but it returns 1 even when
   /// AcquireInitRef returns false and nothing is allocated.
   /// </summary>
   [DebuggerStepThrough]
   [SecurityCritical]
   internal unsafe static int _initatexit_app_domain()
   {
      if (AcquireInitRef())
      {
         IntPtr buffer = Marshal.AllocHGlobal(256);
         __onexitbegin_app_domain = (delegate*<void>*)EncodePointer(buffer.ToPointer());
         __onexitend_app_domain = __onexitbegin_app_domain;
         __exit_list_size_app_domain = 32ul;
      }
      return 1;
   }

   /// <summary>
   /// Handle of the module that contains i.ThisModule, against which metadata tokens are resolved.
   /// </summary>
   [DebuggerStepThrough]
   internal static ModuleHandle GetThisModuleHandle()
   {
      return typeof(i.ThisModule).Module.ModuleHandle;
   }

   /// <summary>
   /// Treats the pointer value passed in as a metadata token, keeps its low 32 bits, resolves it to
   /// a method in this module and returns that method's native entry point. A token that does not
   /// resolve makes ResolveMethodHandle throw.
   /// </summary>
   [DebuggerStepThrough]
   [SecurityCritical]
   internal unsafe static delegate*<void*> ResolveMethodPointer(delegate*<void*> methodToken)
   {
      ModuleHandle moduleHandle = GetThisModuleHandle();
      RuntimeMethodHandle methodHandle = moduleHandle.ResolveMethodHandle((int)(long)(void*)methodToken);
      IntPtr functionPointer = methodHandle.GetFunctionPointer();
      return (delegate*<void*>)functionPointer.ToPointer();
   }
}

namespace vc.cppcli.modopts
{
 internal class ThisPointer
 {

 }
}

namespace msclr
{
 /// <summary>
 /// Two marker strings: _safe_true holds a non-null reference and _safe_false holds null, so a null
 /// check alone tells them apart.
 /// </summary>
 internal struct _detail_class
 {
  public struct dummy_struct
  {
   public static readonly string dummy_string = "";

  }

  public static string _safe_true = _detail_class.dummy_struct.dummy_string;
  public static string _safe_false = null;
 }
}

namespace std
{
 /// <summary>
 /// Opaque 32-byte block for a native object; its size comes from StructLayout, not from the single
 /// long field.
 /// </summary>
 [StructLayout(LayoutKind.Sequential, Size = 32)]
 [UnsafeValueType]
 [NativeCppClass]
 internal struct NativeBufferA
 {
  private long bcz;

  /// <summary>
  /// Does nothing when the destination is null; otherwise hands both pointers to bna.
  /// </summary>
  [SpecialName]
  public unsafe static void CopyFrom(NativeBufferA* A_0, NativeBufferA* A_1)
  {
   if (A_0 != null)
   {
    Module1.bna(A_0, A_1);
    return;
   }
  }
 }
}

namespace BriveVik.BrinoVik
{
 /// <summary>
 /// Static switch and wrappers over System.Diagnostics tracing, shared process-wide.
 /// </summary>
 public class MMelraniaLoggingConfig
 {
  private static bool _writeDebugOutput;

  public static bool WriteDebugOutput
  {
   [return: MarshalAs(UnmanagedType.U1)]
   get
   {
    return _writeDebugOutput;
   }

   [param: MarshalAs(UnmanagedType.U1)]
   set
   {
    _writeDebugOutput = value;
   }
  }

  /// <summary>
  /// Calls to this method are removed at compile time from callers built without the _DEBUG symbol.
  /// When compiled in, output still appears only while WriteDebugOutput is true.
  /// </summary>
  [Conditional("_DEBUG")]
  public static void DebugWriteLine(string information)
  {
   if (_writeDebugOutput)
   {
    System.Diagnostics.Debug.WriteLine(information);
   }
  }

  /// <summary>
  /// Trace calls go to the configured trace listeners regardless of WriteDebugOutput.
  /// </summary>
  public static void TraceInformation(string information)
  {
   System.Diagnostics.Trace.TraceInformation(information);
  }

  public static void TraceWarning(string information)
  {
   System.Diagnostics.Trace.TraceWarning(information);
  }

  public static void TraceError(string information)
  {
   System.Diagnostics.Trace.TraceError(information);
  }
 }

 /// <summary>
 /// Area key held either as a number in m_lAid or as a string in m_sAid, where an m_lAid of
 /// long.MaxValue marks the string form. m_stellen is a fixed output width, and 65535 means no
 /// width is set.
 /// </summary>
 public class MAreaID : IComparable, IConvertible
 {
  public long m_lAid;

  public string m_sAid;

  public ushort m_stellen;

  /// <summary>
  /// Empty is -1, which the long constructor accepts because it lies between MinValue and MaxValue.
  /// </summary>
  public static MAreaID Empty = new MAreaID(-1L);

  public static long MinValue = -2L;


  /// <summary>
  /// The unsigned test checks -2 &lt;= ll &lt;= 999999999999999999 in one comparison. Adding 2 maps
  /// -2 to 0 and the upper bound to 1000000000000000001, while any ll below -2 wraps to a huge
  /// unsigned value; -3 gives 2^64 - 1 and throws. long.MaxValue is also rejected, so a numeric id
  /// never equals the string marker.
  /// </summary>
  public MAreaID(long ll)
  {
   if ((ulong)(ll + 2) <= 1000000000000000001UL)
   {
    m_lAid = ll;
    m_stellen = 65535;
    return;
   }
   throw new ArgumentException("ll muss zwischen MAreaID.MinValue und MAreaID.MaxValue liegen");
  }
  
  /// <summary>
  /// The string is stored unchecked and parsed only later by CompareTo or GetHashCode, where a null
  /// or non-numeric string makes long.Parse throw.
  /// </summary>
  public MAreaID(string s)
  {
   m_lAid = long.MaxValue;
   m_sAid = s;
   m_stellen = 65535;
  }
  
  public MAreaID()
  {
   m_lAid = long.MaxValue;
   m_sAid = null;
   m_stellen = 65535;
  }

  /// <summary>
  /// Takes the number from the native key via alf and uses nStellen as the output width; m_sAid
  /// stays null.
  /// </summary>
  internal unsafe MAreaID(CAreaID* aid, ushort nStellen)
  {
   m_lAid = Module1.alf(aid);
   m_stellen = nStellen;
  }

  internal unsafe MAreaID(CAreaID* aid)
  {
   m_lAid = Module1.alf(aid);
   m_stellen = 65535;
  }

  public virtual string ToString(IFormatProvider pProvider)
  {
   return ToString();
  }

  /// <summary>
  /// Uses the string form if present, else the number, and left-pads with zeros to nDigits when
  /// m_lAid is not negative. For example, 42 with 5 digits gives "00042", while Empty with 5 stays
  /// "-1". An unparsed string form is padded too, because its marker long.MaxValue is positive.
  /// </summary>
  public string ToString(int nDigits)
  {
   string sAid = m_sAid;
   string unpaddedText;
   if (sAid != null)
   {
    unpaddedText = sAid;
   }
   else
   {
    long lAid = m_lAid;
    unpaddedText = lAid.ToString();
   }
   string paddedText = unpaddedText;
   if (paddedText.Length < nDigits && m_lAid >= 0)
   {
    paddedText = paddedText.PadLeft(nDigits, '0');
   }
   GC.KeepAlive(this);
   return paddedText;
  }

  /// <summary>
  /// With a width set, delegates to ToString(int); otherwise returns the string form or the plain
  /// number.
  /// </summary>
  public override string ToString()
  {
   ushort stellen = m_stellen;
   if (stellen != 65535)
   {
    return ToString((int)stellen);
   }
   string text = m_sAid;
   if (text != null)
   {
    return text;
   }
   long lAid = m_lAid;
   string result = lAid.ToString();
   GC.KeepAlive(this);
   return result;
  }

  /// <summary>
  /// Null, or any object whose type is not exactly MAreaID (a subclass instance included), compares
  /// as greater and returns 1. String forms are parsed, and the result overwrites m_lAid in both
  /// objects, so later calls reuse the number. For example, "0042" against numeric 42 compares
  /// equal.
  /// </summary>
  public virtual int CompareTo(object o)
  {
   if (o != null)
   {
    if (o.GetType() == typeof(MAreaID))
    {
     MAreaID mAreaID = (MAreaID)o;
     if (m_lAid == long.MaxValue)
     {
      m_lAid = long.Parse(m_sAid);
     }
     if (mAreaID.m_lAid == long.MaxValue)
     {
      mAreaID.m_lAid = long.Parse(mAreaID.m_sAid);
     }
     long lAid = m_lAid;
     long lAid2 = mAreaID.m_lAid;
     if (lAid < lAid2)
     {
      return -1;
     }
     int result;
     if (lAid != lAid2)
     {
      result = 1;
     }
     else
     {
      result = 0;
     }
     return result;
    }
   }
   GC.KeepAlive(this);
   return 1;
  }

  /// <summary>
  /// Equal exactly when CompareTo returns 0, so a string form and a number with the same value are
  /// equal.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  public override bool Equals(object o)
  {
   return CompareTo(o) == 0;
  }

  /// <summary>
  /// Parses the string form without storing the result, so keys that compare equal also hash alike.
  /// </summary>
  public override int GetHashCode()
  {
   long lAid = m_lAid;
   if (lAid == long.MaxValue)
   {
    long parsedAid = long.Parse(m_sAid);
    int hashCode = parsedAid.GetHashCode();
    GC.KeepAlive(this);
    return hashCode;
   }
   int hashCode2 = lAid.GetHashCode();
   GC.KeepAlive(this);
   return hashCode2;
  }

  public virtual TypeCode GetTypeCode()
  {
   TypeCode typeCode = Type.GetTypeCode(typeof(MAreaID));
   GC.KeepAlive(this);
   return typeCode;
  }

  /// <summary>
  /// Boolean and DateTime conversions are not supported and always throw InvalidCastException.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  public virtual bool ToBoolean(IFormatProvider pProvider)
  {
   throw new InvalidCastException();
  }

  /// <summary>
  /// The numeric conversions all work on m_lAid, so Convert throws OverflowException when the value
  /// does not fit, e.g. Empty (-1) to byte. For a string form not yet parsed by CompareTo, m_lAid
  /// is still long.MaxValue.
  /// </summary>
  public virtual byte ToByte(IFormatProvider pProvider)
  {
   byte result = Convert.ToByte(m_lAid);
   GC.KeepAlive(this);
   return result;
  }

  [return: MarshalAs(UnmanagedType.U2)]
  public virtual char ToChar(IFormatProvider pProvider)
  {
   char result = Convert.ToChar(m_lAid);
   GC.KeepAlive(this);
   return result;
  }

  public virtual DateTime ToDateTime(IFormatProvider pProvider)
  {
   throw new InvalidCastException();
  }

  public virtual decimal ToDecimal(IFormatProvider pProvider)
  {
   decimal result = Convert.ToDecimal(m_lAid);
   GC.KeepAlive(this);
   return result;
  }

  public virtual double ToDouble(IFormatProvider pProvider)
  {
   double result = Convert.ToDouble(m_lAid);
   GC.KeepAlive(this);
   return result;
  }

  public virtual short ToInt16(IFormatProvider pProvider)
  {
   short result = Convert.ToInt16(m_lAid);
   GC.KeepAlive(this);
   return result;
  }

  public virtual int ToInt32(IFormatProvider pProvider)
  {
   int result = Convert.ToInt32(m_lAid);
   GC.KeepAlive(this);
   return result;
  }

  public virtual long ToInt64(IFormatProvider pProvider)
  {
   long result = Convert.ToInt64(m_lAid);
   GC.KeepAlive(this);
   return result;
  }

  public virtual sbyte ToSByte(IFormatProvider pProvider)
  {
   sbyte result = Convert.ToSByte(m_lAid);
   GC.KeepAlive(this);
   return result;
  }

  public virtual float ToSingle(IFormatProvider pProvider)
  {
   float result = Convert.ToSingle(m_lAid);
   GC.KeepAlive(this);
   return result;
  }

  /// <summary>
  /// ChangeType converts the boxed number, not this object, so a target type that Convert cannot
  /// reach from long throws InvalidCastException.
  /// </summary>
  public virtual object ToType(Type pConversionType, IFormatProvider pProvider)
  {
   object result = Convert.ChangeType(m_lAid, pConversionType);
   GC.KeepAlive(this);
   return result;
  }

  public virtual ushort ToUInt16(IFormatProvider pProvider)
  {
   ushort result = Convert.ToUInt16(m_lAid);
   GC.KeepAlive(this);
   return result;
  }

  public virtual uint ToUInt32(IFormatProvider pProvider)
  {
   uint result = Convert.ToUInt32(m_lAid);
   GC.KeepAlive(this);
   return result;
  }

  public virtual ulong ToUInt64(IFormatProvider pProvider)
  {
   ulong result = Convert.ToUInt64(m_lAid);
   GC.KeepAlive(this);
   return result;
  }

  /// <summary>
  /// The constructor's range test uses fixed constants, so assigning MinValue or MaxValue does not
  /// change which numbers it accepts.
  /// </summary>
  public static long MaxValue = 999999999999999999;
 }
}

namespace std
{
 /// <summary>
 /// Same shape as NativeBufferA, with bmz doing the copy.
 /// </summary>
 [StructLayout(LayoutKind.Sequential, Size = 32)]
 [UnsafeValueType]
 [NativeCppClass]
 internal struct NativeBufferB
 {
  private long bdm;

  [SpecialName]
  public unsafe static void CopyFrom(NativeBufferB* A_0, NativeBufferB* A_1)
  {
   if (A_0 != null)
   {
    Module1.bmz(A_0, A_1);
    return;
   }
  }
 }
}

/// <summary>
/// Opaque 48-byte native string block: CopyFrom skips a null destination and otherwise calls aak,
/// and Destroy passes the block to alb.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 48)]
[UnsafeValueType]
[NativeCppClass]
public struct CString
{
 private long bdp;

 [SpecialName]
 public unsafe static void CopyFrom(CString* A_0, CString* A_1)
 {
  if (A_0 != null)
  {
   Module1.aak(A_0, A_1);
   return;
  }
 }

 [SpecialName]
 public unsafe static void Destroy(CString* A_0)
 {
  Module1.alb(A_0);
 }

}

namespace BriveVik.BrinoVik.GeoStyles
{
 /// <summary>
 /// Read-only bundle of inputs for ConvertToCoordinates; every field starts at zero.
 /// </summary>
 public class MConvertToCoordinatesArgs
 {
  private float m_fValue = 0;
  private float m_fDpI = 0;
  private float m_fGraphicsScale = 0;
  private float m_fCoordinatesPerMeter = 0;
  private MStyleUnits m_unit = 0;

  public float Value
  {
   get
   {
    return m_fValue;
   }
  }

  public MStyleUnits Unit
  {
   get
   {
    return m_unit;
   }
  }

  public float CoordinatesPerMeter
  {
   get
   {
    return m_fCoordinatesPerMeter;
   }
  }

  public float DpI
  {
   get
   {
    return m_fDpI;
   }
  }

  public float GraphicsScale
  {
   get
   {
    return m_fGraphicsScale;
   }
  }
 }

 /// <summary>
 /// New styles ignore the zoom level and use PretestFlags.IgnorePretest until these are changed.
 /// </summary>
 public abstract class MGeoDrawStyle
 {
  private bool m_bIgnoreZoomlevel;

  private PretestFlags m_pretestFlags;

  /// <summary>
  /// Sentinel returned by the base ConvertToCoordinates to mean no style-specific size; compare
  /// against it rather than using it as a real size.
  /// </summary>
  public static float UseDefaultSize = float.MaxValue;

  public MGeoDrawStyle()
  {
   m_bIgnoreZoomlevel = true;
   m_pretestFlags = PretestFlags.IgnorePretest;
  }

  public virtual float ConvertToCoordinates(MConvertToCoordinatesArgs args)
  {
   return UseDefaultSize;
  }

  public bool IgnoreZoomLevel
  {
   [return: MarshalAs(UnmanagedType.U1)]
   get
   {
    return m_bIgnoreZoomlevel;
   }

   [param: MarshalAs(UnmanagedType.U1)]
   set
   {
    m_bIgnoreZoomlevel = value;
   }
  }

  public PretestFlags AcceptPretest
  {
   get
   {
    return m_pretestFlags;
   }

   set
   {
    m_pretestFlags = value;
   }
  }

  /// <summary>
  /// Static property that forwards to axz and axy, so its value is not kept per style instance.
  /// </summary>
  public static bool EnablePenScaling
  {
   [return: MarshalAs(UnmanagedType.U1)]
   get
   {
    return Module1.axz();
   }

   [param: MarshalAs(UnmanagedType.U1)]
   set
   {
    Module1.axy(value);
   }
  }
 }

 public class MGeoEbeneBasedDrawStyle : MGeoDrawStyle
 {
  private MGeoEbene m_pEbene;
  private MGeoTemplate m_pTemplate;

  public MGeoEbene Ebene
  {
   get
   {
    return m_pEbene;
   }
   set
   {
    m_pEbene = value;
   }
  }

  public MGeoTemplate Template
  {
   get
   {
    return m_pTemplate;
   }
   set
   {
    m_pTemplate = value;
   }
  }

  /// <summary>
  /// Throws when a passed native layer or template differs from the one behind the stored wrapper.
  /// With no stored layer nothing is checked, and the template check runs only when both the passed
  /// pointer and a stored template exist.
  /// </summary>
  public unsafe void CheckStyle(CGeoEbene* pEbene, CGeoTemplate* pTemplate)
  {
   if (pEbene != null)
   {
    MGeoEbene ebene = m_pEbene;
    if (ebene != null)
    {
     if (ebene.GetCGeoEbene() != pEbene)
     {
      throw new InvalidOperationException("1463973507: Geo-Style: Die übergebene Ebene passt nicht zur gespeicherten Ebene");
     }
     if (pTemplate != null)
     {
      MGeoTemplate template = m_pTemplate;
      if (template != null && template.GetCGeoTemplate() != pTemplate)
      {
       throw new InvalidOperationException("1463973508: Geo-Style: Die übergebene Vorlage passt nicht zur gespeicherten Vorlage");
      }
     }
     GC.KeepAlive(this);
    }
   }
  }
 }

 /// <summary>
 /// The static delegate pair is shared by every area style rather than set per instance.
 /// </summary>
 public abstract class MGeoDrawAreaStyle : MGeoEbeneBasedDrawStyle
 {
  private BriveVik.Drawing.Drawing2D.Matrix m_matrix;

  /// <summary>
  /// Starts at 96 by 96 until changed.
  /// </summary>
  private SizeF m_deviceResolution;

  public static MGeoDrawAreaStyle.PrepareBrushForDrawingFunc m_prepForDrwFunc;

  public static MGeoDrawAreaStyle.ReleasePreparedBrushFunc m_rlsPrepBrFunc;

  [return: MarshalAs(UnmanagedType.U1)]
  public abstract bool Begin(MGeoEbene pEbene, MGeoTemplate pTemplate);

  [return: MarshalAs(UnmanagedType.U1)]
  public abstract bool PrepareFor(uint gebiet, out Pen pPen, out Brush pBrush, out bool shouldDisposeObjects);

  [return: MarshalAs(UnmanagedType.U1)]
  public abstract bool End();

  public MGeoDrawAreaStyle()
  {
   m_deviceResolution = new SizeF(96f, 96f);
   GC.KeepAlive(this);
  }

  /// <summary>
  /// False for no brush, or for a solid brush that is fully opaque or fully transparent. True for a
  /// solid brush with partial alpha, e.g. A = 128, and for every non-solid brush, since only solid
  /// colors are inspected.
  /// </summary>
  [Description("Wenn hier true geliefert wird, werden Polygone nicht vergrößert gezeichnet, um Klaffungen zwischen GDI und GDIPlus-Flächen zu unterdrücken")]
  [return: MarshalAs(UnmanagedType.U1)]
  public virtual bool UsesAlphaTransparency(Brush br)
  {
   if (br == null)
   {
    return false;
   }
   SolidBrush solidBrush = br as SolidBrush;
   if (solidBrush != null)
   {
    Color color = solidBrush.Color;
    if (color.A == 255 || color.A == 0)
    {
     GC.KeepAlive(this);
     return false;
    }
   }
   return true;
  }

  /// <summary>
  /// The defaults write no metafile comments, and the start and end comments for each polygon are
  /// null.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  public virtual bool UseMetafileComments()
  {
   return false;
  }

  public virtual string GetStartPolygonComment(uint gebiet)
  {
   return null;
  }

  public virtual string GetEndPolygonComment(uint gebiet)
  {
   return null;
  }

  public static MGeoDrawAreaStyle.PrepareBrushForDrawingFunc PrepareBrushForDrawing
  {
   get
   {
    return m_prepForDrwFunc;
   }
   set
   {
    m_prepForDrwFunc = value;
   }
  }

  public static MGeoDrawAreaStyle.ReleasePreparedBrushFunc ReleasePreparedBrush
  {
   get
   {
    return m_rlsPrepBrFunc;
   }
   set
   {
    m_rlsPrepBrFunc = value;
   }
  }

  public delegate Brush PrepareBrushForDrawingFunc(Brush br, IGraphics g, RectangleF bounds, out object context);

  public delegate void ReleasePreparedBrushFunc(Brush br, object context);
 }

 /// <summary>
 /// OnSetText may replace the text through its ref parameter; the default leaves it unchanged and
 /// returns false, as does RequestModifyText.
 /// </summary>
 public abstract class MGeoDrawTextStyle : MGeoEbeneBasedDrawStyle
 {
  [return: MarshalAs(UnmanagedType.U1)]
  public abstract bool Begin(MGeoEbene pEbene, MGeoTemplate pTemplate);

  [return: MarshalAs(UnmanagedType.U1)]
  public abstract bool PrepareFor(uint gebiet);

  [return: MarshalAs(UnmanagedType.U1)]
  public abstract bool End();

  [return: MarshalAs(UnmanagedType.U1)]
  public virtual bool OnSetText(uint gebiet, ref string pText)
  {
   return false;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  public virtual bool RequestModifyText(uint gebiet)
  {
   return false;
  }
 }

 public abstract class MGeoDrawSymbolStyle : MGeoEbeneBasedDrawStyle
 {
  [return: MarshalAs(UnmanagedType.U1)]
  public abstract bool Begin(MGeoEbene pEbene, MGeoTemplate pTemplate);

  [return: MarshalAs(UnmanagedType.U1)]
  public abstract bool PrepareFor(uint gebiet);

  [return: MarshalAs(UnmanagedType.U1)]
  public abstract bool End();
 }

 /// <summary>
 /// Free objects are prepared by MAreaID key rather than by a numeric area, unlike the other style
 /// bases.
 /// </summary>
 public abstract class MGeoDrawFreeobjectStyle : MGeoEbeneBasedDrawStyle
 {
  [return: MarshalAs(UnmanagedType.U1)]
  public abstract bool Begin(MGeoEbene pGeoEbene, MGeoTemplate pTemplate);

  [return: MarshalAs(UnmanagedType.U1)]
  public abstract bool PrepareFor(MAreaID key);

  [return: MarshalAs(UnmanagedType.U1)]
  public abstract bool End();
 }

 /// <summary>
 /// MGrenztext entries are prepared separately for text and for symbol at a given point index.
 /// </summary>
 public abstract class MGeoDrawGrenztextStyle : MGeoEbeneBasedDrawStyle
 {
  [return: MarshalAs(UnmanagedType.U1)]
  public abstract bool Begin(MGeoEbene pEbene, MGeoTemplate pTemplate);

  [return: MarshalAs(UnmanagedType.U1)]
  public abstract bool PrepareForText(MGrenztext pGt, int nPointIndex);

  [return: MarshalAs(UnmanagedType.U1)]
  public abstract bool PrepareForSymbol(MGrenztext pGt, int nPointIndex);

  [return: MarshalAs(UnmanagedType.U1)]
  public abstract bool End();
 }
}
