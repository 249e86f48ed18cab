/*
 * Marks one value of a property as special; IsSpecialPropertyValue compares a given value with it.
 */
using System;
using System.ComponentModel;

namespace BriveVik.Common.PropertyGrid
{
  [AttributeUsage(AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
  public class SpecialPropertyValueAttribute : Attribute
  {
    public SpecialPropertyValueAttribute(object specialValue)
    {
      SpecialValue = specialValue;
    }

    public object SpecialValue { get; private set; }

    public static bool IsSpecialPropertyValue(PropertyDescriptor pd, object value)
    {
      if (pd == null)
        return false;

      foreach (Attribute a in pd.Attributes)
      {
        SpecialPropertyValueAttribute sa = a as SpecialPropertyValueAttribute;
  				// The first such attribute decides, using Object.Equals: null matches null, but a
  				// boxed int 0 does not match a long 0.
  				if(null!=sa)
  					return Object.Equals( sa.SpecialValue, value);
      }
      return false;
    }
  }
}
