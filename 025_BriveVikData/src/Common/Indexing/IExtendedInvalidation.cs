/*
 * Invalidates in response to the standard ListChangedEventArgs that triggered it.
 */
using System.ComponentModel;

namespace BriveVik.Data.Common.Indexing
{
    public interface IExtendedInvalidation
    {
        void Invalidate(ListChangedEventArgs triggeredBy);
    }
}
