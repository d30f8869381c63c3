/*
 * Opaque blobs of fixed size, 1104 and 832 bytes, give the wrappers pointer types sized to match
 * the native objects they allocate.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

[StructLayout(LayoutKind.Sequential, Size = 1104)]
[UnsafeValueType]
[NativeCppClass]
internal struct CCabIn
{
	private long storage;
}

[StructLayout(LayoutKind.Sequential, Size = 832)]
[NativeCppClass]
[UnsafeValueType]
internal struct CCabOut
{
	private long storage;
}

public delegate void FireDelegate(AlbeNex.LR.Licensing.StatusCode A_0);
