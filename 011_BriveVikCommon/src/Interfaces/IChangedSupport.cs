using System;

namespace BriveVik.Common.Interfaces
{
    /// <summary>
    /// Interface to support on-the-fly updates in controls where ApplyMode = Immediately
    /// </summary>
    public interface IChangedSupport
    {
        /// <summary>
        /// Raised on a change so that controls can update immediately.
        /// </summary>
        event EventHandler Changed;
    }
}
