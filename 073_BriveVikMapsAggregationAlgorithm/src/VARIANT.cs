/*
 * Mirrors a fixed 16-byte variant layout for interop: a VARENUM type tag followed by a union whose
 * members all start at offset zero, so the tag decides which member to read.
 */
using System;
using System.Runtime.InteropServices;

#nullable disable
namespace BriveVik.Maps.Aggregation.Algorithms;

[StructLayout(LayoutKind.Sequential, Size = 16)]
public struct VARIANT
{
  public VARENUM vt;
  public VARIANT.__VARIANT_NAME_3 d;

  [StructLayout(LayoutKind.Explicit)]
  public struct __VARIANT_NAME_3
  {
    [FieldOffset(0)]
    public long llVal;
    [FieldOffset(0)]
    public int lVal;
    [FieldOffset(0)]
    public byte bVal;
    [FieldOffset(0)]
    public short iVal;
    [FieldOffset(0)]
    public float fltVal;
    [FieldOffset(0)]
    public double dblVal;
    /// <summary>
    /// Marshalled as a two-byte VARIANT_BOOL rather than a four-byte Win32 BOOL.
    /// </summary>
    [FieldOffset(0)]
    [MarshalAs(UnmanagedType.VariantBool)]
    public bool boolVal;
    [FieldOffset(0)]
    public DateTime date;
    [FieldOffset(0)]
    public char cVal;
    [FieldOffset(0)]
    public ushort uiVal;
    [FieldOffset(0)]
    public uint ulVal;
    [FieldOffset(0)]
    public ulong ullVal;
    [FieldOffset(0)]
    public int intVal;
    [FieldOffset(0)]
    public uint uintVal;
  }
}
