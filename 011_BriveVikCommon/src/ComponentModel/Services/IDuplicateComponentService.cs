/*
 * SupportsDuplicate tests DuplicateComponentArgs, and Duplicate takes the same args and returns an
 * ILTComponent.
 */
namespace BriveVik.Common.ComponentModel.Services
{
    public interface IDuplicateComponentService
    {
        bool SupportsDuplicate(DuplicateComponentArgs e);
        ILTComponent Duplicate(DuplicateComponentArgs e);
    }
}
