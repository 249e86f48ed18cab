/*
 * An exception that carries a native error number next to its message. The number stays at -1
 * unless a constructor reads it from CPLGetLastErrorNo.
 */
using System;
using System.Runtime.InteropServices;
using BriveVik.Common;
using BriveVik.Common.Logging;


namespace BriveVik.OGRWrapper
{
    /// <summary>
    /// OGR-Exception, mit Errorcode
    /// </summary>
    class OGRException : Exception
    {
        private int _errorNum = -1;

        /// <summary>
        /// Turns the native UTF-8 string into the message and then records the native error number.
        /// </summary>
        public unsafe OGRException(sbyte* s)
            : base(NativeMethods.CSTRUTF82DN(s))
        {
            _errorNum = NativeMethods.CPLGetLastErrorNo();
            GC.KeepAlive(this);
        }

        public OGRException(string s, [MarshalAs(UnmanagedType.U1)]bool setLastErrorNum)
            : base(s)
        {
            // When this is false, OgrErrorNum keeps its initial -1.
            if (setLastErrorNum)
                _errorNum = NativeMethods.CPLGetLastErrorNo();
            GC.KeepAlive(this);
        }

        public OGRException(string s)
            : base(s)
        {
        }

        public int OgrErrorNum
        {
            get { return _errorNum; }
        }
    }
}
