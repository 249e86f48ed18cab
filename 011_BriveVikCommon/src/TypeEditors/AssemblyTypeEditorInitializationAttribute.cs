using System;
using System.Collections.Concurrent;

namespace BriveVik.Common.TypeEditors
{
    /// <summary>
    /// Instantiates the given type when the assembly is registered in BriveVik.Common.TypeEditors.
    /// </summary>
    /// <remarks>This is for registration of <see cref="System.ComponentModel.TypeDescriptionProvider"/> e.g. for
    /// <see cref="BriveVik.Common.TypeEditors.EditorTypeDescriptionProvider"/></remarks>
    [AttributeUsage(AttributeTargets.Assembly, Inherited = false)]
    public class AssemblyTypeEditorInitializationAttribute : Attribute
    {
        /// <summary>
        /// The type is only recorded here. Instantiating it happens when the assembly is
        /// registered.
        /// </summary>
        public AssemblyTypeEditorInitializationAttribute(Type initializationType)
        {
            this.InitializationType = initializationType;
        }
        /// <summary>
        /// The class that will be instantiated.
        /// </summary>
        public Type InitializationType { get; private set; }
    }
}
