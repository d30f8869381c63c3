using System.Threading;

namespace AlbeNex.LR.Common11.Utils;

/// <summary>
/// A flag that can be taken by one caller at a time: Set returns true only for the caller that
/// changed it from clear to set.
/// </summary>
internal sealed class TestAndSetBool
{
    private int _value;

    public TestAndSetBool(bool initialValue)
    {
        _value = initialValue ? 1 : 0;
    }

    public bool Value => Volatile.Read(ref _value) != 0;

    /// <summary>
    /// Sets the flag; returns false when it was already set.
    /// </summary>
    public bool Set() => Interlocked.Exchange(ref _value, 1) == 0;

    public void Clear() => Interlocked.Exchange(ref _value, 0);
}
