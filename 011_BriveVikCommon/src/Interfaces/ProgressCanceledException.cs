/*
 * Exception whose message is the ErrProgressCanceled resource string.
 */
using System;
using BriveVik.Common.Properties;

namespace BriveVik.Common.Interfaces
{
#nullable enable
  public class ProgressCanceledException : Exception
  {
    public ProgressCanceledException(): base(Resources.ErrProgressCanceled)
    {

    }
  }
}
