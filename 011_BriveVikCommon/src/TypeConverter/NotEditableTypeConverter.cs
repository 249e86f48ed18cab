using System;
using System.ComponentModel;

namespace BriveVik.Common.TypeConverter
{
  /// <summary>
  /// Shows the value as text but takes no typed text: the value is only changed through the
  /// property's editor.
  /// </summary>
  public class NotEditableTypeConverter : System.ComponentModel.TypeConverter
  {
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
      if (sourceType == typeof(string))
      {
        return false;
      }
      return base.CanConvertFrom(context, sourceType);
    }
  }
}
