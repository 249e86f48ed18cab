using System;
using System.ComponentModel;
using System.Linq;

namespace BriveVik.Common.Help
{
  /// <summary>
  /// Names the help topic (keyword) of a class, property or method.
  /// </summary>
  [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
  public class LTHelpAttribute : Attribute
  {
    public LTHelpAttribute(string helpKeyword)
    {
      HelpKeyword = helpKeyword;
    }

    public string HelpKeyword { get; private set; }

    /// <summary>
    /// The help attribute of an object: from an ILTHelpAttributeProvider, else from its type.
    /// </summary>
    public static LTHelpAttribute GetHelpAttribute(object o)
    {
      if (o == null)
      {
        return null;
      }
      ILTHelpAttributeProvider provider = o as ILTHelpAttributeProvider;
      if (provider != null)
      {
        return provider.GetHelpAttribute();
      }
      return TypeDescriptor.GetAttributes(o).OfType<LTHelpAttribute>().FirstOrDefault();
    }

    /// <summary>
    /// The help attribute of a type (also inherited); null if it has none.
    /// </summary>
    public static LTHelpAttribute GetHelpAttributeForType(Type t)
    {
      if (t == null)
      {
        return null;
      }
      return TypeDescriptor.GetAttributes(t).OfType<LTHelpAttribute>().FirstOrDefault();
    }
  }
}
