/*
 * Manages native memory that is created while managed data is marshalled for native calls, and
 * frees it on disposal. NativeStringBuffer copies a managed string into an unmanaged UTF-16 buffer
 * and writes the buffer's address through the caller's pointer. NativePointerHandle frees its
 * buffer through NativeModule.DeleteBuffer. marshal_context collects such nodes in a list and
 * disposes them together.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace msclr.interop
{
    /// <summary>
    /// Base of the marshalling context nodes.
    /// </summary>
    internal class context_node_base
    {
        public static bool _Needs_Context = true;
    }

    /// <summary>
    /// Holds a native character buffer and frees it on dispose.
    /// </summary>
    internal class NativePointerHandle : context_node_base, IDisposable
    {
        private unsafe sbyte* _ptr;

        ~NativePointerHandle()
        {
            Dispose(false);
        }

        private unsafe void FreePointer()
        {
            NativeModule.DeleteBuffer(_ptr);
        }

        protected virtual void Dispose(bool disposing)
        {
            FreePointer();
        }

        public void Dispose()
        {
            Dispose(true);
            // After a manual Dispose, the finalizer is suppressed so it cannot free the pointer a
            // second time.
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// Holds a native wide string copied from a managed string.
    /// </summary>
    internal class NativeStringBuffer : context_node_base, IDisposable
    {
        private IntPtr _ip;

        public unsafe NativeStringBuffer(char** _to_object, string _from_object)
        {
            // The pointer written through _to_object stays valid only until this node is disposed
            // or finalized.
            _ip = Marshal.StringToHGlobalUni(_from_object);
            *_to_object = (char*)_ip.ToPointer();
        }

        ~NativeStringBuffer()
        {
            Dispose(false);
        }

        private void FreeBuffer()
        {
            // Zeroing _ip after freeing makes a repeated Dispose, or a later finalizer run, do
            // nothing, so the buffer is freed once.
            if (_ip != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(_ip);
                _ip = IntPtr.Zero;
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            FreeBuffer();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// Keeps the nodes created while marshalling and disposes them together.
    /// </summary>
    internal class marshal_context : IDisposable
    {
        internal readonly LinkedList<object> _clean_up_list = new LinkedList<object>();

        private void CleanUp()
        {
            // Nodes are disposed in the order they were added, and entries that are not
            // IDisposable are skipped.
            foreach (object node in _clean_up_list)
            {
                IDisposable disposable = node as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            // This class has no finalizer, so cleanup only happens on an explicit Dispose.
            if (disposing)
            {
                CleanUp();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
