namespace BriveVik.Classify
{
  using System;
  using System.Diagnostics.CodeAnalysis;
  using BriveVik.Common;

  public static class AssemblyGlobalProperties
  {
      static AssemblyGlobalProperties()
    {
      // An empty setting does nothing. Otherwise the type must resolve, and its constructor runs
      // even if it is non-public.
      if(!String.IsNullOrEmpty(Properties.Settings.Default.Initializer))
      {
        Activator.CreateInstance(Type.GetType(Properties.Settings.Default.Initializer, true)!, true);
      }
    }

    internal static void Initialize()
    {
      //Nothing to do here, but this method ensures, that the static constructor is called
    }
  }
}
