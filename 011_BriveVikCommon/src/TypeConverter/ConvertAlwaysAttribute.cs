/*
 * Class attribute that holds a ConvertAlwaysMode; the parameterless form sets
 * ConvertAlwaysMode.Always.
 */
using System;

namespace BriveVik.Common.TypeConverter
{
  [AttributeUsage(AttributeTargets.Class)]
  public class ConvertAlwaysAttribute : Attribute
  {
    public ConvertAlwaysMode ConvertAlways { get; set; }

    public ConvertAlwaysAttribute()
      : this(ConvertAlwaysMode.Always)
    {
    }

    public ConvertAlwaysAttribute(ConvertAlwaysMode mode)
    {
      this.ConvertAlways = mode;
    }
  }
}
