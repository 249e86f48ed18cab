/*
 * Reports a Ready flag and exposes a ReadyStateChanged event for changes to it.
 */
using System;

namespace BriveVik.Common.ComponentModel.ReadyStatePattern
{
    public interface IReadyState
    {
        bool Ready { get; }

        event EventHandler ReadyStateChanged;
    }
}
