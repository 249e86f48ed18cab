/*
 * SupportsDelete tests DeleteComponentArgs, and Delete takes the same args type and returns
 * nothing.
 */
namespace BriveVik.Common.ComponentModel.Services
{
    public interface IDeleteComponentService
    {
        bool SupportsDelete(DeleteComponentArgs e);
        void Delete(DeleteComponentArgs e);
    }
}
