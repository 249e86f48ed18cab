/*
 * SupportsCreate tests CreateComponentArgs, and Create takes the same args and returns an
 * ILTComponent.
 */
namespace BriveVik.Common.ComponentModel.Services
{
    public interface ICreateComponentService
    {
        bool SupportsCreate(CreateComponentArgs e);
        ILTComponent Create(CreateComponentArgs e);
    }
}
