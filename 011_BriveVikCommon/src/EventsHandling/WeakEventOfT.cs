using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace BriveVik.Common.EventsHandling
{
    /// <summary>
    /// Event whose subscribers are held weakly: a handler on an object that is no longer referenced
    /// elsewhere does not keep it alive and is dropped on the next Fire. Handlers of static methods
    /// and of compiler-generated closures (lambdas) are held strongly, since nothing else holds
    /// those.
    /// </summary>
    public class WeakEvent<T> where T : class
    {
        private class Entry
        {
            public WeakReference Target;
            public object StrongTarget;
            public MethodInfo Method;

            public object GetTarget()
            {
                return StrongTarget ?? (Target != null ? Target.Target : null);
            }

            public bool IsStatic
            {
                get { return StrongTarget == null && Target == null; }
            }
        }

        private readonly List<Entry> m_entries = new List<Entry>();

        public static WeakEvent<T> operator +(WeakEvent<T> c1, T c2)
        {
            if (c1 == null)
            {
                c1 = new WeakEvent<T>();
            }
            c1.Add(c2);
            return c1;
        }

        public static WeakEvent<T> operator -(WeakEvent<T> c1, T c2)
        {
            if (c1 != null)
            {
                c1.Remove(c2);
            }
            return c1;
        }

        private void Add(T handler)
        {
            Delegate d = handler as Delegate;
            if (d == null)
            {
                return;
            }
            lock (m_entries)
            {
                foreach (Delegate single in d.GetInvocationList())
                {
                    Entry entry = new Entry();
                    entry.Method = single.Method;
                    if (single.Target != null)
                    {
                        if (single.Target.GetType().IsDefined(typeof(CompilerGeneratedAttribute), false))
                        {
                            entry.StrongTarget = single.Target;
                        }
                        else
                        {
                            entry.Target = new WeakReference(single.Target);
                        }
                    }
                    m_entries.Add(entry);
                }
            }
        }

        private void Remove(T handler)
        {
            Delegate d = handler as Delegate;
            if (d == null)
            {
                return;
            }
            lock (m_entries)
            {
                foreach (Delegate single in d.GetInvocationList())
                {
                    // the last subscription of this handler is removed, as with ordinary events
                    for (int i = m_entries.Count - 1; i >= 0; i--)
                    {
                        Entry entry = m_entries[i];
                        if (entry.Method == single.Method && ReferenceEquals(entry.GetTarget(), single.Target))
                        {
                            m_entries.RemoveAt(i);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes all subscribers.
        /// </summary>
        public void ClearListeners()
        {
            lock (m_entries)
            {
                m_entries.Clear();
            }
        }

        /// <summary>
        /// Calls every live subscriber with the given arguments (e.g. sender, event args), in the
        /// order they subscribed.
        /// </summary>
        public void Fire(params object[] args)
        {
            List<KeyValuePair<object, MethodInfo>> calls = new List<KeyValuePair<object, MethodInfo>>();
            lock (m_entries)
            {
                for (int i = m_entries.Count - 1; i >= 0; i--)
                {
                    Entry entry = m_entries[i];
                    object target = entry.GetTarget();
                    if (target == null && !entry.IsStatic)
                    {
                        m_entries.RemoveAt(i);
                        continue;
                    }
                    calls.Insert(0, new KeyValuePair<object, MethodInfo>(target, entry.Method));
                }
            }
            foreach (KeyValuePair<object, MethodInfo> call in calls)
            {
                try
                {
                    call.Value.Invoke(call.Key, args);
                }
                catch (TargetInvocationException e)
                {
                    // the handler's own exception goes to the caller, as with an ordinary event
                    if (e.InnerException != null)
                    {
                        ExceptionDispatchInfoHelper.Rethrow(e.InnerException);
                    }
                    throw;
                }
            }
        }

        private static class ExceptionDispatchInfoHelper
        {
            public static void Rethrow(Exception e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e).Throw();
            }
        }
    }
}
