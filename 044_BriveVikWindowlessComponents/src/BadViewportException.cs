/*
 * Argument exception for a bad viewport, carrying a resource message and the parameter name
 * "Viewport", with or without an inner exception.
 */
using System;

namespace BriveVik.WindowlessComponents
{
 public class BadViewportException: ArgumentException
 {
  public BadViewportException(): base(WindowlessComponent_Resources.BadViewport, "Viewport")
  {
  }

  public BadViewportException(Exception innerException): base(WindowlessComponent_Resources.BadViewport, "Viewport", innerException)
  {
  }
 }
}
