/*
 * Enumerates value types numbered 0 to 4, with DAT_UNDEF fixed at 255.
 */
using System;

#nullable disable
namespace BriveVik.Maps.Aggregation.Algorithms;

[Serializable]
public enum DATENTYP
{
  DAT_BYTE,
  DAT_INT,
  DAT_LONG,
  DAT_DOUBLE,
  DAT_STRING,
  DAT_UNDEF = 255, // 0x000000FF
}
