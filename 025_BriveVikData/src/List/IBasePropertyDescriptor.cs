/*
 * Exposes a base PropertyDescriptor, read-only.
 */
using System.ComponentModel;

namespace BriveVik.Data.List
{
    public interface IBasePropertyDescriptor
    {
        PropertyDescriptor BasePropertyDescriptor { get; }
    }
}
