/*
 * Wraps a native CCacheFlags pointer in a disposable, cloneable object that sets and reads marks
 * per index and renders the flags as 1s and 0s. The wrapper owns the pointer: DisposeImpl passes
 * it to Module1.aaw, frees it and clears the field under m_disposeLock, so a later dispose finds
 * null and does nothing. Once disposed, the mark methods throw InvalidOperationException, Clone
 * returns null and ToString returns an empty string.
 */
namespace BriveVik.BrinoVik
{
    using msclr;
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;
    using System.Text;

    public class MCacheFlags : ICloneable, IDisposable
    {
        private unsafe CCacheFlags* m_pCacheFlags;
        private Guid m_guid;
        private object m_disposeLock = new object();

        internal unsafe MCacheFlags(CCacheFlags* m_pCacheFlags)
        {
            // Rejecting null here means every wrapper starts with a usable pointer; within this
            // class only DisposeImpl sets it back to null.
            if (m_pCacheFlags == null)
            {
                throw new ArgumentNullException("pCacheFlags");
            }
            this.m_pCacheFlags = m_pCacheFlags;
            Guid guid = Guid.NewGuid();
            this.m_guid = guid;
            GC.KeepAlive(this);
        }

        internal unsafe CCacheFlags* GetCCacheFlags()
        {
            return this.m_pCacheFlags;
        }

        private unsafe void DisposeImpl()
        {
            lock (this.m_disposeLock)
            {
                // Holding the lock lets just one of several concurrent Dispose calls see the
                // non-null pointer and free it.
                CCacheFlags* pCacheFlags = this.m_pCacheFlags;
                if (pCacheFlags != null)
                {
                    Module1.aaw((std.ds*) pCacheFlags);
                    Module1.delete(pCacheFlags, 0x20);
                }
                this.m_pCacheFlags = null;
            }
        }

        public virtual unsafe object Clone()
        {
            CCacheFlags* pCacheFlags = this.m_pCacheFlags;
            if (pCacheFlags == null)
            {
                return null;
            }
            // The pointer from Module1.asc gets its own wrapper, which owns and disposes it apart
            // from this one.
            CCacheFlags* pcf = Module1.asc(pCacheFlags);
            GC.KeepAlive(this);
            return new MCacheFlags(pcf);
        }

        public unsafe void SetMarkedAtomic(uint dwGebiet, [MarshalAs(UnmanagedType.U1)] bool bMarked)
        {
            CCacheFlags* pCacheFlags = this.m_pCacheFlags;
            if (pCacheFlags == null)
            {
                throw new InvalidOperationException();
            }
            Module1.asb(pCacheFlags, dwGebiet, bMarked);
            // KeepAlive holds the wrapper reachable until the native call has returned.
            GC.KeepAlive(this);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool GetMarkedAtomic(uint dwGebiet)
        {
            CCacheFlags* pCacheFlags = this.m_pCacheFlags;
            if (pCacheFlags == null)
            {
                throw new InvalidOperationException();
            }
            bool marked = Module1.asa(pCacheFlags, dwGebiet);
            GC.KeepAlive(this);
            return marked;
        }

        public override unsafe string ToString()
        {
            int tile;
            CCacheFlags* pCacheFlags = this.m_pCacheFlags;
            if (pCacheFlags == null)
            {
                return "";
            }
            // Module1.arz's result sizes the builder and bounds the loop, and Module1.ary picks
            // '1' or '0' per index, so marks true, false, true give "101".
            StringBuilder result = new StringBuilder(Module1.arz((CBitArray*) pCacheFlags));
            for (tile = 0; tile < Module1.arz((CBitArray*) this.m_pCacheFlags); tile++)
            {
                if (Module1.ary((CBitArray*) this.m_pCacheFlags, tile))
                {
                    result.Append("1");
                    continue;
                }
                result.Append("0");
            }
            string flagText = result.ToString();
            GC.KeepAlive(this);
            return flagText;
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
        {
            // Both branches call DisposeImpl, so the flag doesn't change how the native object is
            // released.
            if (A_0)
            {
                this.DisposeImpl();
            }
            else
            {
                this.DisposeImpl();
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
