/*
 * Maps generic editor types to implementing editor types through one shared
 * EditorTypeDescriptionProvider, and creates editor instances through TypeDescriptor. Editors get
 * registered directly, by scanning an assembly's exported types for BaseTypeEditorAttribute and
 * EditorForAttribute, or lazily: GetEditor first runs the initializer that the requested base
 * type's assembly declares, once per assembly. Lookups read EditorAttribute entries, match the
 * editor base type by assembly-qualified name and turn the named type into its registered
 * implementation before creating it.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace BriveVik.Common.TypeEditors
{
  public static class TypeEditorImplementations
  {
    private static EditorTypeDescriptionProvider provider;
    private static object _sSyncObj = new object();
    /// <summary>
    /// Holds the full names of assemblies whose initializer has been attempted; the set also serves
    /// as its own lock.
    /// </summary>
    private static HashSet<string> _autoRegisteredAssemblies = new HashSet<string>();

    static TypeEditorImplementations()
    {
      TypeEditorImplementations.provider = new EditorTypeDescriptionProvider();
    }

    public static void Register(Type genericEditor, Type implementedEditor, bool synchronize = true)
    {
      // The locked path re-enters with synchronize false, so provider updates happen under
      // _sSyncObj.
      if (synchronize)
      {
        lock (TypeEditorImplementations._sSyncObj)
        {
          TypeEditorImplementations.Register(genericEditor, implementedEditor, false);
        }
      }
      else
      {
        // Attaches the shared provider to the generic editor type, so TypeDescriptor queries for
        // that type reach the provider that holds the mapping.
        TypeDescriptor.AddProvider(TypeEditorImplementations.provider, genericEditor);
        TypeEditorImplementations.provider.Register(genericEditor, implementedEditor);
      }
    }

    public static void RegisterAssembly(Assembly assembly, bool synchronize = true)
    {
      int tickCount = Environment.TickCount;
      foreach (Type exportedType in assembly.ExportedTypes)
      {
        // Each BaseTypeEditorAttribute makes this exported type the implementation of its
        // BaseEditorType.
        foreach (BaseTypeEditorAttribute customAttribute in exportedType.GetCustomAttributes(typeof (BaseTypeEditorAttribute), false).Cast<BaseTypeEditorAttribute>())
          TypeEditorImplementations.Register(customAttribute.BaseEditorType, exportedType, synchronize);
        foreach (EditorForAttribute customAttribute in exportedType.GetCustomAttributes(typeof (EditorForAttribute), false).Cast<EditorForAttribute>())
        {
          EditorForAttribute.Register(customAttribute, exportedType, synchronize);
          // Checks that the registration made an editor findable for the object type.
          BriveVik.Common.Logging.TraceHelper.Assert(TypeDescriptor.GetEditor(customAttribute.ObjectType, customAttribute.EditorBaseType) != null, false);
        }
      }
      // Logs how many milliseconds the scan took.
      BriveVik.Common.Logging.TraceHelper.TraceVerbose(string.Format("RegisterAssembly {0}", Environment.TickCount - tickCount));
    }

    public static object GetEditor(Type t, Type editorBaseType)
    {
      // Runs the initializer of the base type's assembly first, so its registrations exist before
      // the lookup.
      if (editorBaseType != (Type) null)
        TypeEditorImplementations.AutoInitAssembly(editorBaseType);
      foreach (EditorAttribute attribute in t.GetCustomAttributes(typeof (EditorAttribute), true).Cast<EditorAttribute>())
      {
        // A null base type accepts every EditorAttribute; otherwise the stored base type name must
        // equal the assembly-qualified name exactly.
        if (!(editorBaseType != (Type) null) || !(attribute.EditorBaseTypeName != editorBaseType.AssemblyQualifiedName))
        {
          Type type = Type.GetType(attribute.EditorTypeName, false);
          if (!(type == (Type) null))
          {
            // Unresolvable names and types the provider maps to null are skipped, and the first
            // one that resolves is instantiated.
            Type realType = TypeEditorImplementations.provider.GetRealType(type);
            if (!(realType == (Type) null))
              return Activator.CreateInstance(realType);
          }
        }
      }
      // Returns null when no inherited EditorAttribute yields a type.
      return (object) null;
    }

    public static T CreateEditorInstance<T>()
    {
      // TypeDescriptor.CreateInstance lets a TypeDescriptionProvider registered for T supply the
      // object instead of a plain constructor call.
      return (T) TypeDescriptor.CreateInstance((IServiceProvider) null, typeof (T), (Type[]) null, (object[]) null);
    }

    public static TCastTo CreateEditorInstanceCast<TCreate, TCastTo>() where TCreate : TCastTo
    {
      return (TCastTo) TypeDescriptor.CreateInstance((IServiceProvider) null, typeof (TCreate), (Type[]) null, (object[]) null);
    }

    public static object CreateEditorInstanceByType(Type tEditor)
    {
      if (tEditor == (Type) null)
        throw new ArgumentNullException("tEditor");
      return TypeDescriptor.CreateInstance((IServiceProvider) null, tEditor, (Type[]) null, (object[]) null);
    }

    public static object CreateEditorInstanceForType(Type tInstanceType, Type editorBaseType)
    {
      if (tInstanceType == (Type) null)
        throw new ArgumentNullException("tInstanceType");
      ICustomTypeDescriptor typeDescriptor = TypeDescriptor.GetProvider(tInstanceType)?.GetTypeDescriptor(tInstanceType);
      if (typeDescriptor == null)
        return (object) null;
      return TypeEditorImplementations.CreateEditorInstanceForType(typeDescriptor, editorBaseType);
    }

    public static object CreateEditorInstanceForType(ICustomTypeDescriptor descriptor, Type editorBaseType)
    {
      // Takes the first EditorAttribute whose base type name equals the assembly-qualified name of
      // editorBaseType.
      EditorAttribute editorAttribute = descriptor.GetAttributes().Cast<Attribute>().Where<Attribute>((Func<Attribute, bool>) (_a => _a is EditorAttribute)).Cast<EditorAttribute>().Where<EditorAttribute>((Func<EditorAttribute, bool>) (_ea => _ea.EditorBaseTypeName == editorBaseType.AssemblyQualifiedName)).FirstOrDefault<EditorAttribute>();
      if (editorAttribute != null && !string.IsNullOrWhiteSpace(editorAttribute.EditorTypeName))
      {
        try
        {
          // An unresolved name yields null, so CreateEditorInstanceByType throws
          // ArgumentNullException, which is reported below and ends in a null result.
          Type type = Type.GetType(editorAttribute.EditorTypeName);
          return TypeEditorImplementations.CreateEditorInstanceByType(type);
        }
        catch (Exception ex)
        {
          BriveVik.Common.Logging.TraceHelper.TraceAndReportError(ex, true, true);
        }
      }
      return (object) null;
    }

    public static void AutoInitAssembly(Type tRequestedEditor)
    {
      string str = tRequestedEditor.Assembly?.FullName;
      lock (TypeEditorImplementations._autoRegisteredAssemblies)
      {
        // The name is recorded before the initializer runs, so each assembly gets one attempt,
        // even if it fails or another thread is still running it.
        if (TypeEditorImplementations._autoRegisteredAssemblies.Contains(str))
          return;
        TypeEditorImplementations._autoRegisteredAssemblies.Add(str);
      }
      AssemblyTypeEditorInitializationAttribute editorInitializationAttribute = tRequestedEditor.Assembly?.GetCustomAttributes(false).OfType<AssemblyTypeEditorInitializationAttribute>().FirstOrDefault<AssemblyTypeEditorInitializationAttribute>();
      if (editorInitializationAttribute == null)
        return;
      try
      {
        // The initialization type needs a public parameterless constructor even though only a
        // public static Initialize is invoked; a missing Initialize is skipped but still logged.
        object instance = Activator.CreateInstance(editorInitializationAttribute.InitializationType);
        MethodInfo method = instance.GetType().GetMethod("Initialize", BindingFlags.Static | BindingFlags.Public);
        if (method != (MethodInfo) null)
          method.Invoke(instance, new object[0]);
        Trace.TraceInformation(string.Format("Auto-Initialisierung der Type-Editoren für Assembly {0} über Klasse {1}", str, editorInitializationAttribute.InitializationType));
      }
      catch (Exception ex)
      {
        // Errors are reported and not rethrown, and the assembly stays marked as attempted.
        BriveVik.Common.Logging.TraceHelper.TraceAndReportError(ex, true, true);
      }
    }
  }
}
