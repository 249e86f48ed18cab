/*
 * Bit flags for property changes. Initialize aliases Initialization, so Initialize |
 * ImplicitChange is 0x03.
 */
using System;

namespace BriveVik.Common.ComponentModel
{
    [Flags]
    public enum PropertyChangeFlags
    {
        Default = 0,
        Initialization = 0x01,
        Initialize = Initialization,
        ImplicitChange = 0x02
    }
}
