/*
 * Checks whether a property descriptor's own class is marked with UIPropertyAttribute allowing UI
 * use; the assertion form reports a failed check through TraceHelper.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace BriveVik.Common.PropertyGrid.Diagnostics
{
  public static class PropertyCheckFunctions
  {
    public static bool CanUseForUI(this PropertyDescriptor propertyDescriptor)
    {
      if (propertyDescriptor == null)
      {
        // A missing descriptor passes the check.
        return true;
      }

      // Tests the descriptor's runtime class, not the type of the property it describes.
      return CanUseForUI(propertyDescriptor.GetType());
    }

    public static bool CanUseForUI(Type propertyDescriptorType)
    {
      if (propertyDescriptorType == null)
      {
        throw new ArgumentNullException(nameof(propertyDescriptorType));
      }

      UIPropertyAttribute attribute = propertyDescriptorType.GetCustomAttribute<UIPropertyAttribute>();
      // A class without the attribute counts as not allowed, and [UIProperty(false)] also yields
      // false.
      return attribute?.IsAllowed ?? false;
    }

    public static void AssertCanUseForUI(this PropertyDescriptor propertyDescriptor)
    {
      Logging.TraceHelper.Assert(CanUseForUI(propertyDescriptor), "Verwendung einer Nicht-Melrania-Property als Tabellenspalte. Vermutlich ein Registrierungsfehler.", false);
    }

  }
}
