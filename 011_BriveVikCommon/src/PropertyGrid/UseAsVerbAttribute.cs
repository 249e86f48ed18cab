/*
 * Carries no data and, having no AttributeUsage, may be applied to any target.
 */
using System;

namespace BriveVik.Common.PropertyGrid
{
#pragma warning disable S101 // Types should be named in PascalCase
  public class UseAsVerbAttribute : Attribute
  {
  }
#pragma warning restore S101 // Types should be named in PascalCase
}
