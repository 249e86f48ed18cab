using System.ComponentModel;

namespace BriveVik.Data.Common.FormatSettings
{
    /// <summary>
    /// Marks a context that hands over the plain base value: a format setting converts the text
    /// without its format-specific parsing.
    /// </summary>
    public interface IBaseValueProvidingTypeDescriptorContext : ITypeDescriptorContext
    {
    }
}
