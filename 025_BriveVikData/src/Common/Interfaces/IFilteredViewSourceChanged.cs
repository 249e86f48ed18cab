/*
 * Adds to IFilteredViewSource a FilteredViewChanged event and the settable UseFilteredView and
 * PreserveFilter flags.
 */
using System;

namespace BriveVik.Data.Common.Interfaces
{
    public interface IFilteredViewSourceChanged : IFilteredViewSource
    {
        event EventHandler FilteredViewChanged;

        bool UseFilteredView { get; set; }
        bool PreserveFilter { get; set; }
    }
}
