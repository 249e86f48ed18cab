/*
 * Sends Trace.TraceInformation messages only while the static DoTraces flag is true; it starts
 * false, so messages are dropped until some caller enables it.
 */
using System;

namespace System.Diagnostics
{
  public static class AggregationTrace
  {
    public static bool DoTraces;

    public static void TraceInformation(String message)
    {
      if(DoTraces)
        Trace.TraceInformation(message);
    }

    public static void TraceInformation(String format, params Object[] args)
    {
      if(DoTraces)
        Trace.TraceInformation(format, args);
    }
  }
}
