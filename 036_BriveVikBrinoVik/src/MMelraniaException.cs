/*
 * Carries a numeric cause code with an exception message built by GetExcMessage. The cause comes
 * either from an int or from a native CMelraniaException, from which Module1.aly extracts it.
 */
namespace BriveVik.BrinoVik
{
    using System;
    using System.Runtime.CompilerServices;

    public partial class MMelraniaException : Exception
    {
        private int m_nCause;
        /// <summary>
        /// These are named cause values for comparing against Cause.
        /// </summary>
        public static int CauseFileNotFound = 2;
        public static int AccessDenied = 7;
        public static int NotLicensed = 0x24;
        public static int FileAlreadyOpen = 5;
        public static int BadPath = 6;
        public static int Direct2DError = 0x2c;

        public MMelraniaException(int cause, Exception pInner) : base(GetExcMessage(cause), pInner)
        {
            this.m_nCause = cause;
        }

        /// <summary>
        /// The native-exception constructors set no inner exception; only the int overload keeps
        /// one.
        /// </summary>
        public unsafe MMelraniaException(CMelraniaException* pExc, string pFilename) : base(GetExcMessage(pExc, pFilename))
        {
            this.m_nCause = Module1.aly(pExc);
            GC.KeepAlive(this);
        }

        public unsafe MMelraniaException(CMelraniaException* pExc) : base(GetExcMessage(pExc, null))
        {
            this.m_nCause = Module1.aly(pExc);
            GC.KeepAlive(this);
        }

        public int Cause
        {
            get
            {
                return this.m_nCause;
            }
        }
    }
}
