using System;
using System.Collections.Concurrent;
using System.Linq;

namespace BriveVik.Common.TypeEditors
{
    /// <summary>
    /// Specifies the intended base type for a <see cref="System.ComponentModel.TypeDescriptionProvider"/>.
    /// </summary>
    /// <remarks>This is for registration of <see cref="System.ComponentModel.TypeDescriptionProvider"/> e.g. for
    /// <see cref="BriveVik.Common.TypeEditors.EditorTypeDescriptionProvider"/>.</remarks>
    [AttributeUsage(AttributeTargets.Class)]
    public class BaseTypeEditorAttribute : Attribute
    {
        /// <summary>
        /// Links a class to the TypeDescriptionProvider type meant to supply its instances.
        /// </summary>
        public BaseTypeEditorAttribute(Type baseEditorType)
        {
            // The type is stored unchecked, so it need not actually derive from
            // TypeDescriptionProvider.
            this.BaseEditorType = baseEditorType;
        }
        /// <summary>
        /// The class that inherits from a <see cref="System.ComponentModel.TypeDescriptionProvider"/> and is intended for use
        /// when instances of the provided type are needed.
        /// </summary>
        public Type BaseEditorType { get; private set; }
    }
}
