/*
 * Keeps the most recent items with timestamps in a fixed-size ring guarded by one lock. Add writes
 * after the newest item and, once full, overwrites the oldest and sets Overflowed; Peek and Pop
 * read the newest, giving Invalid when empty, while the PopAll methods return all items oldest
 * first and empty the buffer.
 */
using System;
using System.Collections.Generic;

namespace AlbeNex.LR.Common11.Utils;

class CircularBuffer<T>
{
    public CircularBuffer(T invalidValue = default, int capacity = 1024)
    {
        Invalid = invalidValue;
        _capacity = capacity;
        _timestamps = new DateTime[capacity];
        _data = new T[capacity];
        _lock = new object();
    }


    // Members
    public void Clear()
    {
        lock (_lock)
        {
            _first = 0;
            _size = 0;
            _overflowed = false;
        }
    }

    public int Size
    {
        get
        {
            lock (_lock)
                return _size;
        }
    }

    public bool Overflowed
    {
        get
        {
            lock (_lock)
                return _overflowed;
        }
    }

    // Add method
    public void Add(T item)
    {
        Add(item, DateTime.Now);
    }

    public void Add(T item, DateTime timeStamp)
    {
        lock (_lock)
        {
            // The slot after the newest item; with capacity 4, _first 3 and _size 2 it is (3 + 2)
            // % 4 = 1.
            var index = (_first + _size) % _capacity;
            _timestamps[index] = timeStamp;
            _data[index] = item;
            // On a full ring the write above replaced the oldest item, so _first moves past it and
            // _size stays at capacity.
            if (++_size > _capacity)
            {
                _first = (_first + 1) % _capacity;
                _overflowed = true;
                _size = _capacity;
            }
        }
    }

    // Peek most recent item
    public T Peek()
    {
        lock (_lock)
        {
            return _size == 0 ? Invalid : _data[(_first + _size - 1) % _capacity];
        }
    }

    // Pop most recent item
    public T Pop()
    {
        lock (_lock)
        {
            // Pre-decrementing _size both drops the newest item and indexes it, so repeated Pops
            // return items newest first.
            return _size == 0 ? Invalid : _data[(_first + --_size) % _capacity];
        }
    }

    // Pop all items
    public IList<T> PopAll()
    {
        lock (_lock)
        {
            if (_size == 0)
                return new List<T>();
            var l = new List<T>(_size);
            for (var i = 0; i < _size; ++i)
            {
                l.Add(_data[(_first + i) % _capacity]);
            }

            // Runs inside the lock already held; it resets only the counters, and old entries stay
            // in the arrays until overwritten.
            Clear();
            return l;
        }
    }

    // Pop all items
    public Tuple<IList<T>, IList<DateTime>, bool> PopAllWithTimestamp()
    {
        lock (_lock)
        {
            if (_size == 0)
                return new Tuple<IList<T>, IList<DateTime>, bool>(new List<T>(), new List<DateTime>(), _overflowed);
            var l = new List<T>(_size);
            var t = new List<DateTime>(_size);
            for (var i = 0; i < _size; ++i)
            {
                var index = (_first + i) % _capacity;
                l.Add(_data[index]);
                t.Add(_timestamps[index]);
            }

            var result = new Tuple<IList<T>, IList<DateTime>, bool>(l, t, _overflowed);
            Clear();
            return result;
        }
    }


    // Fields
    readonly T Invalid;

    readonly int _capacity;
    readonly DateTime[] _timestamps; // _capacity length
    readonly T[] _data; // _capacity length
    readonly object _lock;

    int _size;
    int _first;
    bool _overflowed;
}
