/*
 * Passes an exception to an event handler, which can set the Cancel flag inherited from
 * CancelEventArgs; only this assembly can create it.
 */
using System;
using System.ComponentModel;

namespace BriveVik.Common.Xml
{
    public class InvokationErrorEventArgs : CancelEventArgs
    {
        private Exception m_Exception;

        internal InvokationErrorEventArgs(Exception ex)
        {
            m_Exception = ex;
        }

        public Exception Exception
        {
            get
            {
                return m_Exception;
            }
        }
    }
}
