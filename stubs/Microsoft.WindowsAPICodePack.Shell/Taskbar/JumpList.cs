// Stand-in for the jump list classes of the Windows API Code Pack (Microsoft.WindowsAPICodePack.Shell.dll,
// namespace Microsoft.WindowsAPICodePack.Taskbar), which no registry serves. Only the members called by
// 069 Win7Helper are here. There is no Windows shell here: the list keeps its tasks and recent files,
// Refresh publishes nothing.
using System.Collections.Generic;
using Microsoft.WindowsAPICodePack.Shell;

namespace Microsoft.WindowsAPICodePack.Taskbar
{
    public enum JumpListKnownCategoryType
    {
        Neither = 0,
        Recent = 1,
        Frequent = 2
    }

    /// <summary>A task of a jump list: starts a program with arguments.</summary>
    public class JumpListLink
    {
        public JumpListLink(string pathValue, string titleValue)
        {
            Path = pathValue;
            Title = titleValue;
        }

        public string Title { get; set; }
        public string Path { get; set; }
        public string Arguments { get; set; }
        public IconReference IconReference { get; set; }
    }

    public class JumpList
    {
        private static readonly List<string> s_recent = new List<string>();
        private readonly List<JumpListLink> m_userTasks = new List<JumpListLink>();

        private JumpList()
        {
        }

        public static JumpList CreateJumpList()
        {
            return new JumpList();
        }

        public JumpListKnownCategoryType KnownCategoryToDisplay { get; set; }

        public void AddUserTasks(params JumpListLink[] tasks)
        {
            if (tasks != null)
                m_userTasks.AddRange(tasks);
        }

        public void Refresh()
        {
        }

        /// <summary>Adds a file to the recent list of the application (most recent first).</summary>
        public static void AddToRecent(string destination)
        {
            if (string.IsNullOrEmpty(destination))
                return;
            lock (s_recent)
            {
                s_recent.Remove(destination);
                s_recent.Insert(0, destination);
            }
        }
    }
}
