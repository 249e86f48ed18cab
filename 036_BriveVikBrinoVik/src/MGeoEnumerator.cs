/*
 * Owns a native CGeoEnumerator that the constructor allocates and constructs through Module1.asd.
 * Dispose, with either flag value, ends in ReleaseUnmanaged, and SuppressFinalize then stops any
 * finalization.
 */
namespace BriveVik.BrinoVik
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;

    public partial class MGeoEnumerator : IDisposable
    {
        private unsafe CGeoEnumerator* m_pGenum;

        internal unsafe CGeoEnumerator* GetCGeoEnumerator()
        {
            return this.m_pGenum;
        }

        public unsafe MGeoEnumerator()
        {
            // If Module1.asd throws, constructed stays false and the finally block frees the raw
            // block from Module1.@new. On success the pointer asd returns is kept, and a null
            // allocation leaves m_pGenum null.
            bool constructed = false;
            CGeoEnumerator* enumeratorPtr = (CGeoEnumerator*) Module1.@new(0x48);
            try
            {
                if (enumeratorPtr != null)
                {
                    this.m_pGenum = Module1.asd(enumeratorPtr);
                    constructed = true;
                    return;
                }
                this.m_pGenum = null;
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    Module1.delete(enumeratorPtr, 0x48);
                }
            }
        }

        private void Destroy()
        {
            this.ReleaseUnmanaged();
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
        {
            if (A_0)
            {
                this.Destroy();
            }
            else
            {
                this.ReleaseUnmanaged();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
}
