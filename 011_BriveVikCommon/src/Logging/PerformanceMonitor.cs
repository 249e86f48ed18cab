using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace BriveVik.Common.Logging
{
    /// <summary>
    /// Records named, nested actions with their duration (BeginAction/EndAction), to find
    /// performance bottlenecks; the results are shown as a tree (Infos, ActionInfos.Childs).
    /// </summary>
    public class PerformanceMonitor : IPerformanceMonitor
    {
        /// <summary>
        /// One recorded action; Parent is null for a root action.
        /// </summary>
        public class ActionInfos
        {
            private readonly List<ActionInfos> m_childs = new List<ActionInfos>();

            internal ActionInfos(string name, ActionInfos parent)
            {
                Name = name;
                Parent = parent;
            }

            public string Name { get; internal set; }

            public int Milliseconds { get; internal set; }

            public ActionInfos Parent { get; private set; }

            public IEnumerable<ActionInfos> Childs
            {
                get { return m_childs; }
            }

            internal List<ActionInfos> ChildList
            {
                get { return m_childs; }
            }

            internal Stopwatch Watch { get; set; }
        }

        /// <summary>
        /// Handle of an action begun with BeginGlobalPerformanceAction.
        /// </summary>
        public interface IPerformanceMonitorActionContext
        {
            string Name { get; }
        }

        private class ActionContext : IPerformanceMonitorActionContext
        {
            public ActionContext(PerformanceMonitor monitor, string name)
            {
                Monitor = monitor;
                Name = name;
            }

            public PerformanceMonitor Monitor { get; private set; }

            public string Name { get; private set; }
        }

        private readonly object m_lock = new object();
        private readonly List<ActionInfos> m_infos = new List<ActionInfos>();
        private readonly List<ActionInfos> m_running = new List<ActionInfos>();

        public PerformanceMonitor()
        {
            UseAnonymousCaptions = true;
        }

        /// <summary>
        /// The monitor used by BeginGlobalPerformanceAction (e.g. the printing document's one);
        /// null if none.
        /// </summary>
        public static PerformanceMonitor Current { get; set; }

        /// <summary>Called with the action's name when an action begins.</summary>
        public Action<string> CallAtBeginAction { get; set; }

        /// <summary>Called with the action's name when an action ends.</summary>
        public Action<string> CallAtEndAction { get; set; }

        /// <summary>
        /// True if captions of user data (table names, layer names) must not be recorded.
        /// </summary>
        public bool UseAnonymousCaptions { get; set; }

        /// <summary>All recorded actions, roots and children, in order of their beginning.</summary>
        public IEnumerable<ActionInfos> Infos
        {
            get
            {
                lock (m_lock)
                {
                    return m_infos.ToArray();
                }
            }
        }

        public void BeginAction(string name)
        {
            lock (m_lock)
            {
                ActionInfos parent = m_running.LastOrDefault();
                ActionInfos info = new ActionInfos(name, parent);
                info.Watch = Stopwatch.StartNew();
                if (parent != null)
                {
                    parent.ChildList.Add(info);
                }
                m_infos.Add(info);
                m_running.Add(info);
            }
            CallAtBeginAction?.Invoke(name);
        }

        /// <summary>
        /// Ends the innermost running action of this name (actions begun inside it that are still
        /// running end with it).
        /// </summary>
        public void EndAction(string name, string renameAction = null)
        {
            lock (m_lock)
            {
                int index = m_running.FindLastIndex(_ai => _ai.Name == name);
                if (index < 0)
                {
                    Trace.TraceWarning("PerformanceMonitor: EndAction without BeginAction: {0}", name);
                    return;
                }
                for (int i = m_running.Count - 1; i >= index; i--)
                {
                    ActionInfos info = m_running[i];
                    info.Watch.Stop();
                    info.Milliseconds = (int)info.Watch.ElapsedMilliseconds;
                    info.Watch = null;
                    m_running.RemoveAt(i);
                }
                if (renameAction != null)
                {
                    m_infos.Last(_ai => _ai.Name == name && _ai.Watch == null).Name = renameAction;
                }
            }
            CallAtEndAction?.Invoke(name);
        }

        /// <summary>
        /// Records an action measured elsewhere, as child of the running action or as root.
        /// </summary>
        public void InsertActionDirect(string name, int millis, bool insertAsRoot = false)
        {
            lock (m_lock)
            {
                ActionInfos parent = insertAsRoot ? null : m_running.LastOrDefault();
                ActionInfos info = new ActionInfos(name, parent);
                info.Milliseconds = millis;
                if (parent != null)
                {
                    parent.ChildList.Add(info);
                }
                m_infos.Add(info);
            }
        }

        /// <summary>
        /// Begins an action on the Current monitor; returns null if there is none.
        /// </summary>
        public static IPerformanceMonitorActionContext BeginGlobalPerformanceAction(string name)
        {
            PerformanceMonitor monitor = Current;
            if (monitor == null)
            {
                return null;
            }
            monitor.BeginAction(name);
            return new ActionContext(monitor, name);
        }

        /// <summary>
        /// Ends an action begun with BeginGlobalPerformanceAction (on the monitor it was begun on).
        /// </summary>
        public static void EndGlobalPerformanceAction(IPerformanceMonitorActionContext context)
        {
            ActionContext ctx = context as ActionContext;
            if (ctx == null)
            {
                return;
            }
            ctx.Monitor.EndAction(ctx.Name);
        }
    }
}
