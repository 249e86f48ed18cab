/*
 * Validate returns a bool result for the property page.
 */
namespace BriveVik.Common.Interfaces
{
    public interface IPropertyPageValidator
    {
        bool Validate();
    }
}
