/*
 * Returns property-grid descriptors for an instance together with the method or property passed
 * with it.
 */
using BriveVik.Common.PropertyGrid;

namespace BriveVik.Data.Common.Scripting.UI
{
    public interface IScriptingCustomTypeDescriptor
    {
        LtPropertySpecPropertyDescriptor[] GetProperties(object instance, object methodOrProperty);
    }
}
