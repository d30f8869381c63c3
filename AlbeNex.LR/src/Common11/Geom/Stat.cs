/*
 * Keeps running statistics of double samples behind a lock: Stat covers every value since the last
 * Reset, and RollingStat covers only the latest WindowSize values. Both fold each sample into a
 * Welford-style mean and sum of squared deviations (M2), and derive the sample and population
 * standard deviations as sqrt(M2/(n-1)) and sqrt(M2/n). Stat tracks min and max by direct
 * comparison. RollingStat must also forget the value leaving the window, so it subtracts that
 * value from the mean and M2 and keeps two monotonic candidate queues for min and max. Empty
 * statistics report NaN.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace AlbeNex.LR.Common11.Geom
{
    /// <summary>
    /// Accumulates over all samples with no window; a new or reset instance has NaN mean, min and
    /// max and a zero count.
    /// </summary>
    internal class Stat : IStat
    {
        private int _numSamples;
        private double _m2;
        private double _mean = double.NaN;
        private double _min = double.NaN;
        private double _max = double.NaN;
        private readonly Lock _lock = new Lock();

        public Stat()
        {
        }

        /// <summary>
        /// A null sequence leaves the instance empty instead of throwing.
        /// </summary>
        public Stat(IEnumerable<double> vals)
        {
            if (vals == null)
            {
                return;
            }

            Update(vals);
        }

        public double Mean
        {
            get
            {
                using var scope = _lock.EnterScope();
                return _mean;
            }
        }

        public double Min
        {
            get
            {
                using var scope = _lock.EnterScope();
                return _min;
            }
        }

        public double Max
        {
            get
            {
                using var scope = _lock.EnterScope();
                return _max;
            }
        }

        public double Spread
        {
            get
            {
                using var scope = _lock.EnterScope();
                return Max - Min;
            }
        }

        public int NumSamples
        {
            get
            {
                using var scope = _lock.EnterScope();
                return _numSamples;
            }
        }

        public double StdDev
        {
            get
            {
                using var scope = _lock.EnterScope();
                // Sample standard deviation, NaN below two samples; for samples 2 and 4, M2 is 2,
                // so this gives sqrt(2/1) ≈ 1.414, while PopulationStdDev gives sqrt(2/2) = 1.
                return NumSamples < 2 ? double.NaN : Math.Sqrt(_m2 / (NumSamples - 1));
            }
        }

        public double PopulationStdDev
        {
            get
            {
                using var scope = _lock.EnterScope();
                return NumSamples < 1 ? double.NaN : Math.Sqrt(_m2 / NumSamples);
            }
        }

        public void Reset()
        {
            using var scope = _lock.EnterScope();
            _mean = double.NaN;
            _min = double.NaN;
            _max = double.NaN;
            _numSamples = 0;
            _m2 = 0;
        }

        private void InternalUpdate(double newValue)
        {
            // The first sample sets min and max and zeroes the mean, so the general step below
            // turns the mean into exactly that sample.
            if (NumSamples == 0)
            {
                _mean = 0;
                _min = newValue;
                _max = newValue;
            }
            else
            {
                _min = Math.Min(_min, newValue);
                _max = Math.Max(_max, newValue);
            }

            _numSamples++;
            // delta is taken against the mean before the update and delta2 against the mean after
            // it, and their product is the M2 increment; for 2 then 4, the second step has delta
            // 2, mean 3, delta2 1, so M2 becomes 2.
            var delta = newValue - Mean;
            _mean = _mean + delta / NumSamples;
            var delta2 = newValue - Mean;
            _m2 += delta * delta2;
        }

        public void Update(IEnumerable<double> values)
        {
            using var scope = _lock.EnterScope();
            foreach (var v in values)
                InternalUpdate(v);
        }

        public void Update(double v)
        {
            using var scope = _lock.EnterScope();
            InternalUpdate(v);
        }
    }

    /// <summary>
    /// Incrementally tracks statistics for a fixed number of the most recent values.
    ///
    /// Mean and variance use Welford-style incremental updates. Minimum and maximum use
    /// monotonic candidate queues. The candidate queues are stored in fixed arrays, so
    /// Update does not allocate during measurement loops.
    /// </summary>
    internal sealed class RollingStat : IStat
    {
        /// <summary>
        /// Ring buffer of the live window; _nextValueIndex is the slot to write next, which is also
        /// the oldest value once the window is full.
        /// </summary>
        private readonly double[] _values;
        /// <summary>
        /// Circular queues (head index plus count) of sequence-stamped values: minimum candidates
        /// rise from head to tail and maximum candidates fall, so each head is the current extreme;
        /// _nextSequence supplies the stamps.
        /// </summary>
        private readonly Candidate[] _minimumCandidates;
        private readonly Candidate[] _maximumCandidates;
        private readonly Lock _lock = new Lock();

        private int _nextValueIndex;
        private int _count;
        private long _nextSequence;

        private int _minimumHead;
        private int _minimumCount;
        private int _maximumHead;
        private int _maximumCount;

        private double _mean;
        private double _m2;

        public RollingStat(int windowSize)
        {
            if (windowSize < 1)
                throw new ArgumentOutOfRangeException(nameof(windowSize), "Window size must be positive.");

            _values = new double[windowSize];
            _minimumCandidates = new Candidate[windowSize];
            _maximumCandidates = new Candidate[windowSize];
        }

        public int WindowSize => _values.Length;

        public double Mean
        {
            get
            {
                using var scope = _lock.EnterScope();
                return _count == 0 ? double.NaN : _mean;
            }
        }

        public double StdDev
        {
            get
            {
                using var scope = _lock.EnterScope();
                // NaN below two samples because StandardDeviation rejects a divisor under 1.
                return StandardDeviation(_count - 1);
            }
        }

        public double PopulationStdDev
        {
            get
            {
                using var scope = _lock.EnterScope();
                return StandardDeviation(_count);
            }
        }

        public double Min
        {
            get
            {
                using var scope = _lock.EnterScope();
                return _minimumCount == 0 ? double.NaN : _minimumCandidates[_minimumHead].Value;
            }
        }

        public double Max
        {
            get
            {
                using var scope = _lock.EnterScope();
                return _maximumCount == 0 ? double.NaN : _maximumCandidates[_maximumHead].Value;
            }
        }

        public double Spread
        {
            get
            {
                using var scope = _lock.EnterScope();
                return _minimumCount == 0 || _maximumCount == 0
                    ? double.NaN
                    : _maximumCandidates[_maximumHead].Value - _minimumCandidates[_minimumHead].Value;
            }
        }

        public int NumSamples
        {
            get
            {
                using var scope = _lock.EnterScope();
                return _count;
            }
        }

        public void Update(IEnumerable<double> values)
        {
            using var scope = _lock.EnterScope();
            foreach (var v in values)
                UpdateInternal(v);
        }

        public void Update(double value)
        {
            using var scope = _lock.EnterScope();
            UpdateInternal(value);
        }

        public void Reset()
        {
            using var scope = _lock.EnterScope();
            _nextValueIndex = 0;
            _count = 0;
            _nextSequence = 0;
            _minimumHead = 0;
            _minimumCount = 0;
            _maximumHead = 0;
            _maximumCount = 0;
            _mean = 0;
            _m2 = 0;
        }

        private double StandardDeviation(int divisor)
        {
            if (divisor < 1)
                return double.NaN;

            // The clamp to zero guards against M2 going slightly negative after repeated
            // subtraction of removed values.
            return Math.Sqrt(Math.Max(0, _m2 / divisor));
        }

        private void UpdateInternal(double value)
        {
            var sequence = _nextSequence++;

            // When the window is full, the value about to be overwritten is removed from the mean
            // and M2, and candidates stamped WindowSize or more sequences ago are dropped;
            // expiring before adding keeps each queue within its WindowSize slots.
            if (_count == WindowSize)
            {
                var oldestValue = _values[_nextValueIndex];
                RemoveValue(oldestValue);
                // With window 3 and values 5, 1, 4, 2: when 2 arrives at sequence 3, stamps up to
                // 0 expire, the minimum queue 1, 4 loses 4 to the newcomer, and Min stays 1 for
                // the window 1, 4, 2.
                ExpireCandidates(sequence - WindowSize);
            }

            _values[_nextValueIndex] = value;
            _nextValueIndex = (_nextValueIndex + 1) % WindowSize;
            AddValue(value);

            var candidate = new Candidate(sequence, value);
            AddMinimumCandidate(candidate);
            AddMaximumCandidate(candidate);

            // Periodically refresh M2 from the live window to avoid long-run floating-point drift.
            if (_count == WindowSize && _nextValueIndex == 0)
                RecalculateMeanAndM2();
        }

        /// <summary>
        /// The first value seeds mean and M2 directly; later values use the same Welford step as
        /// Stat.
        /// </summary>
        private void AddValue(double value)
        {
            if (_count == 0)
            {
                _mean = value;
                _m2 = 0;
                _count = 1;
                return;
            }

            _count++;
            var delta = value - _mean;
            _mean += delta / _count;
            _m2 += delta * (value - _mean);
        }

        /// <summary>
        /// Inverse of AddValue: the remaining mean comes from n·mean minus the value, divided by
        /// n-1, and the value's M2 share is then subtracted; for window 2, 4 (mean 3, M2 2),
        /// removing 2 gives mean 4 and M2 2 - (2-3)(2-4) = 0.
        /// </summary>
        private void RemoveValue(double value)
        {
            if (_count == 1)
            {
                _count = 0;
                _mean = 0;
                _m2 = 0;
                return;
            }

            var priorCount = _count - 1;
            var newMean = (_count * _mean - value) / priorCount;
            _m2 -= (value - _mean) * (value - newMean);
            _mean = newMean;
            _count = priorCount;
        }

        /// <summary>
        /// Single Welford pass over the buffer, valid only when it is full; the caller runs it each
        /// time the write index wraps to 0, so once every WindowSize updates.
        /// </summary>
        private void RecalculateMeanAndM2()
        {
            var mean = 0.0;
            var m2 = 0.0;
            var count = 0;

            foreach (var value in _values)
            {
                count++;
                var delta = value - mean;
                mean += delta / count;
                m2 += delta * (value - mean);
            }

            _mean = mean;
            _m2 = m2;
        }

        private void ExpireCandidates(long sequence)
        {
            while (_minimumCount > 0 && _minimumCandidates[_minimumHead].Sequence <= sequence)
                RemoveMinimumHead();

            while (_maximumCount > 0 && _maximumCandidates[_maximumHead].Sequence <= sequence)
                RemoveMaximumHead();
        }

        private void AddMinimumCandidate(Candidate candidate)
        {
            // Candidates no smaller than the newcomer can never be the minimum again while it is
            // in the window, so they are popped from the tail, ties included, which keeps the
            // newest.
            while (_minimumCount > 0 && MinimumTail.Value >= candidate.Value)
                RemoveMinimumTail();

            _minimumCandidates[(_minimumHead + _minimumCount) % WindowSize] = candidate;
            _minimumCount++;
        }

        private void AddMaximumCandidate(Candidate candidate)
        {
            // Mirror of the minimum case: tail values no larger than the newcomer are popped.
            while (_maximumCount > 0 && MaximumTail.Value <= candidate.Value)
                RemoveMaximumTail();

            _maximumCandidates[(_maximumHead + _maximumCount) % WindowSize] = candidate;
            _maximumCount++;
        }

        /// <summary>
        /// Head plus count minus one, wrapped, addresses the newest candidate; it is read only
        /// while the count is positive.
        /// </summary>
        private Candidate MinimumTail => _minimumCandidates[(_minimumHead + _minimumCount - 1) % WindowSize];
        private Candidate MaximumTail => _maximumCandidates[(_maximumHead + _maximumCount - 1) % WindowSize];

        private void RemoveMinimumHead()
        {
            _minimumHead = (_minimumHead + 1) % WindowSize;
            _minimumCount--;
        }

        private void RemoveMaximumHead()
        {
            _maximumHead = (_maximumHead + 1) % WindowSize;
            _maximumCount--;
        }

        /// <summary>
        /// Lowering the count is enough to drop the tail, since that slot is overwritten on the
        /// next insert.
        /// </summary>
        private void RemoveMinimumTail()
        {
            _minimumCount--;
        }

        private void RemoveMaximumTail()
        {
            _maximumCount--;
        }

        private readonly record struct Candidate(long Sequence, double Value);
    }
}
