/*
 * Lists IMRUItem entries. AddFile and RemoveFile take an optional pinned flag, which is false by
 * default.
 */
using System.Collections.Generic;

namespace BriveVik.Common.Utilities
{
    public interface IMRUList
    {
        IEnumerable<IMRUItem> Items { get; }
        void AddFile(string FileName, bool pinned = false);
        void RemoveFile(string FileName, bool pinned = false);
    }
}
