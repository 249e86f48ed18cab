/*
 * Select and UnSelect return bools, Selected reports the state, and SelectionStateChanged
 * announces changes.
 */
using System;

namespace BriveVik.Common.ComponentModel
{
    public interface ISelectable
    {
        bool Select();
        bool UnSelect();

        bool Selected { get; }

        event EventHandler SelectionStateChanged;
    }
}
