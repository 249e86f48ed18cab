/*
 * Marks a property descriptor class for UI use; the parameterless form allows it, and CanUseForUI
 * reads IsAllowed.
 */
using System;

namespace BriveVik.Common.PropertyGrid.Diagnostics
{
#pragma warning disable S101
  [AttributeUsage(AttributeTargets.Class)]
  public class UIPropertyAttribute : Attribute
  {
    public UIPropertyAttribute()
      : this(true)
    {
    }

    public UIPropertyAttribute(bool isAllowed)
    {
      IsAllowed = isAllowed;
    }

    public bool IsAllowed {get; private set; }
  }
#pragma warning restore S101
}
