/*
 * Wraps a Direct3D 11 dynamic constant buffer sized for one unmanaged T. The constructor creates
 * the buffer on a device. Each SetData overload maps the buffer with discard, copies the data into
 * the mapped memory, then unmaps it. Disposal releases the buffer, and the implicit conversion
 * lets the wrapper be passed wherever an ID3D11Buffer is expected.
 */
using CommunityToolkit.Diagnostics;
using System;
using System.Runtime.CompilerServices;
using Vortice.Direct3D11;
using Vortice.Mathematics;
using static Vortice.Direct3D11.MapMode;

namespace Vort.Framework
{
    public sealed class D3D11ConstantBuffer<T> : DisposableObject where T : unmanaged
    {
        public ID3D11Buffer Buffer { get; }

        public unsafe D3D11ConstantBuffer(ID3D11Device device, string name = null)
        {
            Guard.IsNotNull(device, nameof(device));

            // Direct3D 11 requires constant buffer sizes to be multiples of 16, so a 20-byte
            // struct gets 32 bytes. Dynamic usage with CPU write access is what permits the Map
            // with WriteDiscard below.
            var desc = new BufferDescription()
            {
                ByteWidth = MathHelper.AlignUp((uint)sizeof(T), 16),
                BindFlags = Vortice.Direct3D11.BindFlags.ConstantBuffer,
                CPUAccessFlags = CpuAccessFlags.Write,
                Usage = Vortice.Direct3D11.ResourceUsage.Dynamic,
            };

            Buffer = device.CreateBuffer(desc);

            if (!string.IsNullOrEmpty(name))
            {
                Buffer.DebugName = name;
            }
        }

        /// <summary>
        /// The finalizer passes false, so it releases nothing.
        /// </summary>
        ~D3D11ConstantBuffer() { Dispose(false); }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Buffer.Dispose();
            }
        }

        public unsafe void SetData(ID3D11DeviceContext deviceContext, T data)
        {
            // WriteDiscard hands back fresh memory with undefined contents, so each call must
            // write the whole value.
            var dataBox = deviceContext.Map(Buffer, WriteDiscard);
            Unsafe.Copy(dataBox.DataPointer.ToPointer(), ref data);
            deviceContext.Unmap(Buffer, 0);
        }

        public unsafe void SetData(ID3D11DeviceContext deviceContext, ref T data)
        {
            var dataBox = deviceContext.Map(Buffer, WriteDiscard);
            Unsafe.Copy(dataBox.DataPointer.ToPointer(), ref data);
            deviceContext.Unmap(Buffer, 0);
        }

        public unsafe void SetData(ID3D11DeviceContext deviceContext, ReadOnlySpan<T> data)
        {
            var dataBox = deviceContext.Map(Buffer, WriteDiscard);
            data.CopyTo(new Span<T>(dataBox.DataPointer.ToPointer(), data.Length));
            deviceContext.Unmap(Buffer, 0);
        }

        public static implicit operator ID3D11Buffer(D3D11ConstantBuffer<T> buffer)
        {
            return buffer.Buffer;
        }
    }
}
