/*
 * Disposable holders for native memory that marshal_context gathers for a single cleanup pass.
 * HGlobalUnicodeString copies a managed string into unmanaged UTF-16 memory, writes its address
 * through the caller's pointer and frees it on Dispose. NativePointerHandle returns its pointer
 * through DeleteArray. marshal_context keeps such objects in _clean_up_list and disposes every
 * IDisposable entry when it is disposed itself.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using BriveVik.OGRWrapper;

namespace msclr.interop
{
    internal class context_node_base
    {
        public static bool _Needs_Context = true;
    }

    internal class NativePointerHandle : context_node_base, IDisposable
    {
        private unsafe sbyte* _ptr;

        private unsafe void ReleasePointer()
        {
            NativeMethods.DeleteArray(_ptr);
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
        {
            ReleasePointer();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    internal class HGlobalUnicodeString : context_node_base, IDisposable
    {
        private IntPtr _ip;

        public unsafe HGlobalUnicodeString(char** _to_object, string _from_object)
        {
            // The caller's pointer stays usable only until this object is disposed, because
            // Dispose frees that same memory.
            _ip = Marshal.StringToHGlobalUni(_from_object);
            *_to_object = (char*)_ip.ToPointer();
        }

        private void FreeString()
        {
            // A zero address, which StringToHGlobalUni returns for a null string, is skipped.
            if (_ip != IntPtr.Zero)
                Marshal.FreeHGlobal(_ip);
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
        {
            FreeString();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    internal class marshal_context : IDisposable
    {
        internal readonly LinkedList<object> _clean_up_list = new LinkedList<object>();

        private void DisposeCleanUpList()
        {
            // Entries that are not IDisposable stay in the list and are left untouched.
            foreach (var item in _clean_up_list)
            {
                var disposable = item as IDisposable;
                if (disposable != null)
                    disposable.Dispose();
            }
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
        {
            if (disposing)
                DisposeCleanUpList();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public class ContextMarker
        {
        }
    }
}
