using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Security.Cryptography.X509Certificates;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;

namespace BriveVik.WindowlessComponents
{
 /// <summary>Base class for application-specific WindowlessComponent-factories</summary>
 /// <remarks>Can be overridden if special behaviour is neccessary.<br/>
  /// Creates an instance of the type with no arguments.
  /// </remarks>
 public class WindowlessComponentFactory: IServiceProvider
 {
  /// <summary>Creates an instance of type t.</summary>
  /// <param name="t">Type of WindowlessComponent to create.</param>
  /// <returns>An instance of WindowlessComponent of type t.</returns>
  public virtual WindowlessComponent Create(Type t)
  {
   // Creation is traced only when enabled, and never for temporary component types.
   if (TemporaryComponentExtensions.IsTemporaryComponent(t) == false && LTComponent.ShouldTraceCreation)
   {
    Trace.TraceInformation($"WindowlessComponentFactory.Create: '{t.Name}'");
   }

   // Needs a public parameterless constructor; the cast throws if the type is not a
   // WindowlessComponent.
   return (WindowlessComponent)Activator.CreateInstance(t);
  }

  /// <summary>
  /// The base offers no services; subclasses override this to supply them.
  /// </summary>
  protected virtual object InternalGetService(Type serviceType)
  {
   return null;
  } // InternalGetService

  public object GetService(Type serviceType)
  {
   return this.InternalGetService(serviceType);
  } // GetService
 } // WindowlessComponentFactory
} // BriveVik.WindowlessComponents
