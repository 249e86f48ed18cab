using BriveVik.Common.Logging;
using System;
using System.Collections.Concurrent;
using System.ComponentModel;

namespace BriveVik.Common.TypeEditors
{
    /// <summary>
    /// Enables to register an Editor-class implementation for a major class.
    /// </summary>
    /// <remarks>When the implementation class is instantiated, the instance will be of the type of the baseType. This
    /// way all base-class related operations will work on it: e.g. GetType will return the base class.</remarks>
    public class EditorTypeDescriptionProvider : TypeDescriptionProvider
    {
        /// <summary>
        /// Registers a base class with it's actual type that implements it's functionality.
        /// </summary>
        /// <param name="genericEditor">Intended base class.</param>
        /// <param name="implementedEditor">Class that should be used to instantiate handling for the base class.</param>
        /// <remarks>A common example is for handling a button's "Edit"-ActionElement defined by <see cref="IEditor"/>. The
        /// registered type should inherit PropertyGrid.</remarks>
        public void Register(Type genericEditor, Type implementedEditor)
        {
            // A duplicate registration is only asserted against. The next line still overwrites
            // the earlier implementation.
            TraceHelper.Assert(!registered.ContainsKey(genericEditor), false);
            registered[genericEditor] = implementedEditor;
        }
        /// <summary>
        /// The implementation class of a type of a registered base class.
        /// </summary>
        /// <param name="genericEditor"></param>
        /// <returns></returns>
        public Type GetRealType(Type genericEditor)
        {
            // Einmal in registered suchen.

            if (registered.TryGetValue(genericEditor, out var lookForType))
            {
                // Returns the registered implementation type for this base type.
                return lookForType;
            }

            // Unregistered types give null rather than the type itself.
            return null;
        }
        public override object CreateInstance(IServiceProvider provider, Type objectType, Type[] argTypes, object[] args)
        {
            // The type's assembly must be initialised first, so that its registrations exist
            // before the lookup below.
            TypeEditorImplementations.AutoInitAssembly(objectType);

            // The TryGetValue below always overwrites this value, and sets it to null on a miss.
            Type lookForType = objectType;

            // A registered base type is built as its implementation. Any other type is built as
            // requested.
            if (registered.TryGetValue(objectType, out lookForType))
            {
                return base.CreateInstance(provider, lookForType, argTypes, args);
            }

            return base.CreateInstance(provider, objectType, argTypes, args);
        }

        public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
        {
            return base.GetTypeDescriptor(objectType, instance);
        }

        private ConcurrentDictionary<Type, Type> registered = new ConcurrentDictionary<Type, Type>();
    }
}
