/*
 * Walks any IList by position, reading Count and the indexer on each step.
 */
using System;
using System.Collections;

namespace BriveVik.Data.List
{
    public class ListEnumerator : IEnumerator, IDisposable
    {
        IList m_List;
        /// <summary>
        /// Starts one before the first row; MoveNext advances while a later index exists, so a list
        /// of 3 yields positions 0, 1 and 2 and then false.
        /// </summary>
        protected int m_CurrentPos = -1;

        public ListEnumerator(IList liste)
        {
            m_List = liste;
        }

        #region IEnumerator Members

        public object Current
        {
            get { return m_List[m_CurrentPos]; }
        }

        public bool MoveNext()
        {
            if (m_CurrentPos < m_List.Count - 1)
            {
                m_CurrentPos++;
                return true;
            }
            else
                return false;

        }

        public void Reset()
        {
            m_CurrentPos = -1;
        }
        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            m_List = null;
        }
        #endregion
    }
}
