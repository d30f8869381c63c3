/*
 * Event argument types whose values are set once in the constructor and read through get-only
 * properties: an old and new value, a single payload, or a key and value.
 */
using System;

namespace AlbeNex.LR.Common11.Utils;

internal class ValueChangedEventArgs<T> : EventArgs
{
    public ValueChangedEventArgs(T oldValue, T newValue)
    {
        OldValue = oldValue;
        NewValue = newValue;
    }

    public T OldValue { get; }

    public T NewValue { get; }
}

internal class DataEventArgs<T> : EventArgs
{
    public DataEventArgs(T data)
    {
        Data = data;
    }

    public T Data { get; }
}

internal class KeyValueEventArgs<K, V> : EventArgs
{
    public KeyValueEventArgs(K key, V value)
    {
        Key = key;
        Value = value;
    }

    public K Key { get; }
    public V Value { get; }
}
