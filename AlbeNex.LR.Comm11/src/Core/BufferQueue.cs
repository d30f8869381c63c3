/*
 * Thread-safe FIFO of byte arrays: each enqueue stores its own copy of the caller's bytes, and
 * every operation on the inner queue runs under one shared lock object, which is protected so
 * derived classes can take the same lock.
 */
using System.Collections.Generic;

namespace AlbeNex.LR.Comm11.Core
{
    internal class BufferQueue
    {
        private readonly Queue<byte[]> _queue = new Queue<byte[]>();

        protected readonly object Lock = new object();

        public void Enqueue(byte[] buf)
        {
            // Copying before taking the lock keeps the locked section short and lets the caller
            // reuse its array after the call.
            var newBuf = new byte[buf.Length];
            System.Array.Copy(buf, newBuf, buf.Length);
            lock (Lock)
            {
                _queue.Enqueue(newBuf);
            }
        }

        public void Enqueue(System.Span<byte> buf)
        {
            var newBuf = buf.ToArray();
            lock (Lock)
            {
                _queue.Enqueue(newBuf);
            }
        }

        public byte[] Peek()
        {
            lock (Lock)
            {
                // Returns null instead of throwing when the queue is empty.
                return _queue.Count == 0 ? null : _queue.Peek();
            }
        }

        public byte[] Dequeue()
        {
            lock (Lock)
            {
                return _queue.Count == 0 ? null : _queue.Dequeue();
            }
        }

        public void Clear()
        {
            lock (Lock)
            {
                _queue.Clear();
            }
        }

        public bool IsEmpty()
        {
            lock (Lock)
            {
                return _queue.Count == 0;
            }
        }
    }
}
