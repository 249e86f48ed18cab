/*
 * Registers the type editors compiled into this assembly with the shared TypeEditorImplementations
 * registry. RegisterTypeEditors passes the executing assembly, which is the one containing this
 * class.
 */
using System.Reflection;
using System.Xml.Serialization;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.TypeEditors;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.References;
using BriveVik.Maps.Providers;

namespace BriveVik.Maps.Aggregation
{
  public static class RegisterImplementations
  {
    public static void RegisterTypeEditors()
    {
      BriveVik.Common.TypeEditors.TypeEditorImplementations.RegisterAssembly(Assembly.GetExecutingAssembly(), true);
    }
  }
}
