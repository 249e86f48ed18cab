using System.Threading.Tasks;

namespace BriveVik.Common.Interfaces
{
    /// <summary>
    /// Supports <see cref="ICustomPropertyEditing.EditPropertiesAsync" /> method for customization use cases in e.g. PropertyControl
    /// </summary>
    /// <remarks>The idea of this interface is that ICustomTypeDescriptor implementations
    /// inherited in many components  do not maintain logic to allow modifying <see cref="System.ComponentModel.PropertyDescriptor"/> 
    /// for their properties and instead, provides this simple interface.</remarks>
    /// <example><![CDATA[
    /// public class MyComponent : ICustomPropertyEditing
    ///    {
    ///        public async Task EditPropertiesAsync()
    ///        {
    ///         //show dialog where you set modified PropertyCollection as its DataSource
    ///        }
    ///    }
    /// ]]>
    /// </example>
    public interface ICustomPropertyEditing
    {
        /// <summary>
        /// Shows a UI that allows customizing the object's visible properties as a collection
        /// </summary>
        Task EditPropertiesAsync();
    }
}
