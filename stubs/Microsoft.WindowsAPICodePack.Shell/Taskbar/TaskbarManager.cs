// Stand-in for Microsoft.WindowsAPICodePack.Taskbar.TaskbarManager and TaskbarProgressBarState from the
// Windows API Code Pack (Microsoft.WindowsAPICodePack.Shell.dll), which no registry serves. Only the
// members called by 069 Win7Helper are here. There is no Windows taskbar here: the progress shown on the
// taskbar button is kept per window and can be read back, nothing is drawn.
using System;
using System.Collections.Generic;

namespace Microsoft.WindowsAPICodePack.Taskbar
{
    public enum TaskbarProgressBarState
    {
        NoProgress = 0,
        Indeterminate = 0x1,
        Normal = 0x2,
        Error = 0x4,
        Paused = 0x8
    }

    public class TaskbarManager
    {
        private static readonly TaskbarManager s_instance = new TaskbarManager();
        private readonly Dictionary<IntPtr, TaskbarProgressBarState> m_states = new Dictionary<IntPtr, TaskbarProgressBarState>();
        private readonly Dictionary<IntPtr, KeyValuePair<int, int>> m_values = new Dictionary<IntPtr, KeyValuePair<int, int>>();

        private TaskbarManager()
        {
        }

        public static TaskbarManager Instance
        {
            get { return s_instance; }
        }

        public void SetProgressValue(int currentValue, int maximumValue, IntPtr windowHandle)
        {
            lock (m_values)
                m_values[windowHandle] = new KeyValuePair<int, int>(currentValue, maximumValue);
        }

        public void SetProgressState(TaskbarProgressBarState state, IntPtr windowHandle)
        {
            lock (m_states)
                m_states[windowHandle] = state;
        }
    }
}
