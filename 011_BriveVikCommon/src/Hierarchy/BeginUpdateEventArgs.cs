using System;

namespace BriveVik.Common.Hierarchy
{
    /// <summary>
    /// Arguments of IUpdateSupport.BeginUpdate: the name of the action that starts (it becomes the
    /// name of its undo step).
    /// </summary>
    public class BeginUpdateEventArgs : EventArgs
    {
        public BeginUpdateEventArgs(string actionName)
        {
            ActionName = actionName;
        }

        public string ActionName { get; private set; }
    }
}
