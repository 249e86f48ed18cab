/*
 * Attribute flag telling whether a property is shown in a UI; ShowsUI reads it from a descriptor.
 */
using System;
using System.ComponentModel;
using System.Linq;

namespace BriveVik.Common.PropertyGrid
{
  public class ShowsUIAttribute : Attribute
  {
    private bool _value;

    public ShowsUIAttribute(bool value)
    {
      _value = value;
    }

    public ShowsUIAttribute()
      : this(true)
    {
    }

    public bool Value
    {
      get { return _value; }
    }

    public static bool ShowsUI(PropertyDescriptor pd)
    {
      if (pd == null)
      {
        throw new ArgumentNullException(nameof(pd));
      }

      ShowsUIAttribute attribute = pd.Attributes.OfType<ShowsUIAttribute>().FirstOrDefault<ShowsUIAttribute>();
      // Only the first matching attribute counts; a descriptor without one yields false, and
      // [ShowsUI] with no argument yields true.
      return attribute?.Value ?? false;
    }
  }
}
