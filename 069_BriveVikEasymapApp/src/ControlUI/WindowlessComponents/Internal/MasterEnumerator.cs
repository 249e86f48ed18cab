/*
 * Wraps a function that yields items, and runs it only when enumeration starts and only while the
 * owning control UI exists and is not deleted. A deleted UI or a missing function yields an empty
 * sequence. Because the check sits inside an iterator, it happens on the first MoveNext, not when
 * GetEnumerator is called. The non-generic subclass fixes the item type to ILTComponent.
 */
using System;
using System.Collections.Generic;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Reflection;

namespace BriveVik.Easymap.App.ControlUI.WindowlessComponents.Internal
{
    internal class MasterEnumerator<T> : IEnumerable<T>
    {
        private Func<IEnumerable<T>> m_executeInnerEnumerator;
        private WindowlessComponentControlUI m_controlUI;

        public MasterEnumerator(WindowlessComponentControlUI controlUI, Func<IEnumerable<T>> executeInnerEnumerator)
        {
            m_controlUI = controlUI;
            m_executeInnerEnumerator = executeInnerEnumerator;
        }

        public IEnumerator<T> GetEnumerator()
        {
            // Wenn schon gelöscht wurde, dann wird auch keine Fkt mehr
            // ausgeführt.
            if (!m_controlUI.IsNullOrDeleted())
            {
                if (m_executeInnerEnumerator == null)
                {
                    yield break;
                }
                foreach (T item in m_executeInnerEnumerator())
                {
                    yield return item;
                }
            }            
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }

    /// <summary>
    /// Exists only to fix T to ILTComponent, so callers do not repeat the type argument.
    /// </summary>
    internal class MasterEnumerator : MasterEnumerator<ILTComponent>
    {
        public MasterEnumerator(WindowlessComponentControlUI controlUI, Func<IEnumerable<ILTComponent>> executeInnerEnumerator) :
            base(controlUI, executeInnerEnumerator)
        {
        }
    }
}
